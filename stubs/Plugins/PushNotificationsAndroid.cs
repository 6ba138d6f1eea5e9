// Stand-in for Pushwoosh's PushNotificationsAndroid: registers this install at once and keeps its token in a file under persistentDataPath.
using System.IO;
using UnityEngine;

/// <summary>
/// No push service is reached: registering gives this install a token that stays the same from
/// one start to the next until it is unregistered.
/// </summary>
public class PushNotificationsAndroid : MonoBehaviour {
	private string token = string.Empty;

	private static string TokenFile {
		get { return Path.Combine(Application.persistentDataPath, "pushwoosh_token.txt"); }
	}

	void Awake() {
		if (File.Exists(TokenFile)) {
			token = File.ReadAllText(TokenFile).Trim();
		}
		if (string.IsNullOrEmpty(token)) {
			token = System.Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(TokenFile, token);
		}
	}

	public string getPushToken() {
		return token;
	}

	public void unregisterForPushNotifications() {
		token = string.Empty;
		if (File.Exists(TokenFile)) File.Delete(TokenFile);
		Debug.Log("Pushwoosh: unregistered");
	}
}
