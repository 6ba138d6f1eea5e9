using UnityEngine;
using System.Collections;

public class WackAttackScript : MonoBehaviour
{
	public GUISkin guiskin;
	public Texture2D popTexture;
	public Rect popRect;
	public Rect popRectLbl;
	public Rect popRectBtn;
	public string popMessage;
	public bool popup;
	public bool debug = true; //debug for separate testing
	
	public string daUrl = "https://api.game.example/"; // use this url as root for every call
	public bool isConnected; //used to know if server online or not
	public bool isLoading; //used to block double calls
	public string[] serverTime; //used to sync clock
	private int game = 3; //game id
	
	//inputs
	private string p_name;
	private string p_email;
	private string p_pass;
	private string p_udid;
		
	public int createID;
	
	public string[,] msgFrom; //this contains the messages we send
	public string[,] msgTo; //this contains the messages we receive
		
	public int updateID;
	
	public int deleteID;
	
	public int friendAddID;
	
	public int friendDelID;
	
	public string[,] friendsList;
	
	public string[,] friendsSuggest;
	
	public string inputer;
	
	public int len;
	
	public bool once;
	public int inc = 30;
	
	//initialize script, loads array data
	void Awake()
	{
		serverTime = new string[0];
		msgFrom = new string[0,0];
		msgTo = new string[0,0];
		friendsList = new string[0,0];
		friendsSuggest = new string[0,0];
	}
	
	void Start()
	{
		//pass user data
		p_name = "player";
		p_email = "player@mail.example";
		p_pass = "PASSWORD_PLACEHOLDER";
		p_udid = "UDID_PLACEHOLDER";

		StartCoroutine( CheckConnection() );
	}
	//this is connection check
	public IEnumerator CheckConnection()
	{
		isLoading = true;
		string url = daUrl + "checkconnection.html";
		WWW wwwcheck = new WWW(url);
		int attempts = 0;
		while (!wwwcheck.isDone && attempts <= 10)
		{
			if(debug) { Debug.Log(attempts); }
			yield return new WaitForSeconds(.5f);
			attempts++;
		}
		
		// The polling loop gives up after about 5.5 seconds; a reply that came within it is read,
		// and without one isConnected stays false. Either way the loading ends.
		if(attempts <= 10)
		{
			// Yielding on a finished WWW returns at once; it only hands control back to Unity for
			// one step before error is read.
			yield return wwwcheck;
			if (wwwcheck.error != null)
			{
				isConnected = false;
			}
			else
			{
				isConnected = true;
				//get friends list on start
				StartCoroutine( FriendsList() );
			}
		}
		isLoading = false;
	}
	//this function create a message and store it on server side
	public IEnumerator CreateMessage(string user_to, string msg, string title, string status = "1")
	{
		isLoading = true;
		string url = daUrl + "web/msg/create";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);	
		
