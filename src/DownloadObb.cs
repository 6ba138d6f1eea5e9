/*
 * Looks up the expansion file folder through GooglePlayDownloader at startup; when neither a main
 * nor a patch expansion file exists, a coroutine downloads the main file over WWW and writes it
 * there. Update checks every frame for the main file and loads the intro scene once it appears,
 * with the once flag stopping repeated loads. OnGUI shows the progress text in the bottom-right
 * corner.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class DownloadObb : MonoBehaviour {
    private string mainPath;
    private string patchPath;
    private string expPath;
    private string progress = string.Empty;


    void Awake() {
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath != null) {
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            // Downloads only when there is neither a main nor a patch OBB.
            if (mainPath == null && patchPath == null)
                StartCoroutine(DownloadViaWWW());

        } else {
            Debug.Log("Error with path!");
        }
    }
    private bool once = false;
    private bool yes = false;
    void Update() {
        // Checked every frame, so the intro loads whether the file was already present or has just
        // been written.
        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        if (mainPath != null) {
            if (!once) {
                once = true;
                Application.LoadLevel("Intro");

            }
        }
    }

    IEnumerator DownloadViaWWW() {
        string url = "https://downloads.example/assets/wackotest/and/13.main.obb";

        WWW down = new WWW(url);
        while (!down.isDone) {
            // Progress is rounded up, e.g. 0.421 shows as 43%.
            progress = "downloaded " + Mathf.CeilToInt(down.progress * 100) + "%...";
            yield return null;
        }

        string fullPath = expPath + "/" + "main.13.mobi.telbetor.wackattack.obb";

        // A failed download writes no file: the label tells so, and the next start downloads again.
        if (!string.IsNullOrEmpty(down.error)) { progress = "download failed: " + down.error; yield break; }
        // The download is written into the expansion folder, which Update then finds on a later
        // frame.
        File.WriteAllBytes(fullPath, down.bytes);
        progress = "downloaded, unzipping...";
    }

    void OnGUI() {
        GUI.Label(new Rect(Screen.width * 0.9f, Screen.height * 0.94f, Screen.width * 0.1f, Screen.height * 0.06f), progress);
    }
}
