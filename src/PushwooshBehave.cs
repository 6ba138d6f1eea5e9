/*
 * Supplies a device id from the push token, or a new random GUID on each call when no token is
 * available.
 */
using UnityEngine;

public class PushwooshBehave : MonoBehaviour
{
	PushNotificationsAndroid android;
	void Awake()
	{
		android = GetComponent<PushNotificationsAndroid>();
	}
	
	public string GetToken()
	{
		string token = "";
		token = android.getPushToken();
		if(string.IsNullOrEmpty(token))
		{
			token =  System.Guid.NewGuid().ToString();
		}
		return token;
	}
	
	public void TestUnregister(){
		android.unregisterForPushNotifications();
	}
}
