/*
 * Supplies default values for stored player preferences, grouped by type into Hashtables, plus
 * inspector-set identifiers for app rating, video ads and a social page. Each pref method builds a
 * new table on every call, so callers can change the result without touching later calls. The
 * float and both achievement tables are returned empty. The default owned-cards string is forty
 * zeros, the same fallback the card gallery builds when nothing is stored.
 */
using UnityEngine;
using System.Collections;
using System;

public class CustomPlayerPrefs : MonoBehaviour {
    // var for rating app key
    public int idGameGALVALIX = 3;		// Attenzione non confondere con il numeruccio di apple...
    public string rateAppIDios = "YOUR_IOS_APP_ID";
    public string rateAppIDand = "market://";
    public string videoAdsAppIos = "YOUR_VIDEO_ADS_APP_ID";
    public string videoAdsAppAnd = "YOUR_VIDEO_ADS_APP_ID";
    public string videoAdsIDios = "YOUR_VIDEO_ADS_ZONE_ID";
    public string videoAdsIDand = "YOUR_VIDEO_ADS_ZONE_ID";
    public string likedUsPageId = "YOUR_FACEBOOK_PAGE_ID";
    public string likedUsPageUrl = "https://www.facebook.com/ExampleStudioPage";

    public Hashtable prefStrings() {
        Hashtable prefStrings = new Hashtable();
        prefStrings.Add("player_name", string.Empty);
        prefStrings.Add("player_email", string.Empty);
        prefStrings.Add("player_password", string.Empty);
        prefStrings.Add("player_udid", string.Empty);
        // Stores the int field, so this entry in the string table holds a boxed int rather than a
        // string.
        prefStrings.Add("player_game", idGameGALVALIX);
        prefStrings.Add("player_avatar", string.Empty);
		prefStrings.Add("gameNoFinish", string.Empty);
		
		// giorno svuotamento carte
		prefStrings.Add("dataCardSvuotate", DateTime.Now.Day.ToString() + "-" + DateTime.Now.Month.ToString() );
		// aggiungo 40 cifre -40 nemici- 0=non sbloccata _ 1=sbloccata non usata _ 2=forza attiva
		string ownedCards = string.Empty;
		// One character per card, forty in all, read by the gallery in groups of four.
		for(int i = 0; i<40; i++){
			ownedCards +="0";
		}
		prefStrings.Add("owned_cards",ownedCards);
        return prefStrings;
    }

    public Hashtable prefInts() {
        Hashtable prefInts = new Hashtable();
        // Starting money is 100; each of the ten games has a score entry starting at 0 and a power
        // entry starting at 1.
        prefInts.Add("money", 100);
        prefInts.Add("point_total", 0);
        prefInts.Add("point_001", 0);
        prefInts.Add("point_002", 0);
        prefInts.Add("point_003", 0);
        prefInts.Add("point_004", 0);
        prefInts.Add("point_005", 0);
        prefInts.Add("point_006", 0);
        prefInts.Add("point_007", 0);
        prefInts.Add("point_008", 0);
        prefInts.Add("point_009", 0);
        prefInts.Add("point_010", 0);
        prefInts.Add("point_multi", 0);
        prefInts.Add("power_001", 1);
        prefInts.Add("power_002", 1);
        prefInts.Add("power_003", 1);
        prefInts.Add("power_004", 1);
        prefInts.Add("power_005", 1);
        prefInts.Add("power_006", 1);
        prefInts.Add("power_007", 1);
        prefInts.Add("power_008", 1);
        prefInts.Add("power_009", 1);
        prefInts.Add("power_010", 1);
        return prefInts;
    }

    public Hashtable prefBools() {
        Hashtable prefBools = new Hashtable();
        prefBools.Add("music", true);
        prefBools.Add("sound", true);
        prefBools.Add("noads", false);
        prefBools.Add("likedus", false);
        prefBools.Add("login", false);
        return prefBools;
    }

    public Hashtable prefFloats() {
        Hashtable prefFloats = new Hashtable();
        return prefFloats;
    }

    public Hashtable prefAchievements() {
        Hashtable achievements = new Hashtable();
        return achievements;
    }

    public Hashtable prefAchievementsCounters() {
        Hashtable achievementsCounters = new Hashtable();
        return achievementsCounters;
    }
}
