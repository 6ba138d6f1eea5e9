/*
 * Connects game objects to Facebook through the SPFacebook singleton: Awake subscribes private
 * listeners to the SDK's events and starts initialisation. Each public request first stores its
 * caller in callBackObj, then issues the SDK call. When the SDK event arrives, the matching
 * listener replies to that object by SendMessage, with a "...Success" message or "FacebookFailure"
 * plus the listener's name. Because there is one callBackObj, a new request redirects the replies
 * of any request still pending. Login runs OnInit, then OnAuth, then OnUserDataLoaded, then
 * SocialLogin. The like-page check can leave the app for a browser and resume when focus returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialBehave : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned before FacebookLikePage, OnLikesLoaded or CheckLikePage run, since they
	/// read its page id and URL.
	/// </summary>
	[HideInInspector] public FacebookSettings fbSettings;
	
	private bool fbSystemLogging = false;
	/// <summary>
	/// These flags are set by the listeners below. Only fbLogged is ever set back to false here (in
	/// OnInit), so the other three mean "succeeded at least once".
	/// </summary>
	[HideInInspector] public bool fbLogged = false;
	[HideInInspector] public bool fbPosted = false;
	[HideInInspector] public bool fbScoreSent = false;
	[HideInInspector] public bool fbScoreDeleted = false;
	
	/// <summary>
	/// True from the moment CheckLikePage opens the page in a browser until the next
	/// FacebookLikePage call. While true, that call reports the result instead of loading likes
	/// again, which ends the loop.
	/// </summary>
	private bool fbSystemLikeUsChecking = false;
	
	[HideInInspector] public FacebookUserInfo fbUser; // fb user info
    [HideInInspector] public List<FacebookUserInfo> fbFriends; // fb friend info
	[HideInInspector] public int fbUserScore = 0; // fb score
	[HideInInspector] public Dictionary<string,FBScore> fbAllScore; // fb all scores
	
	/// call back obj
	[HideInInspector]
	public GameObject callBackObj;
	
	/// <summary>
	/// Listeners are added before Init so that facebook_inited, which drives OnInit, has a handler
	/// when it fires.
	/// </summary>
	void Awake() {
		SPFacebook.instance.addEventListener("facebook_inited",OnInit);
        SPFacebook.instance.addEventListener("authentication_succeeded", OnAuth);
		SPFacebook.instance.addEventListener("user_data_loaded", OnUserDataLoaded);
        SPFacebook.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed);
        SPFacebook.instance.addEventListener("friends_data_loaded", OnFriendsDataLoaded);
        SPFacebook.instance.addEventListener("friends_failed_to_load", OnFriendDataLoadFailed);
        SPFacebook.instance.addEventListener("post_failed", OnPostFailed);
        SPFacebook.instance.addEventListener("post_succeeded", OnPost);
        SPFacebook.instance.addEventListener("app_request_complete",OnAppInviteRequestComplete);
        SPFacebook.instance.addEventListener("game_focus_changed", OnFocusChanged);
        SPFacebook.instance.addEventListener("likes_list_loaded", OnLikesLoaded);
        SPFacebook.instance.addEventListener("player_scores_request_complete", OnPlayerScoreRequestComplete);
        SPFacebook.instance.addEventListener("app_scores_request_complete", OnAppScoreRequestComplete);
        SPFacebook.instance.addEventListener("submit_score_request_complete", OnSubmitScoreRequestComplete);
        SPFacebook.instance.addEventListener("delete_scores_request_complete", OnDeleteScoreRequestComplete);
		// Default receiver, so the replies of the automatic login that OnInit may start have a
		// target before any caller registers.
		callBackObj = gameObject;
        SPFacebook.instance.Init();
	}
	
	/// <summary>
	/// limit is passed to the SDK as the number of friends to load; the list arrives in
	/// OnFriendsDataLoaded.
	/// </summary>
	public void LoadFriendsInfo(GameObject caller, int limit = 20) {
		callBackObj = caller;
		SPFacebook.instance.LoadFrientdsInfo(limit);
	}
	
	public void FacebookLogin(GameObject caller) {
		callBackObj = caller;
		// Asks for the email and publish permissions. A successful login fires
		// authentication_succeeded, which leads to OnAuth.
		SPFacebook.instance.Login("email, publish_actions");
	}

    public void FacebookShare(GameObject caller, string flink, string flinkname , string flinkcaption, string flinkdescription, string fpicture ) //para actualizar el muro del usuario con el logro, caller = este objeto, flink = link del juego, flinkname = link del logro, flinkcaption = titulo del logro, flinkdescription = decripcion del logro, $fpicture = imagen
    {
        callBackObj = caller;
        SPFacebook.instance.PostWithAuthCheck(string.Empty, flink, flinkname, flinkcaption, flinkdescription, fpicture, string.Empty, string.Empty, string.Empty);
    }

	public void FacebookInvite(GameObject caller , string msg) {
		callBackObj = caller;
        SPFacebook.instance.AppRequest(msg);
	}
	
	public void FacebookLikePage(GameObject caller) {
		callBackObj = caller;
		
		// Reads the likes the SDK already holds, so on a first call this may be false until
		// LoadLikes has run.
		bool isLiked = SPFacebook.instance.IsUserLikesPage( SPFacebook.instance.UserId, fbSettings.likedUsPageId);
        
		// When returning from the browser, the result is reported whatever it is and the flag is
		// cleared. Otherwise a "not liked" answer triggers LoadLikes, and OnLikesLoaded continues
		// the flow.
		if(fbSystemLikeUsChecking) {
			fbSystemLikeUsChecking = false;
			callBackObj.SendMessage("FacebookLikedUsSuccess", isLiked);
		}  else {
			if(!isLiked) {
                SPFacebook.instance.LoadLikes(SPFacebook.instance.UserId , fbSettings.likedUsPageId);
			} else {
				callBackObj.SendMessage("FacebookLikedUsSuccess", isLiked);
			}
		}
	}
	
	public void LoadAppScores(GameObject caller) {
		callBackObj = caller;
        SPFacebook.instance.LoadAppScores();
	}
	
	public void LoadScore(GameObject caller) {
		callBackObj = caller;
        SPFacebook.instance.LoadPlayerScores();
	}
	
	public void SubmitScore(GameObject caller, int score) {
		callBackObj = caller;
        SPFacebook.instance.SubmitScore(score);
	}

    public void DeletePlayerScores(GameObject caller) {
        callBackObj = caller;
        SPFacebook.instance.DeletePlayerScores();
    }

    /// Share utility
    public void FacebookShare(string msg, Texture2D texture = null)
    {
         // Goes straight to the share utility without touching callBackObj, so no reply message is
         // sent.
         SPShareUtility.FacebookShare(msg, texture);
    }

    // login management
    private void SocialLogin(string email,string username, string password, string social, string avatar) {
		// The receiver reads by position: 0 email, 1 username, 2 password, 3 social network, 4
		// avatar.
		string[] logData = new string[5];
		logData[0] = email;		logData[1] = username; 
		logData[2] = password; 	logData[3] = social;
		logData[4] = avatar;
		callBackObj.SendMessage("FacebookLoginSuccess", logData);
	}
	
	private void CheckLikePage () {
		// The flag is set before leaving the app, so the focus handlers know to re-check the like
		// when the user comes back.
		fbSystemLikeUsChecking = true;
		Application.OpenURL(fbSettings.likedUsPageUrl);
	}
	
	
	/// Listeners
	
	
	// liked listener
	private void OnLikesLoaded() {
		// Called after LoadLikes has finished, so the check now uses fresh data. "Not liked" sends
		// the user to the page instead of reporting failure.
		bool isLiked = SPFacebook.instance.IsUserLikesPage( SPFacebook.instance.UserId, fbSettings.likedUsPageId);
		
		if(!isLiked) {
			CheckLikePage();
		}  else {
			callBackObj.SendMessage("FacebookLikedUsSuccess", isLiked);
		}
	}
	
	private void OnAppInviteRequestComplete(CEvent e) {
        callBackObj.SendMessage("FacebookInviteSuccess", e);
	}
	
	// score listener
	private void OnPlayerScoreRequestComplete(CEvent e) {
		// The event payload is cast to FB_APIResult; the same pattern is used by the other score
		// listeners.
		FB_APIResult evt = e.data as FB_APIResult;
		
		if(evt.IsSucceeded) {
            // The score is read for the app id the Facebook SDK was initialised with.
            int currentPlayerScore = SPFacebook.instance.GetCurrentPlayerIntScoreByAppId(FB.AppId);
			fbUserScore = currentPlayerScore; 
			callBackObj.SendMessage("FacebookUserScoreSuccess", fbUserScore);
		} else {
			callBackObj.SendMessage("FacebookFailure", "OnPlayerScoreRequestComplete");
		}
	}
	
	private void OnAppScoreRequestComplete(CEvent e) {
		FB_APIResult evt = e.data as FB_APIResult;
		
		if(evt.IsSucceeded) {
            Dictionary<string, FBScore> appScore = SPFacebook.instance.appScores;
			fbAllScore =  appScore;
			callBackObj.SendMessage("FacebookAppScoreSuccess", fbAllScore);
		} else {
			callBackObj.SendMessage("FacebookFailure", "OnAppScoreRequestComplete");
		}
	}
	
	private void OnSubmitScoreRequestComplete(CEvent e) {
		FB_APIResult evt = e.data as FB_APIResult;
		
		if(evt.IsSucceeded) {
			fbScoreSent = true;
			callBackObj.SendMessage("FacebookCurrentUserScoreSuccess", evt);
		} else {
			callBackObj.SendMessage("FacebookFailure", "OnSubmitScoreRequestComplete");
		}
	}
	
	private void OnDeleteScoreRequestComplete(CEvent e) {
		FB_APIResult evt = e.data as FB_APIResult;
		
		if(evt.IsSucceeded) {
			fbScoreDeleted = true;
			callBackObj.SendMessage("FacebookCurrentUserScoreDeletedSuccess", evt);
		} else {
			callBackObj.SendMessage("FacebookFailure", "OnDeleteScoreRequestComplete");
		}
	}
	
	/// <summary>
	/// OnApplicationFocus and OnFocusChanged both resume the like check. Whichever runs first
	/// clears fbSystemLikeUsChecking inside FacebookLikePage.
	/// </summary>
	private void OnApplicationFocus(bool focus) {
		if(focus && fbSystemLikeUsChecking) {
			
			FacebookLikePage(callBackObj);
		}
	}
	
	// app events
	private void OnFocusChanged(CEvent e) {
		// The payload is unboxed as a bool. A timeScale of 0 freezes scaled time while the game
		// lacks focus, and 1 restores it.
		bool focus = (bool) e.data;
		if(!focus) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
			if(fbSystemLikeUsChecking) {
				FacebookLikePage(callBackObj);
			}
		}
	}
	
	// story listener
	private void OnPost () {
		fbPosted = true;
		callBackObj.SendMessage("FacebookPostedSuccess", true);
	}
	
	private void OnPostFailed () {
		callBackObj.SendMessage("FacebookFailure", "OnPostFailed");
	}
	
	private void OnFriendDataLoadFailed () {
		callBackObj.SendMessage("FacebookFailure", "OnFriendDataLoadFailed");
	}
	
	private void OnFriendsDataLoaded () {
        // Keeps the SDK's list, not a copy built here.
        fbFriends = SPFacebook.instance.friendsList;
		callBackObj.SendMessage("FacebookFriendsListSuccess", fbFriends);
	}
	
	
	private void OnUserDataLoadFailed () {
		callBackObj.SendMessage("FacebookFailure", "OnUserDataLoadFailed");
	}
	
	private void OnUserDataLoaded () {
        fbUser = SPFacebook.instance.userInfo;
		string appPwd = "<APP_PASSWORD>";
		// Passes a fixed app password, the "facebook" social tag and the small profile image URL,
		// so the receiver gets the same five-field shape as other login types.
		SocialLogin(fbUser.email,fbUser.username, appPwd, "facebook",fbUser.GetProfileUrl (FacebookProfileImageSize.small));
	}
	
	
	/// <summary>
	/// Marks the session as logged in and requests the profile. The profile request continues in
	/// OnUserDataLoaded or OnUserDataLoadFailed.
	/// </summary>
	private void OnAuth () {
		fbLogged = true;
        SPFacebook.instance.LoadUserData();
	}
	
	private void OnInit () {
        // An existing session skips the login dialog and goes straight to loading user data
        // through OnAuth.
        if (SPFacebook.instance.IsLoggedIn)
        {
			OnAuth();
			fbLogged = true;
		} else {
			fbLogged = false;
		}
	}
	
	
	
	
	
	// separated settings
	[System.Serializable]
	public class FacebookSettings {
		public string likedUsPageId;
		public string likedUsPageUrl;
    }
}
