/*
 * Shows a loading screen while a fixed list of scene asset bundles downloads through the
 * DownloadManager singleton, then opens the "Intro" scene. Start runs as a coroutine that queues
 * every download and polls each frame until all are present, storing overall progress that OnGUI
 * draws as a percentage and a scrolling bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TestDownloadManager : MonoBehaviour {
	
	public Texture loading;
	public Texture bar;
	private float progressOfScenes;
	private bool loaded;
	private Rect bgSize;
	private float barOffset;

	// Use this for initialization
	IEnumerator Start () {
		Debug.Log("test");
		// A square whose side is the screen height, centered horizontally: on 1920x1080, x = 960 -
		// 540 = 420 and the side is 1080.
		bgSize = new Rect((Screen.width*.5f) - (Screen.height*.5f),
				0,
				Screen.height,
				Screen.height);

		DontDestroyOnLoad(this.gameObject);

		string[] sceneList = new string[]{"001","002","003","004","005","006","007","008","009","010","Wackattack","Collector"};
		foreach (var sceneBundleName in sceneList)
		{
			DownloadManager.Instance.StartDownload(sceneBundleName + ".assetBundle");
			Debug.Log("start");
		}
		
		
		bool sceneBundleSucceed = false;
		do
		{
			// Assume success on each pass; any bundle whose GetWWW is still null clears the flag,
			// so the loop polls again next frame.
			sceneBundleSucceed = true;
			foreach (var sceneBundleName in sceneList)
			{
				if (DownloadManager.Instance.GetWWW(sceneBundleName + ".assetBundle")==null)
				{
					sceneBundleSucceed = false;
				}
			}
			List<string> sceneBundles = new List<string>();
			foreach (var sceneBundleName in sceneList)
			{
				sceneBundles.Add(sceneBundleName + ".assetBundle");
			}
			// Refreshed every frame so OnGUI reads current progress.
			progressOfScenes = DownloadManager.Instance.ProgressOfBundles(sceneBundles.ToArray());
			yield return null;
		}while (!sceneBundleSucceed);
	
		Debug.Log("TEST:StartDownload() test finished.");
		
		// Each bundle's assetBundle is read before the DisposeWWW loop releases its download.
		AssetBundle sceneBundle = DownloadManager.Instance.GetWWW("001.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("002.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("003.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("004.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("005.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("006.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("007.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("008.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("009.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("010.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("Wackattack.assetBundle").assetBundle;
		sceneBundle = DownloadManager.Instance.GetWWW("Collector.assetBundle").assetBundle;
		foreach (var sceneBundleName in sceneList)
		{
			DownloadManager.Instance.DisposeWWW(sceneBundleName + ".assetBundle");
		}
		// Stops OnGUI from drawing the loading screen.
		loaded = true;
		
		Camera.main.enabled=false;
		Application.LoadLevel("Intro");

	}

	void OnGUI()
	{
		if (!loaded)
		{
			barOffset+=Time.deltaTime;
			GUI.DrawTexture(bgSize, loading);
			// Shows one decimal, rounded up: progress 0.4567 gives CeilToInt(456.7) = 457, then
			// 45.7.
			GUI.Label(new Rect(10,10,Screen.width,40),"Scaricamento: "+(Mathf.CeilToInt(progressOfScenes*1000)*.1f)+"%");
			// The growing barOffset scrolls the texture sideways, and a horizontal tiling of 32
			// times progress keeps the repeat count in step with the bar's width.
			GUI.DrawTextureWithTexCoords(new Rect(0,2,progressOfScenes*Screen.width,8),bar,new Rect(barOffset,0,32*progressOfScenes,0.5f));
		}
	}
}
