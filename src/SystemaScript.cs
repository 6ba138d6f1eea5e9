using UnityEngine;
using System.Collections;

/// <summary>
/// Heart of the persistent "zSystem" rig. Awake hands SystemPlayerPrefs its tables from
/// CustomPlayerPrefs, then writes the defaults: all of them on a first start (no "install" key),
/// only the missing ones afterwards. The Facebook and more-games calls of the GUIs go through here.
/// </summary>
public class SystemaScript : MonoBehaviour {
	[HideInInspector]public CustomPlayerPrefs customPP;
	[HideInInspector]public SystemPlayerPrefs ppScript;
	[HideInInspector]public NetworkGalvalixLogin loginScript;
	[HideInInspector]public NetworkGalvalixBased nkagn;
	[HideInInspector]public SocialBehave socialScript;
	
	// pagina "Scarica le prime card"
	public string moreGamesUrl = "http://qr.studio.example/wackattack/";
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
		
		customPP = GetComponent<CustomPlayerPrefs>();
		socialScript = GetComponent<SocialBehave>();
		ppScript = GetComponentInChildren<SystemPlayerPrefs>();
		loginScript = GetComponentInChildren<NetworkGalvalixLogin>();
		nkagn = GetComponentInChildren<NetworkGalvalixBased>();
		
		ppScript.game = customPP.idGameGALVALIX;
		loginScript.game = customPP.idGameGALVALIX;
		
		ppScript.ppStrings = customPP.prefStrings();
		ppScript.ppInts = customPP.prefInts();
		ppScript.ppBools = customPP.prefBools();
		ppScript.ppFloats = customPP.prefFloats();
		ppScript.ppAchievements = customPP.prefAchievements();
		ppScript.ppAchievementsCounts = customPP.prefAchievementsCounters();
		
		if(!ppScript.HasKey("install")) {
			ppScript.Blanker();
		} else {
			ppScript.CheckUpdatePlayerPref();
		}
		
		socialScript.fbSettings = new SocialBehave.FacebookSettings();
		socialScript.fbSettings.likedUsPageId = customPP.likedUsPageId;
		socialScript.fbSettings.likedUsPageUrl = customPP.likedUsPageUrl;
	}
	
	
	// social
	public void FacebookLogin (GameObject caller) {
		socialScript.FacebookLogin(caller);
	}
	
	public void FacebookInvite (GameObject caller, string msg) {
		socialScript.FacebookInvite(caller, msg);
	}
	
	public void FacebookFriendsList (GameObject caller, int limit) {
		socialScript.LoadFriendsInfo(caller, limit);
	}
	
	public void FacebookShare (GameObject caller, string flink, string flinkname, string flinkcaption, string flinkdescription, string fpicture) {
		socialScript.FacebookShare(caller, flink, flinkname, flinkcaption, flinkdescription, fpicture);
	}
	
	public void MoreGamesOpen () {
		Application.OpenURL(moreGamesUrl);
	}
}
