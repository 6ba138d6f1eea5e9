// Stand-in for the Google Analytics plugin (GoogleAnalytics.Client): each hit is logged instead of sent.
using UnityEngine;

public class GoogleAnalytics {
	public static readonly GoogleAnalytics Client = new GoogleAnalytics();

	public void SendEventHit(string category, string action, string label, int value) {
		Debug.Log("GoogleAnalytics event: " + category + "/" + action + "/" + label + "/" + value);
	}

	public void SendSocialHit(string action, string network, string target) {
		Debug.Log("GoogleAnalytics social: " + action + "/" + network + "/" + target);
	}
}