		//these inputs are specific for this call
		sync.AddField("title", title);
		sync.AddField("user_to", user_to);
		sync.AddField("msg", msg);
		sync.AddField("status", status);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		//ajaxcheck([VALUE]) get the value of the json using the key
		//ajaxcheck[VALUE][VALUE][VALUE] sometimes they can be nested arrays so we need all [] at the end
		//to convert value to string we need to parse it and remove "":
		//this is manual but because I'm lazy and operations are independent from server I setup without using SimpleJSON functions
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log ((int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty))));}
			// new_id comes back as a quoted string, so the quotes are stripped before int.Parse; a
			// value that is not a number throws here and isLoading is left true.
			createID = (int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty)));
			
			// A new array is assigned on every ok reply, so readers always see both time fields
			// from the same reply.
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else
		{
			if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]);}
			// -1 marks a failed create so callers can tell it apart from a real id.
			createID = -1;
		}
		isLoading = false;
	}
	//this function get rows from db to show the user new messages
	public IEnumerator ReadMessages(string status = "1")
	{
		//display messages received
		isLoading = true;
		string url = daUrl + "web/msg/read";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);
		sync.AddField("status", status);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		//ajaxcheck([VALUE]) get the value of the json using the key
		//msg FROM user_msgs + users_from
		//to convert value to string we need to parse it and remove ""
		if(debug){ Debug.Log(ajaxsync); }
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			//messages of type from (I write and other user read)
			int msgfCount = ajaxsync["msg"]["msg_from"].Count;
			// Each row holds ten columns: id, title, game, sender, receiver, text, post date,
			// status, then the other user's name and avatar.
			msgFrom = new string[msgfCount,10]; //10 = message's column
			for(int i = 0; i < msgfCount; i++)
			{
				//fill array with messages data for later show
				msgFrom[i,0] = ajaxsync["msg"]["msg_from"][i]["id"];
				msgFrom[i,1] = ajaxsync["msg"]["msg_from"][i]["title"];
				msgFrom[i,2] = ajaxsync["msg"]["msg_from"][i]["game"];
				msgFrom[i,3] = ajaxsync["msg"]["msg_from"][i]["user_from"];
				msgFrom[i,4] = ajaxsync["msg"]["msg_from"][i]["user_to"];
				msgFrom[i,5] = ajaxsync["msg"]["msg_from"][i]["msg"];
				msgFrom[i,6] = ajaxsync["msg"]["msg_from"][i]["post_date"];
				msgFrom[i,7] = ajaxsync["msg"]["msg_from"][i]["status"];
				// For sent messages the name and avatar are looked up in users_from by the
				// receiver's id, so the row shows who the message went to.
				msgFrom[i,8] = ajaxsync["msg"]["users_from"][ajaxsync["msg"]["msg_from"][i]["user_to"]]["name"];
				msgFrom[i,9] = ajaxsync["msg"]["users_from"][ajaxsync["msg"]["msg_from"][i]["user_to"]]["avatar"];
			}
			//messages of type to (Other user write and I read)
			int msgtCount = ajaxsync["msg"]["msg_to"].Count;
			msgTo = new string[msgtCount,10]; //10 = message's column
			for(int i = 0; i < msgtCount; i++)
			{
				msgTo[i,0] = ajaxsync["msg"]["msg_to"][i]["id"];
				msgTo[i,1] = ajaxsync["msg"]["msg_to"][i]["title"];
				msgTo[i,2] = ajaxsync["msg"]["msg_to"][i]["game"];
				msgTo[i,3] = ajaxsync["msg"]["msg_to"][i]["user_from"];
				msgTo[i,4] = ajaxsync["msg"]["msg_to"][i]["user_to"];
				msgTo[i,5] = ajaxsync["msg"]["msg_to"][i]["msg"];
				msgTo[i,6] = ajaxsync["msg"]["msg_to"][i]["post_date"];
				msgTo[i,7] = ajaxsync["msg"]["msg_to"][i]["status"];
				// For received messages the lookup uses the sender's id, unlike the sent rows
				// above.
				msgTo[i,8] = ajaxsync["msg"]["users_from"][ajaxsync["msg"]["msg_to"][i]["user_from"]]["name"];
				msgTo[i,9] = ajaxsync["msg"]["users_from"][ajaxsync["msg"]["msg_to"][i]["user_from"]]["avatar"];
			}
			if(debug)
			{
				// Length of a two-dimensional array counts every cell, so three received messages
				// log 30, not 3.
				Debug.Log((msgTo.Length));
				for(int i = 0; i < msgfCount; i++)
				{
					Debug.Log ((msgFrom[i,8] + ": " + msgFrom[i,5]));
				}
			}
			//get server time
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		isLoading = false;
	}
	//this function update a message on server side
	//this not check if current user is authorized, this was checked already when reading the message
	public IEnumerator UpdateMessage(string post_id, string user_to, string user_from, string msg, string title, string status)
	{
		isLoading = true;
		string url = daUrl + "web/msg/update";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);			
		
		//these inputs are specific for this call
		//the id of the post getted in read messages function
		//normally WE can't change user_to or user_from, this is only for testing or admin purpose
		sync.AddField("id", post_id);
		sync.AddField("title", title);
		sync.AddField("user_to", user_to);
		sync.AddField("user_from", user_from);
		sync.AddField("msg", msg);
		sync.AddField("status", status);
		
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		//ajaxcheck[VALUE] get the value of the json using the key
		//ajaxcheck[VALUE][VALUE][VALUE] sometimes they can be nested arrays so we need all [] at the end
		//to convert value to string we need to parse it and remove ""
		//this is manual but because I'm lazy and operations are independent from server I setup without using SimpleJSON functions
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log ((int.Parse(ajaxsync["msg"]["changed_id"].ToString().Replace("\"",string.Empty))));}
			updateID = (int.Parse(ajaxsync["msg"]["changed_id"].ToString().Replace("\"",string.Empty)));
			
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else
		{
			if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]);}
			// -1 marks a failed update, the same convention as createID.
			updateID = -1;
		}
		isLoading = false;
	}
	//this function delete a message on server side (change status to 0)
	//this not check if current user is authorized, this was checked already when reading the message
	public IEnumerator DeleteMessage(string post_id)
	{
		isLoading = true;
		string url = daUrl + "web/msg/delete";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);	
		
		//these inputs are specific for this call
		//the id of the post getted in read messages function
		sync.AddField("id", post_id);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		//ajaxcheck[VALUE] get the value of the json using the key
		//ajaxcheck[VALUE][VALUE][VALUE] sometimes they can be nested arrays so we need all [] at the end
		//to convert value to string we need to parse it and remove ""
		//this is manual but because I'm lazy and operations are independent from server I setup without using SimpleJSON functions
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log ((int.Parse(ajaxsync["msg"]["changed_id"].ToString().Replace("\"",string.Empty))));}
			// The delete reply reports changed_id, the same key as the update reply.
			deleteID = (int.Parse(ajaxsync["msg"]["changed_id"].ToString().Replace("\"",string.Empty)));
			
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else
		{
			if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]);}
			deleteID = -1;
		}
		isLoading = false;
	}
	//this function add a friend to user
	public IEnumerator FriendAdd(string friend_id, string social = "inApp", string status = "1")
	{
		isLoading = true;
		string url = daUrl + "web/msg/friendadd";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);	
		
		//these inputs are specific for this call
		sync.AddField("friend_id", friend_id);
		sync.AddField("social", social);
		sync.AddField("status", status);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log ((int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty))));}
			friendAddID = (int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty)));
			
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else
		{
			if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]);}
			friendAddID = -1;
		}
		isLoading = false;
	}
	//this function get the list of the friends
	public IEnumerator FriendsList()
	{
		isLoading = true;
		string url = daUrl + "web/msg/friendslist";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		if(debug){ Debug.Log(ajaxsync); }
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			int msgCount = ajaxsync["msg"]["friends"].Count;
			// Each friend row holds id, name, avatar and social source.
			friendsList = new string[msgCount,4];
			for(int i = 0; i < msgCount; i++)
			{
				friendsList[i,0] = ajaxsync["msg"]["friends"][i]["id"];
				friendsList[i,1] = ajaxsync["msg"]["friends"][i]["name"];
				friendsList[i,2] = ajaxsync["msg"]["friends"][i]["avatar"];
				friendsList[i,3] = ajaxsync["msg"]["friends"][i]["social"];
			}
			
			if(debug)
			{
				Debug.Log((msgCount));
				for(int i = 0; i < msgCount; i++)
				{
					Debug.Log ((friendsList[i,1] + ": " + friendsList[i,3]));
				}
			}
			//get server time
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		isLoading = false;
	}
	//this function 'delete' a friend from the user friends list
	public IEnumerator FriendChangeStatus(string friend_id, string status = "0")
	{
		isLoading = true;
		// The status argument is sent to the delete endpoint, so passing "1" reuses this call to
		// change a friend back rather than remove it.
		string url = daUrl + "web/msg/frienddelete";
		
		WWWForm sync = new WWWForm();
		sync.AddField("name", p_name);
		sync.AddField("email", p_email);
		sync.AddField("password", p_pass);
		sync.AddField("udid", p_udid);
		sync.AddField("game", game);	
		
		//these inputs are specific for this call
		sync.AddField("friend_id", friend_id);
		sync.AddField("status", status);
		
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log ((int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty))));}
			// This reply is read from new_id, not changed_id as in the message delete.
			friendDelID = (int.Parse(ajaxsync["msg"]["new_id"].ToString().Replace("\"",string.Empty)));
			
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else
		{
			if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]);}
			friendDelID = -1;
		}
		isLoading = false;
	}
	//this function is used to get a list of potential friends in order to add it
	public IEnumerator FriendsSuggest(string name)
	{
		isLoading = true;
		// The name is escaped because it goes into the query string; this is a GET and sends no
		// player credentials.
		string url = daUrl + "web/msg/friendsearch?friend_name=" + WWW.EscapeURL(name);
		
		WWW syncload = new WWW(url);
		yield return syncload;
		
		SimpleJSON.JSONNode ajaxsync = SimpleJSON.JSON.Parse(syncload.text);
		if(ajaxsync != null && ajaxsync["status"].ToString() == "\"ok\"")
		{
			if(debug){ Debug.Log(ajaxsync); }
			
			// Here msg is itself the list of results, and each result is read by position, first
			// and second element, not by key.
			int count = ajaxsync["msg"].Count;
			friendsSuggest = new string[count,2];
			for(int i = 0; i < count; i++)
			{
				// Quotes are stripped here by hand because these values are read with ToString,
				// not the implicit string conversion used elsewhere.
				friendsSuggest[i,0] = ajaxsync["msg"][i][0].ToString().Replace("\"",string.Empty);
				friendsSuggest[i,1] = ajaxsync["msg"][i][1].ToString().Replace("\"",string.Empty);
			}
		
			//get server time
			serverTime = new string[2];
			serverTime[0] = ajaxsync["time"]["unix"];
			serverTime[1] = ajaxsync["time"]["format"];
		}
		else if(debug && ajaxsync != null){ Debug.Log (ajaxsync["status"]); }
		isLoading = false;
	}
	//for popup messages
	public void SetPopup ( string msg ) 
	{
		// The popup stays on screen until its OK button clears the flag.
		popup = true;
		popMessage = msg;
	}
	void OnGUI()
	{
		GUI.skin = guiskin;
		//this popup is used only for testing while develop
		if(popup)
		{
			GUI.DrawTexture(popRect, popTexture);
			GUI.Label(popRectLbl, popMessage);
			
			if( GUI.Button(popRectBtn, "OK") )
			{
				popup = false;
			}
		}
		
		inputer = GUI.TextField(new Rect(10,10,200,60),inputer);
		// A search starts only when the text length changes and has at least three characters, so
		// typing "ab" sends nothing and "abc" sends one request; isLoading keeps a second search
		// from starting while any call is running.
		if(len != inputer.Length && inputer.Length > 2 && !isLoading)
		{
			// len records the length that was searched, so the same length on later frames does
			// not search again, even if the letters differ.
			len = inputer.Length;
			StartCoroutine( FriendsSuggest(inputer) );
		}
		
		// Length of the two-column array divided by 2 gives the number of rows, e.g. 8 cells give
		// 4 labels.
		for(int a = 0;a < friendsSuggest.Length / 2; a++)
		{
			// Each label sits inc pixels below the last, starting just under the 60-pixel-tall
			// text field at y 10.
			GUI.Label(new Rect(10,70+(inc * a),200,25),friendsSuggest[a,0].ToString()+": "+friendsSuggest[a,1].ToString());
		}
	}
}
