/*
 * Wraps a web service for messages, friends, leaderboards and the multiplayer recharge time in
 * coroutines on one Unity component. Each call sets isLoading, builds a form with login.FormMaker,
 * sends it to a path under login.daUrl and waits for the reply. Reply then clears isConnected on a
 * transport error, rejects any status other than ok, and refreshes serverTime. Parsed rows go into
 * public string arrays that callers read after the coroutine ends. All calls share isLoading and
 * these fields, so a call started before another finishes overwrites their results and clears the
 * flag early.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class NetworkGalvalixBased : MonoBehaviour {
	private NetworkGalvalixLogin login;
	private SystemPlayerPrefs ppScript;
	public bool isConnected; //used to know if server online or not
	public bool isLoading; //used to block double calls
	public string[] serverTime; //0 = unix, 1 = formatted server time
	public string mplast_update = "0000-00-00 00:00:00"; //last multiplayer recharge saved on server
	public int createID;
	public string[,] msgFrom; //messages we send
	public string[,] msgTo; //messages we receive
	public string[] friendRandom; //id, name, avatar
	public string[,] friendsList; //id, name, avatar, social
	public string[,] leaderBoard; //name, avatar, points, io
	public string[,] friendsSuggest; //id, name, avatar
	public bool debug = true;
	
	void Awake () {
		login = GetComponent<NetworkGalvalixLogin>();
		ppScript = GetComponent<SystemPlayerPrefs>();
		// Zero-row arrays let callers read GetLength(0) before any reply arrives. Their column
		// counts match the rows built later; friendRandom stays null until FriendsRandom succeeds.
		serverTime = new string[0];
		msgFrom = new string[0,10];
		msgTo = new string[0,10];
		friendsList = new string[0,4];
		leaderBoard = new string[0,4];
		friendsSuggest = new string[0,3];
	}
	
	//reads the reply: null when the server is unreachable (isConnected false) or the status is not ok
	private JSONNode Reply(WWW syncload){
		if (syncload == null || !string.IsNullOrEmpty(syncload.error)){
			isConnected = false;
			if(debug){Debug.Log("Galvalix Error: "+(syncload == null ? "null" : syncload.error));}
			return null;
		}
		JSONNode ajaxsync = JSON.Parse(syncload.text);
		// ToString on a SimpleJSON string keeps its quotes, hence the quoted "ok". A missing
		// status fails this check too, but only a transport error clears isConnected.
		if (ajaxsync == null || ajaxsync["status"].ToString() != "\"ok\""){
			if(debug){Debug.Log("Galvalix: "+syncload.text);}
			return null;
		}
		//get server time
		serverTime = new string[2];
		// serverTime is replaced only on an ok reply; otherwise it keeps its last value, or the
		// empty array from Awake.
		serverTime[0] = ajaxsync["time"]["unix"];
		serverTime[1] = ajaxsync["time"]["format"];
		return ajaxsync;
	}
	
	public IEnumerator CheckConnection(bool getFriends){
		isLoading = true;
		WWW wwwcheck = new WWW(login.daUrl+"checkconnection.html");
		yield return wwwcheck;
		// Connection state comes from this request alone, and the friends list is fetched only
		// when it succeeds.
		isConnected = string.IsNullOrEmpty(wwwcheck.error);
		if (isConnected && getFriends){
			yield return StartCoroutine(FriendsList());
		}
		isLoading = false;
	}
	
	//reads the last recharge time; update = true saves the server's current time as the last recharge
	public IEnumerator MultiplayerFromDB(bool update){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("update", update ? "1" : "0");
		WWW syncload = new WWW(login.daUrl+"web/msg/multiplayer", sync);
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			// On failure mplast_update keeps its previous value and nothing is written to player
			// prefs.
			mplast_update = ajaxsync["msg"]["last_update"];
			ppScript.SetString("mplast_update", mplast_update, true, false);
		}
		isLoading = false;
	}
	
	//status 1 = open games, 2 = ended games; days > 0 reads only the messages older than that
	public IEnumerator ReadMessages(string status, int days){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("status", status);
		sync.AddField("days", days);
		WWW syncload = new WWW(login.daUrl+"web/msg/read", sync);
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			// Each list names the other user in a different field: for msg_from rows that is
			// user_to, for msg_to rows user_from. For example, a msg_from row with user_to "42"
			// takes columns 8 and 9 from users_from["42"].
			msgFrom = MsgRows(ajaxsync["msg"], "msg_from", "user_to");
			msgTo = MsgRows(ajaxsync["msg"], "msg_to", "user_from");
		}
		isLoading = false;
	}
	
	//id, title, game, user_from, user_to, msg, post_date, status, then the other user's name and avatar
	private string[,] MsgRows(JSONNode msg, string list, string other){
		// Each entry in the named list becomes one ten-column row; the old arrays are replaced
		// only on an ok reply.
		int count = msg[list].Count;
		string[,] rows = new string[count,10];
		for (int i=0; i<count; i++){
			JSONNode row = msg[list][i];
			rows[i,0] = row["id"];
			rows[i,1] = row["title"];
			rows[i,2] = row["game"];
			rows[i,3] = row["user_from"];
			rows[i,4] = row["user_to"];
			rows[i,5] = row["msg"];
			rows[i,6] = row["post_date"];
			rows[i,7] = row["status"];
			// The cast turns the other user's id into a string key for the users_from object.
			rows[i,8] = msg["users_from"][(string)row[other]]["name"];
			rows[i,9] = msg["users_from"][(string)row[other]]["avatar"];
		}
		return rows;
	}
	
	public IEnumerator CreateMessage(string user_to, string msg, string title, string status){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("title", title);
		sync.AddField("user_to", user_to);
		sync.AddField("msg", msg);
		sync.AddField("status", status);
		WWW syncload = new WWW(login.daUrl+"web/msg/create", sync);
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		//-1 marks a refused create
		createID = -1;
		if (ajaxsync != null){
			// new_id arrives as a quoted string, so the quotes are stripped before parsing;
			// createID stays -1 when Reply returns null.
			createID = int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"", string.Empty));
		}
		isLoading = false;
	}
	
	public IEnumerator UpdateMessage(string post_id, string user_to, string user_from, string msg, string title, string status){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("id", post_id);
		sync.AddField("title", title);
		sync.AddField("user_to", user_to);
		sync.AddField("user_from", user_from);
		sync.AddField("msg", msg);
		sync.AddField("status", status);
		WWW syncload = new WWW(login.daUrl+"web/msg/update", sync);
		yield return syncload;
		// The reply body is ignored; the call only updates isConnected and serverTime through
		// Reply.
		Reply(syncload);
		isLoading = false;
	}
	
	//ids separated by commas
	public IEnumerator DeleteBulkMessages(string ids){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("ids", ids);
		WWW syncload = new WWW(login.daUrl+"web/msg/deletebulk", sync);
		yield return syncload;
		Reply(syncload);
		isLoading = false;
	}
	
	public IEnumerator FriendAdd(string friend_id, string social, string status){
		isLoading = true;
		WWWForm sync = login.FormMaker("login");
		sync.AddField("friend_id", friend_id);
		sync.AddField("social", social);
		sync.AddField("status", status);
		WWW syncload = new WWW(login.daUrl+"web/msg/friendadd", sync);
		yield return syncload;
		Reply(syncload);
		isLoading = false;
	}
	
	public IEnumerator FriendsList(){
		isLoading = true;
		WWW syncload = new WWW(login.daUrl+"web/msg/friendslist", login.FormMaker("login"));
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			int count = ajaxsync["msg"]["friends"].Count;
			// The list is rebuilt only on an ok reply, so after a failure the previous friends
			// stay in place.
			friendsList = new string[count,4];
			for (int i=0; i<count; i++){
				friendsList[i,0] = ajaxsync["msg"]["friends"][i]["id"];
				friendsList[i,1] = ajaxsync["msg"]["friends"][i]["name"];
				friendsList[i,2] = ajaxsync["msg"]["friends"][i]["avatar"];
				friendsList[i,3] = ajaxsync["msg"]["friends"][i]["social"];
			}
		}
		isLoading = false;
	}
	
	public IEnumerator FriendsRandom(){
		isLoading = true;
		WWW syncload = new WWW(login.daUrl+"web/msg/friendsrandom", login.FormMaker("login"));
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			// A fresh array on each success means callers that kept the old reference still hold
			// the previous opponent.
			friendRandom = new string[3];
			friendRandom[0] = ajaxsync["msg"]["id"];
			friendRandom[1] = ajaxsync["msg"]["name"];
			friendRandom[2] = ajaxsync["msg"]["avatar"];
		}else{
			//no opponent to give: the caller reads friendRandom only while connected
			isConnected = false;
		}
		isLoading = false;
	}
	
	//sends the player's score for the board: point_001..point_010 for a card game, point_total otherwise
	public IEnumerator LeaderBoard(int board, bool friends){
		isLoading = true;
		// Board 3 gives "point_003" and board 10 gives "point_010"; board 0 or 11 falls back to
		// "point_total".
		string pointKey = (board >= 1 && board <= 10) ? "point_"+board.ToString().PadLeft(3,'0') : "point_total";
		WWWForm sync = login.FormMaker("login");
		sync.AddField("board", board);
		sync.AddField("friends", friends ? "1" : "0");
		// The score sent is the stored local value, so the board returned already counts the
		// player's current points.
		sync.AddField("points", ppScript.GetInt(pointKey, false));
		WWW syncload = new WWW(login.daUrl+"web/msg/leaderboard", sync);
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			int count = ajaxsync["msg"]["leaderboard"].Count;
			leaderBoard = new string[count,4];
			for (int i=0; i<count; i++){
				leaderBoard[i,0] = ajaxsync["msg"]["leaderboard"][i]["name"];
				leaderBoard[i,1] = ajaxsync["msg"]["leaderboard"][i]["avatar"];
				leaderBoard[i,2] = ajaxsync["msg"]["leaderboard"][i]["points"];
				leaderBoard[i,3] = ajaxsync["msg"]["leaderboard"][i]["io"];
			}
		}
		isLoading = false;
	}
	
	public IEnumerator FriendsSuggest(string name){
		isLoading = true;
		// This is a plain GET with no login form; escaping the name keeps spaces or ampersands
		// from breaking the query.
		WWW syncload = new WWW(login.daUrl+"web/msg/friendsearch?friend_name="+WWW.EscapeURL(name));
		yield return syncload;
		JSONNode ajaxsync = Reply(syncload);
		if (ajaxsync != null){
			int count = ajaxsync["msg"].Count;
			friendsSuggest = new string[count,3];
			for (int i=0; i<count; i++){
				// Each suggestion is a positional array (id, name, avatar) rather than an object,
				// and ToString quotes are stripped from each value.
				friendsSuggest[i,0] = ajaxsync["msg"][i][0].ToString().Replace("\"", string.Empty);
				friendsSuggest[i,1] = ajaxsync["msg"][i][1].ToString().Replace("\"", string.Empty);
				//the third column is an avatar index: a social profile picture (URL) shows avatar 0
				int avatar;
				// A value of "7" stays "7", while any text that is not an integer becomes "0".
				friendsSuggest[i,2] = int.TryParse(ajaxsync["msg"][i][2].ToString().Replace("\"", string.Empty), out avatar) ? avatar.ToString() : "0";
			}
		}
		isLoading = false;
	}
}
