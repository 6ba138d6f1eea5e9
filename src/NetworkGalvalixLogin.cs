/*
 * Handles account login, profile edits and password reminders against a web backend, and syncs
 * locally stored preferences with the server. Every authenticated request form comes from
 * FormMaker, which packs the currentUser fields plus a token that EncryptString builds from the
 * device id and email. Login needs currentUser filled first by SetCurrentUser, which Start does
 * from stored prefs when an email exists. On success, Login either downloads the server prefs or
 * uploads the local ones through UploadPlayerPrefs, then saves the user fields back. The
 * coroutines report outcomes through public fields such as login_ok, changeUser_ok and error, not
 * through return values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.IO;
using SimpleJSON;
using System.Collections.Generic;
using System.Text;

public class NetworkGalvalixLogin : MonoBehaviour {
	private NetworkGalvalixBased nkagn;
	private SystemPlayerPrefs ppScript;
	private LanguageController langScript;
	private PushwooshBehave pushWoo;
	[HideInInspector]public int game = 0;
	public string login_user;
	public string login_type;
	public string error;
	public bool login_ok = false;
	public bool changeUser_ok = false;
	public bool retrievePwd_ok = false;
	public CurrentUser currentUser;
	/// <summary>
	/// Key and IV are used as their UTF-8 bytes; the IV must encode to 32 bytes to match the
	/// 256-bit block size set in EncryptString and DecryptString.
	/// </summary>
	private string aKey = "PLACEHOLDER_KEY_0000000000000000";
	private string aiv = "PLACEHOLDER_IV_00000000000000000";
	public bool debug = true;
	public string daUrl = "http://game-server.example/";
	
	[System.Serializable]
	public class CurrentUser{
		public string email;
		public string username;
		public string password;
		public string udid;
		public string social = string.Empty;
		public string avatar;
		public Texture avatarTexture;
	}
	
	// Use this for initialization
	void Awake () {
		nkagn = GetComponent<NetworkGalvalixBased>();
		langScript = GetComponent<LanguageController>();
		ppScript = GetComponent<SystemPlayerPrefs>();
		pushWoo = GameObject.Find ("Pushwoosh").GetComponent<PushwooshBehave>();
	}
	
	void Start () {
		// A user is restored only when a non-empty email was saved, so udid is not assigned here
		// otherwise.
		if (ppScript.HasKey("player_email") && ppScript.GetString("player_email", false).Length > 0){
			BlankUser();
		}
	}
	
	public void BlankUser(){
		// The array order must match the indices SetCurrentUser reads: email, name, password,
		// social, avatar.
		SetCurrentUser(new string[5]{
			ppScript.GetString("player_email", false),
			ppScript.GetString("player_name", false),
			ppScript.GetString("player_password", false),
			ppScript.GetString("player_social", false),
			ppScript.GetString("player_avatar", false)
		});
	}
	
	public void SetCurrentUser(string[] info){
		currentUser.email = info[0];
		currentUser.username = info[1];
		currentUser.password = info[2];
		currentUser.social = info[3];
		currentUser.avatar= info[4];
		// The id is the push token, or a new GUID when none exists. Underscores become pipes so
		// the id adds no extra separators to the underscore-joined strings encrypted in FormMaker
		// and UploadPlayerPrefs.
		currentUser.udid = pushWoo.GetToken().Replace('_', '|');
	}
	
	/// <summary>
	/// The argument is sent as the wacko field; only the value "login" copies msg2 and avatar from
	/// the response into currentUser.
	/// </summary>
	public IEnumerator Login(string login = "login"){
		yield return StartCoroutine(nkagn.CheckConnection(false));
		// When offline the coroutine yields false and stops, so login_ok and error keep their
		// previous values.
		if (!nkagn.isConnected){yield return false; yield break;}
		
		nkagn.isLoading = true;
		var url = daUrl+"web/newlogin";
		WWWForm sync = FormMaker(login);
		WWW syncload = new WWW(url, sync);
		yield return syncload;
		
		if(syncload != null && string.IsNullOrEmpty(syncload.error)) 
		{
			var ajaxsync = JSON.Parse(syncload.text);
			// SimpleJSON's ToString keeps the quotes around string values, hence the comparison
			// with a quoted ok and the quote stripping below.
			if (ajaxsync["status"].ToString() == "\"ok\"") {
				if(debug){Debug.Log(ajaxsync.ToString());}
				login_type = ajaxsync["msg"].ToString().Replace("\"", string.Empty);
				login_user = ajaxsync["user"].ToString().Replace("\"", string.Empty);
				if (login == "login"){
					currentUser.username = ajaxsync["msg2"].ToString().Replace("\"", string.Empty);
					currentUser.avatar = ajaxsync["avatar"].ToString().Replace("\"", string.Empty);
				}
				
				//syncdownload
				if (ppScript.GetString("player_email", false) == string.Empty && login_type == "login"){
					var url2 = daUrl+"web/syncdownload";
					WWWForm syncedown = FormMaker("login");
					WWW syncloadedown = new WWW(url2, syncedown);
					yield return syncloadedown;
					var ajaxsync2 = string.IsNullOrEmpty(syncloadedown.error) ? JSON.Parse(syncloadedown.text) : null;
					// A failed download marks the connection lost and exits before the user fields
					// are saved, leaving login_ok unchanged.
					if (ajaxsync2 == null){nkagn.isConnected = false; yield break;}
					if (debug){Debug.LogError("echo"+ajaxsync2.ToString());}
					for (int i=0; i<ajaxsync2["playerprefs"].Count; i++){
						string key = ajaxsync2["playerprefs"][i]["key"].ToString().Trim('"');
						string val = ajaxsync2["playerprefs"][i]["value"].ToString().Trim('"');
						// Each key goes to the first local table that already holds it, which
						// fixes its type; keys unknown locally are dropped. A value that fails to
						// parse throws and ends the coroutine.
						if (ppScript.ppBools.ContainsKey(key)){
							ppScript.SetBool(key, Convert.ToBoolean(val), false, false);
						}else if (ppScript.ppStrings.ContainsKey(key)){
							ppScript.SetString(key, val, false, false);
						}else if (ppScript.ppFloats.ContainsKey(key)){
							ppScript.SetFloat(key, float.Parse(val), false, false);
						}else if (ppScript.ppInts.ContainsKey(key)){
							ppScript.SetInt(key, int.Parse(val), false, false);
						}else if (ppScript.ppAchievementsCounts.ContainsKey(key)){
							ppScript.SetInt(key, int.Parse(val), false, false);
						}
					}
					
					for (int i=0; i<ajaxsync2["achievements"].Count; i++){
						string key = ajaxsync2["achievements"][i]["key"].ToString().Trim('"');
						string val = ajaxsync2["achievements"][i]["value"].ToString().Trim('"');
						if (ppScript.ppAchievements.ContainsKey(key)){
							ppScript.SetBool(key, Convert.ToBoolean(val), false, false);
						}
					}
					ppScript.Flush();
					// Started without waiting, so Login goes on to save the user fields while this
					// runs.
					StartCoroutine(nkagn.MultiplayerFromDB(true));
				}else{
					StartCoroutine(UploadPlayerPrefs());
				}
				
				ppScript.SetString("player_name", currentUser.username, false, false);
				ppScript.SetString("player_email", currentUser.email, false, false);
				ppScript.SetString("player_password", currentUser.password, false, false);
				ppScript.SetString("player_udid", currentUser.udid, false, false);
				ppScript.SetString("player_social", currentUser.social, false, false);
				ppScript.SetString("player_avatar", currentUser.avatar, true, false);
				
				login_ok = true;
			}else{
				// Casting a SimpleJSON node to string yields its unquoted value, unlike ToString
				// above.
				error = (string)ajaxsync["error"];
				if(debug){Debug.Log((string)ajaxsync["status"]+" : "+(string)ajaxsync["error"]+":"+(string)ajaxsync["msg"]);}
				login_ok = false;
			}
		}else{
			nkagn.isConnected = false;
			if(debug){Debug.Log("Syncload Login Error: "+syncload.error);}
		}
	}
	
	/// <summary>
	/// Each preference becomes a field named playerprefs_ plus the encrypted key, whose value
	/// encrypts key_udid_value. For example, key "coins" with int 5 and udid "a|b" encrypts
	/// "coins_a|b_5".
	/// </summary>
	IEnumerator UploadPlayerPrefs(){
		var url2 = daUrl+"web/newsync";
		WWWForm synced = FormMaker("login");
		foreach (DictionaryEntry pp in ppScript.ppStrings){
			synced.AddField("playerprefs_"+EncryptString(pp.Key.ToString()), EncryptString(pp.Key.ToString()+"_"+currentUser.udid+"_"+ppScript.GetString(pp.Key.ToString(), false)));
		}
		foreach (DictionaryEntry pp in ppScript.ppInts){
			synced.AddField("playerprefs_"+EncryptString(pp.Key.ToString()), EncryptString(pp.Key.ToString()+"_"+currentUser.udid+"_"+ppScript.GetInt(pp.Key.ToString(), false)));
		}
		foreach (DictionaryEntry pp in ppScript.ppFloats){
			synced.AddField("playerprefs_"+EncryptString(pp.Key.ToString()), EncryptString(pp.Key.ToString()+"_"+currentUser.udid+"_"+ppScript.GetFloat(pp.Key.ToString(), false)));
		}
		foreach (DictionaryEntry pp in ppScript.ppBools){
			synced.AddField("playerprefs_"+EncryptString(pp.Key.ToString()), EncryptString(pp.Key.ToString()+"_"+currentUser.udid+"_"+ppScript.GetBool(pp.Key.ToString(), false)));
		}
		WWW syncloaded = new WWW(url2, synced);
		yield return syncloaded;
		// The response is parsed only for logging, so nothing depends on the upload result.
		if (debug){
			var ajaxsync2 = JSON.Parse(syncloaded.text);
			Debug.Log("PP Uploaded: "+(string)ajaxsync2);
		}
	}
	
	/// <summary>
	/// Stored prefs are cleared first, then currentUser is reloaded from what is left, taking a
	/// fresh udid from GetToken.
	/// </summary>
	public void Logout(){
		if (SPFacebook.instance.IsLoggedIn){
			SPFacebook.instance.Logout();
			Debug.Log ("FB Logout!");
		}
		ppScript.Blanker();
		BlankUser();
	}
	
	public IEnumerator AjaxChangeUsername(string newUsername){
		changeUser_ok = false;
		nkagn.isLoading = true;
		// currentUser changes before the request, so it keeps the new name even if the server
		// rejects it; only the stored player_name waits for an ok.
		currentUser.username = newUsername;
		WWWForm form = FormMaker ("login");
		form.AddField("name", newUsername);
		WWW syncload = new WWW(daUrl+"web/changeusername", form);
		yield return syncload;
		if(syncload != null && string.IsNullOrEmpty(syncload.error)) {
			var ajaxsync = JSON.Parse(syncload.text);
			if (ajaxsync["status"].ToString() == "\"ok\"") {
				ppScript.SetString("player_name", newUsername, true, false);
				changeUser_ok = true;
			}
			if(debug){Debug.Log(ajaxsync["status"]);}
		}
		nkagn.isLoading = false;
	}
	
	public IEnumerator AjaxChangeAvatar(string newAvatar){
		nkagn.isLoading = true;
		// As with the username, the in-memory avatar changes at once, while the stored
		// player_avatar is written only after an ok.
		currentUser.avatar = newAvatar;
		WWWForm form = FormMaker ("login");
		form.AddField("avatar", newAvatar);
		WWW download = new WWW(daUrl+"web/changeavatar", form);
		yield return download;
		var ajaxsync = string.IsNullOrEmpty(download.error) ? JSON.Parse(download.text) : null;
		// On a network error isLoading is still cleared before stopping.
		if (ajaxsync == null){nkagn.isLoading = false; yield break;}
		if (ajaxsync["status"].ToString() == "\"ok\"") {
			ppScript.SetString("player_avatar", newAvatar, true, false);
		}
		if(debug){Debug.Log(ajaxsync["status"]);}
		nkagn.isLoading = false;
	}
	
	public IEnumerator RemindPassword(string email){
		retrievePwd_ok = false;
		nkagn.isLoading = true;
		// A bare form is used, so no token or user fields go with this request; title and text
		// carry the wording of the reminder.
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		form.AddField("title", "Wack'Attack: Recupero password");
		form.AddField("text", "Hey Wacker, hai perso la tua password? Eccotene una nuova di zecca!");
		WWW syncload = new WWW(daUrl+"web/forgotpassword", form);
		yield return syncload;
		if(syncload != null && string.IsNullOrEmpty(syncload.error)) {
			var ajaxsync = JSON.Parse(syncload.text);
			if (ajaxsync["status"].ToString() == "\"ok\"") {
				retrievePwd_ok = true;
			}
			if(debug){Debug.Log(ajaxsync["status"]);}
		}
		nkagn.isLoading = false;
	}
	
	public WWWForm FormMaker(string login = "login"){
		WWWForm syncsync = new WWWForm();
		syncsync.AddField("name", currentUser.username);
		syncsync.AddField("email", currentUser.email);
		syncsync.AddField("password", currentUser.password);
		syncsync.AddField("udid", currentUser.udid);
		syncsync.AddField("game", game);
		syncsync.AddField("social", currentUser.social);
		syncsync.AddField("avatar", currentUser.avatar);
		syncsync.AddField("wacko", login);
		string token = EncryptString("token_"+currentUser.udid+"_"+currentUser.email);
		syncsync.AddField("token", token);
		return syncsync;
	}
	
	/// <summary>
	/// Uses a 256-bit Rijndael block in CBC mode with a fixed IV, so the same plaintext always
	/// gives the same Base64 output, which keeps the encrypted playerprefs_ field names stable.
	/// Returns null on a CryptographicException.
	/// </summary>
	public string EncryptString(string message){
		byte[] key = System.Text.Encoding.UTF8.GetBytes(aKey);
		byte[] iv = System.Text.Encoding.UTF8.GetBytes(aiv);
		string encrypted = null;
		RijndaelManaged rj = new RijndaelManaged();
		rj.BlockSize = 256;
		rj.Key = key;
		rj.IV = iv;
		rj.Mode = CipherMode.CBC;
		try {
		    MemoryStream ms = new MemoryStream();
		    using (CryptoStream cs = new CryptoStream(ms, rj.CreateEncryptor(key, iv), CryptoStreamMode.Write)) {
		        using (StreamWriter sw = new StreamWriter(cs)) {
		            sw.Write(message);
		            sw.Close();
		        }
		        cs.Close();
		    }
		    byte[] array = ms.ToArray();
		    encrypted = Convert.ToBase64String(array);
		    ms.Close();
		} catch (CryptographicException e) {
		    Console.WriteLine("A Cryptographic error occurred: {0}", e.Message);
			return null;
		} finally {
			rj.Clear();
		}
		return encrypted;
	}
	
	/// <summary>
	/// Reverses EncryptString with the same key and IV. Bad Base64 or padding throws to the caller,
	/// because nothing is caught here.
	/// </summary>
	public string DecryptString(string message){
		byte[] key = System.Text.Encoding.UTF8.GetBytes(aKey);
		byte[] iv = System.Text.Encoding.UTF8.GetBytes(aiv);
		string decrypted = null;
		RijndaelManaged rj = new RijndaelManaged();
		rj.BlockSize = 256;
		rj.Key = key;
		rj.IV = iv;
		rj.Mode = CipherMode.CBC;
		var cipher = Convert.FromBase64String(message);
		using (MemoryStream ms = new MemoryStream()) {
			using (CryptoStream cs = new CryptoStream(ms, rj.CreateDecryptor(),  CryptoStreamMode.Write)){
				cs.Write(cipher, 0, cipher.Length);
				
				// This must run before ms is read; it writes the final decrypted block and removes
				// the padding.
				cs.FlushFinalBlock();
				decrypted = Encoding.UTF8.GetString(ms.ToArray());
				cs.Close();
			}
			ms.Close();
		}
		return decrypted;
	}
}
