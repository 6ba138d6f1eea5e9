// Stand-in for the Facebook plugin (SPFacebook, FB, FB_APIResult, FBResult, FacebookUserInfo, FBScore, SPShareUtility): plain local sign-in, user, friends, likes and scores kept in memory.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every request answers at once by dispatching its event (names as the listeners register them).
/// Login always succeeds with the fixed local test user; requests that need a session fail while
/// logged out.
/// </summary>
public class SPFacebook : SA_Singleton<SPFacebook> {
	/// <summary>The local test user that Login signs in.</summary>
	public static readonly FacebookUserInfo TestUser = new FacebookUserInfo("100000000000001", "Wack Tester", "wack.tester", "wack.tester@facebook.example");

	/// <summary>The test user's friends, in the order LoadFrientdsInfo hands them out.</summary>
	public readonly List<FacebookUserInfo> friends = new List<FacebookUserInfo> {
		new FacebookUserInfo("100000000000002", "Wack Friend One", "wack.friend.one", "wack.friend.one@facebook.example"),
		new FacebookUserInfo("100000000000003", "Wack Friend Two", "wack.friend.two", "wack.friend.two@facebook.example")
	};

	private bool loggedIn;
	private readonly Dictionary<string, List<string>> likes = new Dictionary<string, List<string>>();
	private readonly Dictionary<string, FBScore> scores = new Dictionary<string, FBScore>();

	public FacebookUserInfo userInfo { get; private set; }
	public List<FacebookUserInfo> friendsList { get; private set; }
	public Dictionary<string, FBScore> appScores { get; private set; }

	public SPFacebook() {
		friendsList = new List<FacebookUserInfo>();
		appScores = new Dictionary<string, FBScore>();
	}

	public bool IsLoggedIn {
		get { return loggedIn; }
	}

	public string UserId {
		get { return loggedIn ? TestUser.id : string.Empty; }
	}

	public void Init() {
		dispatch("facebook_inited");
	}

	public void Login(string scopes) {
		loggedIn = true;
		Debug.Log("Facebook: logged in as " + TestUser.name + " (" + scopes + ")");
		dispatch("authentication_succeeded");
	}

	public void Logout() {
		loggedIn = false;
		userInfo = null;
		friendsList = new List<FacebookUserInfo>();
	}

	public void LoadUserData() {
		if (!loggedIn) {
			dispatch("user_data_failed_to_load");
			return;
		}
		userInfo = TestUser;
		dispatch("user_data_loaded");
	}

	public void LoadFrientdsInfo(int limit) {
		if (!loggedIn) {
			dispatch("friends_failed_to_load");
			return;
		}
		friendsList = friends.GetRange(0, Mathf.Min(Mathf.Max(limit, 0), friends.Count));
		dispatch("friends_data_loaded");
	}

	/// <summary>Signs in first when no session is open, then posts the story to the user's wall.</summary>
	public void PostWithAuthCheck(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference) {
		if (!loggedIn) Login("publish_actions");
		Debug.Log("Facebook: posted '" + linkName + "' (" + link + ") " + linkCaption + ": " + linkDescription + " [" + picture + "]");
		dispatch("post_succeeded");
	}

	/// <summary>
	/// Sends the request to every friend of the signed-in user. Logged out, the dialog is closed
	/// without sending and the answer says so.
	/// </summary>
	public void AppRequest(string message) {
		string text;
		if (!loggedIn) {
			text = "{\"cancelled\":true}";
		} else {
			List<string> to = new List<string>();
			foreach (FacebookUserInfo f in friends) to.Add("\"" + f.id + "\"");
			text = "{\"request\":\"" + System.DateTime.Now.Ticks + "\",\"to\":[" + string.Join(",", to.ToArray()) + "]}";
			Debug.Log("Facebook: app request '" + message + "' sent to " + to.Count + " friends");
		}
		// The dialog answers when the user closes it: on the next frame, after the caller has gone on.
		FacebookDialog.Later(() => dispatch("app_request_complete", new FBResult(text, null)));
	}

	/// <summary>Marks the page as liked by the signed-in user, as the user does on the page LoadLikes leads to.</summary>
	public void LikePage(string pageId) {
		if (!loggedIn) return;
		if (!likes.ContainsKey(UserId)) likes[UserId] = new List<string>();
		if (!likes[UserId].Contains(pageId)) likes[UserId].Add(pageId);
	}

