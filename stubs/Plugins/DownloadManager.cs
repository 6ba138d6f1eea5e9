// Stand-in for the asset-bundle DownloadManager script (and AssetBundle): downloads each bundle through the engine's WWW.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bundles are named relative to downloadRootUrl. Each download starts once; GetWWW hands it out
/// only when it has finished without error.
/// </summary>
public class DownloadManager {
	public static readonly DownloadManager Instance = new DownloadManager();

	/// <summary>Where the bundle names are looked up: the folder the game's expansion file is served from.</summary>
	public string downloadRootUrl = "https://downloads.example/assets/wackotest/and/";

	private readonly Dictionary<string, BundleWWW> downloads = new Dictionary<string, BundleWWW>();

	public void StartDownload(string url) {
		if (downloads.ContainsKey(url)) return;
		downloads[url] = new BundleWWW(AbsoluteUrl(url));
	}

	public BundleWWW GetWWW(string url) {
		BundleWWW www;
		if (!downloads.TryGetValue(url, out www) || !www.isDone) return null;
		if (!string.IsNullOrEmpty(www.error)) {
			if (!www.errorLogged) Debug.LogError("DownloadManager: " + url + ": " + www.error);
			www.errorLogged = true;
			return null;
		}
		return www;
	}

	/// <summary>The mean progress of those bundles, 0 for one not started and 1 for one done.</summary>
	public float ProgressOfBundles(string[] urls) {
		if (urls.Length == 0) return 1f;
		float sum = 0f;
		foreach (string url in urls) {
			BundleWWW www;
			if (downloads.TryGetValue(url, out www)) sum += www.isDone ? 1f : www.progress;
		}
		return sum / urls.Length;
	}

	public void DisposeWWW(string url) {
		BundleWWW www;
		if (!downloads.TryGetValue(url, out www)) return;
		downloads.Remove(url);
		www.Dispose();
	}

	private string AbsoluteUrl(string url) {
		if (url.Contains("://")) return url;
		return downloadRootUrl.TrimEnd('/') + "/" + url;
	}
}

/// <summary>A bundle download, whose assetBundle is made from the bytes once it is done.</summary>
public class BundleWWW : WWW {
	internal bool errorLogged;
	private readonly string bundleUrl;
	private AssetBundle bundle;

	public BundleWWW(string url) : base(url) {
		bundleUrl = url;
	}

	public new AssetBundle assetBundle {
		get {
			if (bundle == null && isDone && string.IsNullOrEmpty(error)) bundle = new AssetBundle(bundleUrl, bytes);
			return bundle;
		}
	}
}

/// <summary>A downloaded bundle: its URL and bytes. The Player's scene table loads the scenes a bundle would hold.</summary>
public class AssetBundle {
	public readonly string name;
	public readonly byte[] bytes;

	public AssetBundle(string name, byte[] bytes) {
		this.name = name;
		this.bytes = bytes;
	}
}
