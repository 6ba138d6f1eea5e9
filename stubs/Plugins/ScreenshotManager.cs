// Stand-in for the mobile ScreenshotManager plugin: saves the frame as a PNG in a gallery folder under persistentDataPath.
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager {
	/// <summary>Waits for the frame to end, reads the screen and writes it to persistentDataPath/albumName/fileName_TIME.png.</summary>
	public static IEnumerator Save(string fileName, string albumName, bool isScreenshot) {
		yield return new WaitForEndOfFrame();
		Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		shot.Apply();
		byte[] png = shot.EncodeToPNG();
		string folder = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, fileName + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".png");
		File.WriteAllBytes(path, png);
		Debug.Log("Screenshot saved: " + path);
	}
}
