// Stand-in for Google Play's APK expansion (OBB) downloader plugin: the expansion folder is a folder under persistentDataPath.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader {
	public static string GetExpansionFilePath() {
		string path = Path.Combine(Application.persistentDataPath, "obb");
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>The main expansion file (main.VERSION.PACKAGE.obb) in that folder, or null while there is none.</summary>
	public static string GetMainOBBPath(string expansionFilePath) {
		return FindObb(expansionFilePath, "main.*.obb");
	}

	/// <summary>The patch expansion file (patch.VERSION.PACKAGE.obb) in that folder, or null while there is none.</summary>
	public static string GetPatchOBBPath(string expansionFilePath) {
		return FindObb(expansionFilePath, "patch.*.obb");
	}

	private static string FindObb(string folder, string pattern) {
		if (folder == null || !Directory.Exists(folder)) return null;
		string[] files = Directory.GetFiles(folder, pattern);
		return files.Length > 0 ? files[0] : null;
	}
}
