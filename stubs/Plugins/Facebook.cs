// Stand-in for the Facebook plugin (SPFacebook, FB, FB_APIResult, FBResult, FacebookUserInfo, FBScore, SPShareUtility): plain local sign-in kept in the data folder, user, friends, likes and scores kept in memory.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Every request answers at once by dispatching its event (names as the listeners register them).
/// Login always succeeds with a local test user; requests that need a session fail while logged
/// out. The session is kept in FacebookSession.txt under persistentDataPath, so Init finds one left
/// open by an earlier start of the same phone, until Logout ends it.
/// </summary>
public class SPFacebook : SA_Singleton<SPFacebook> {
	/// <summary>The local test users; each one's friends are the others, in this order.</summary>
	public static readonly FacebookUserInfo[] TestUsers = {
		new FacebookUserInfo("100000000000001", "Wack Tester", "wack.tester", "wack.tester@facebook.example"),
		new FacebookUserInfo("100000000000002", "Wack Friend One", "wack.friend.one", "wack.friend.one@facebook.example"),
		new FacebookUserInfo("100000000000003", "Wack Friend Two", "wack.friend.two", "wack.friend.two@facebook.example")
	};

	/// <summary>The test user that Login signs in: number WACKATTACK_FACEBOOK_USER (1 to 3), the first by default.</summary>
	public static FacebookUserInfo TestUser {
		get {
			string n = System.Environment.GetEnvironmentVariable("WACKATTACK_FACEBOOK_USER");
			return TestUsers[string.IsNullOrEmpty(n) ? 0 : int.Parse(n) - 1];
		}
	}

	private static string SessionFile {
		get { return Path.Combine(Application.persistentDataPath, "FacebookSession.txt"); }
	}

	private FacebookUserInfo session;
	private bool loggedIn {
		get { return session != null; }
	}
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
		get { return loggedIn ? session.id : string.Empty; }
	}

	public void Init() {
		string id = File.Exists(SessionFile) ? File.ReadAllText(SessionFile) : null;
		session = System.Array.Find(TestUsers, u => u.id == id);
		dispatch("facebook_inited");
	}

	public void Login(string scopes) {
		session = TestUser;
		File.WriteAllText(SessionFile, session.id);
		Debug.Log("Facebook: logged in as " + session.name + " (" + scopes + ")");
		dispatch("authentication_succeeded");
	}

	public void Logout() {
		session = null;
		File.Delete(SessionFile);
		userInfo = null;
		friendsList = new List<FacebookUserInfo>();
	}

	public void LoadUserData() {
		if (!loggedIn) {
			dispatch("user_data_failed_to_load");
			return;
		}
		userInfo = session;
		dispatch("user_data_loaded");
	}

	public void LoadFrientdsInfo(int limit) {
		if (!loggedIn) {
			dispatch("friends_failed_to_load");
			return;
		}
		List<FacebookUserInfo> friends = Friends();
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
			foreach (FacebookUserInfo f in Friends()) to.Add("\"" + f.id + "\"");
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
		if (loggedIn) scores[UserId] = new FBScore(UserId, session.name, FB.AppId, score);
		dispatch("submit_score_request_complete", new FB_APIResult(loggedIn, loggedIn ? ScoreText(UserId) : "not logged in"));
	}

	public void DeletePlayerScores() {
		if (loggedIn) scores.Remove(UserId);
		dispatch("delete_scores_request_complete", new FB_APIResult(loggedIn, loggedIn ? "true" : "not logged in"));
	}

	private List<FacebookUserInfo> Friends() {
		return new List<FacebookUserInfo>(System.Array.FindAll(TestUsers, u => u != session));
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