	public bool IsUserLikesPage(string userId, string pageId) {
		List<string> pages;
		return likes.TryGetValue(userId, out pages) && pages.Contains(pageId);
	}

	public void LoadLikes(string userId, string pageId) {
		dispatch("likes_list_loaded");
	}

	public void LoadPlayerScores() {
		dispatch("player_scores_request_complete", new FB_APIResult(loggedIn, loggedIn ? ScoreText(UserId) : "not logged in"));
	}

	public int GetCurrentPlayerIntScoreByAppId(string appId) {
		FBScore score;
		if (loggedIn && scores.TryGetValue(UserId, out score) && score.AppId == appId) return score.value;
		return 0;
	}

	public void LoadAppScores() {
		if (loggedIn) appScores = new Dictionary<string, FBScore>(scores);
		dispatch("app_scores_request_complete", new FB_APIResult(loggedIn, loggedIn ? appScores.Count + " scores" : "not logged in"));
	}

	public void SubmitScore(int score) {
		if (loggedIn) scores[UserId] = new FBScore(UserId, TestUser.name, FB.AppId, score);
		dispatch("submit_score_request_complete", new FB_APIResult(loggedIn, loggedIn ? ScoreText(UserId) : "not logged in"));
	}

	public void DeletePlayerScores() {
		if (loggedIn) scores.Remove(UserId);
		dispatch("delete_scores_request_complete", new FB_APIResult(loggedIn, loggedIn ? "true" : "not logged in"));
	}

	private string ScoreText(string userId) {
		FBScore score;
		return scores.TryGetValue(userId, out score) ? score.value.ToString() : "0";
	}
}

/// <summary>Runs the answers of dialogs on the next frame.</summary>
public class FacebookDialog : MonoBehaviour {
	private static readonly List<System.Action> pending = new List<System.Action>();

	public static void Later(System.Action answer) {
		pending.Add(answer);
		if (GameObject.Find("FacebookDialog") == null) DontDestroyOnLoad(new GameObject("FacebookDialog", typeof(FacebookDialog)));
	}

	void Update() {
		System.Action[] now = pending.ToArray();
		pending.Clear();
		foreach (System.Action a in now) a();
	}
}

public static class FB {
	/// <summary>The app id the stand-in SDK is initialised with.</summary>
	public static string AppId {
		get { return "000000000000000"; }
	}
}

/// <summary>The answer to a Graph API request.</summary>
public class FB_APIResult {
	private readonly bool succeeded;
	public readonly string responseText;

	public FB_APIResult(bool succeeded, string responseText) {
		this.succeeded = succeeded;
		this.responseText = responseText;
	}

	public bool IsSucceeded {
		get { return succeeded; }
	}
}

/// <summary>The answer of a dialog (app request): its JSON text, or an error.</summary>
public class FBResult {
	public readonly string Text;
	public readonly string Error;

	public FBResult(string text, string error) {
		Text = text;
		Error = error;
	}
}

public class FacebookUserInfo {
	public readonly string id;
	public readonly string name;
	public readonly string username;
	public readonly string email;

	public FacebookUserInfo(string id, string name, string username, string email) {
		this.id = id;
		this.name = name;
		this.username = username;
		this.email = email;
	}

	/// <summary>The profile picture URL; size is the game's FacebookProfileImageSize, whose names are Facebook's picture types.</summary>
	public string GetProfileUrl(System.Enum size) {
		return "https://graph.facebook.example/" + id + "/picture?type=" + size;
	}
}

public class FBScore {
	public readonly string UserId;
	public readonly string UserName;
	public readonly string AppId;
	public readonly int value;

	public FBScore(string userId, string userName, string appId, int value) {
		UserId = userId;
		UserName = userName;
		AppId = appId;
		this.value = value;
	}
}

public static class SPShareUtility {
	/// <summary>Opens the share sheet for Facebook; the stand-in logs what is shared.</summary>
	public static void FacebookShare(string text, Texture2D texture) {
		Debug.Log("Facebook share: " + text + (texture != null ? " [image " + texture.width + "x" + texture.height + "]" : string.Empty));
	}
}
