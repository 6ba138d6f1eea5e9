/*
 * Wraps the PreviewLabs PlayerPrefs store, aliased over Unity's, with key-checked getters and
 * setters. Unless nocontrol is set, a key must already exist. A missing key logs an error; setters
 * then do nothing and getters return "!ERROR!", 0 or false. Keys are created from defaults:
 * sysPrefStrings plus the public ppX tables. Blanker rewrites them all, and CheckUpdatePlayerPref
 * adds only the missing ones. Writes flush by default, and pending writes are flushed again on
 * pause and quit.
 */
using UnityEngine;
using System.Collections;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SystemPlayerPrefs : MonoBehaviour {
	[HideInInspector]public int game;
	
	/// <summary>
	/// These hold the default value for each key and must be non-null before Blanker or
	/// CheckUpdatePlayerPref iterates them.
	/// </summary>
	public Hashtable ppStrings;
	public Hashtable ppBools;
	public Hashtable ppInts;
	public Hashtable ppFloats;
	public Hashtable ppAchievements;
	public Hashtable ppAchievementsCounts;
	
	/// <summary>
	/// A new table is built on each call with the defaults for the player account fields.
	/// </summary>
	public Hashtable sysPrefStrings() {
		Hashtable ht = new Hashtable();
		ht.Add("player_email",string.Empty);
		ht.Add("player_name",string.Empty);
		ht.Add("player_password",string.Empty);
		ht.Add("player_udid",string.Empty);
		ht.Add("player_social","inApp");
		ht.Add("player_avatar","0");
		ht.Add("mplast_update","0000-00-00 00:00:00");
		return ht;
	}
	
	/// <summary>
	/// Passing flush false lets callers batch several writes and then call Flush once.
	/// </summary>
	public void SetString (string name, string value, bool flush = true, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return;
		}
		
		PlayerPrefs.SetString(name,value);
		
		if(flush) PlayerPrefs.Flush();
	}
	
	public void SetInt (string name, int value, bool flush = true, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return;
		}
		
		PlayerPrefs.SetInt(name,value);
		
		if(flush) PlayerPrefs.Flush();
	}
	
	public void SetFloat (string name, float value, bool flush = true, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return;
		}
		
		PlayerPrefs.SetFloat(name,value);
		
		if(flush) PlayerPrefs.Flush();
	}
	
	public void SetBool (string name, bool value, bool flush = true, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return;
		}
		
		PlayerPrefs.SetBool(name,value);
		
		if(flush) PlayerPrefs.Flush();
	}
	
	public string GetString (string name, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			// This sentinel, like the 0 and false fallbacks below, cannot be told apart from a
			// stored value of the same content.
			return "!ERROR!";
		}
		
		return PlayerPrefs.GetString(name);
	}
	
	public int GetInt (string name, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return 0;
		}
		
		return PlayerPrefs.GetInt(name);
	}
	
	public float GetFloat (string name, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return 0;
		}
		
		return PlayerPrefs.GetFloat(name);
	}
	
	public bool GetBool (string name, bool nocontrol = false) {
		if(!nocontrol && !HasKey(name)) {
			Debug.LogError("Non esiste la chiave: " + name);
			return false;
		}
		
		return PlayerPrefs.GetBool(name);
	}
	
	public bool HasKey (string name) {
		return PlayerPrefs.HasKey(name);
	}
	
	
	// utils
	public void Blanker() {
		
		string savedLanguage = string.Empty;
		// The language choice survives the wipe; everything else is reset.
		if(HasKey("language")) {
			savedLanguage = PlayerPrefs.GetString("language");
		}
		
		PlayerPrefs.DeleteAll();
		
		// install is written after DeleteAll, so it is true after every reset.
		PlayerPrefs.SetBool("install",true);
		
		if(savedLanguage != string.Empty) {
			PlayerPrefs.SetString("language",savedLanguage);
		}
		
		// The tables are written in order: system strings, bools, strings, ints, floats,
		// achievements, then counts. A key found in more than one table ends up with the last
		// written value.
		foreach(DictionaryEntry sys in sysPrefStrings()) {
			PlayerPrefs.SetString(sys.Key.ToString(), sys.Value.ToString());
		}
		
		foreach(DictionaryEntry ppb in ppBools) {
			PlayerPrefs.SetBool(ppb.Key.ToString(), System.Convert.ToBoolean(ppb.Value));
		}
		
		foreach(DictionaryEntry ppstr in ppStrings) {
			PlayerPrefs.SetString(ppstr.Key.ToString(), ppstr.Value.ToString());
		}
		
		foreach(DictionaryEntry ppi in ppInts) {
			// Values are parsed from their text, so both 5 and "5" work. A non-numeric value
			// throws.
			PlayerPrefs.SetInt(ppi.Key.ToString(), int.Parse(ppi.Value.ToString()));
		}
		
		foreach(DictionaryEntry pff in ppFloats) {
			PlayerPrefs.SetFloat(pff.Key.ToString(), float.Parse(pff.Value.ToString()));
		}
		
		foreach(DictionaryEntry pa in ppAchievements) {
			PlayerPrefs.SetBool(pa.Key.ToString(), System.Convert.ToBoolean(pa.Value));
		}
		
		foreach(DictionaryEntry pac in ppAchievementsCounts) {
			PlayerPrefs.SetInt(pac.Key.ToString(), int.Parse(pac.Value.ToString()));
		}
		
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Creates keys that exist in the tables but not in storage. Stored values are never
	/// overwritten, so progress is kept.
	/// </summary>
	public void CheckUpdatePlayerPref() {
		foreach(DictionaryEntry sys in sysPrefStrings()) {
			if(!PlayerPrefs.HasKey(sys.Key.ToString())) {
				PlayerPrefs.SetString(sys.Key.ToString(), sys.Value.ToString());
			}
		}
		foreach(DictionaryEntry ppb in ppBools) {
			if(!PlayerPrefs.HasKey(ppb.Key.ToString())) {
				PlayerPrefs.SetBool(ppb.Key.ToString(), System.Convert.ToBoolean(ppb.Value));
			}
		}
		
		foreach(DictionaryEntry ppstr in ppStrings) {
			if(!PlayerPrefs.HasKey(ppstr.Key.ToString())) {
				PlayerPrefs.SetString(ppstr.Key.ToString(), ppstr.Value.ToString());
			}
		}
		
		foreach(DictionaryEntry ppi in ppInts) {
			if(!PlayerPrefs.HasKey(ppi.Key.ToString())) {
				PlayerPrefs.SetInt(ppi.Key.ToString(), int.Parse(ppi.Value.ToString()));
			}
		}
		
		foreach(DictionaryEntry pff in ppFloats) {
			if(!PlayerPrefs.HasKey(pff.Key.ToString())) {
				PlayerPrefs.SetFloat(pff.Key.ToString(), float.Parse(pff.Value.ToString()));
			}
		}
		
		foreach(DictionaryEntry pa in ppAchievements) {
			if(!PlayerPrefs.HasKey(pa.Key.ToString())) {
				PlayerPrefs.SetBool(pa.Key.ToString(), System.Convert.ToBoolean(pa.Value));
			}
		}
		
		foreach(DictionaryEntry pac in ppAchievementsCounts) {
			if(!PlayerPrefs.HasKey(pac.Key.ToString())) {
				PlayerPrefs.SetInt(pac.Key.ToString(), int.Parse(pac.Value.ToString()));
			}
		}
		
		PlayerPrefs.Flush();
	}

	public void Flush () {
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// Covers writes made with flush set to false that were never flushed.
	/// </summary>
	void OnApplicationPause () {
		PlayerPrefs.Flush();
	}
	
	void OnApplicationQuit () {
		PlayerPrefs.Flush();
	}
}
