using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the device camera on this object's quad, scaled to fill the screen in either orientation.
/// </summary>
public class cameraLive : MonoBehaviour {
	public float quality = 0.5f;
	
	private string deviceName;
	private WebCamTexture wct;
	private int qWidth;
	private int qHeight;
	private float timer;
	private bool setSpec;

	// Use this for initialization
	void Start () {
		// Girala per portrait e landscape
		float aspect =  Screen.width / (float) Screen.height;
		if (Screen.orientation == ScreenOrientation.Portrait || 
        Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
			transform.localEulerAngles = new Vector3(0, 0, 90);
			// The quad is rotated 90 degrees in portrait, so the aspect ratio is applied to Y
			// rather than X.
			transform.localScale = new Vector3(1f, aspect, 1);
		} else {
			transform.localEulerAngles = Vector3.zero;
			transform.localScale = new Vector3(aspect, 1, 1);
		}
		
		// Imposta l'eventMask della camera su 0 (non eventmask) evitando
		// Che lo swipe della carta muova la pagina anche
		transform.parent.camera.eventMask = 0;
		
		// Imposta la telecamera
		WebCamDevice[] devices = WebCamTexture.devices;
		// Uses the first camera listed; without a camera there is no video to show.
		if(devices.Length == 0) return;
		deviceName = devices[0].name;
		
		// Imposta la risoluzione, il framerate e le variabili per la texture)
		qWidth = Mathf.CeilToInt(Screen.width * quality);
		qHeight = Mathf.CeilToInt(Screen.height * quality);
		wct = new WebCamTexture(deviceName, qWidth, qHeight, 30);
		
		// In caso di camera posteriore gira il video
		if(!WebCamTexture.devices[0].isFrontFacing) {
			// Negating both axes rotates the image 180 degrees for a camera that is not
			// front-facing.
			transform.localScale = new Vector3(-transform.localScale.x, -transform.localScale.y, 1f);
		}
		
		// Inserisci nella texture principale la texture video
		renderer.material.mainTexture = wct;

		// Inizializza la camera!
		StartCoroutine(StartCameraBack());
	}
	
	IEnumerator StartCameraBack() {
		// Playback is started after half a second instead of at once in Start.
		yield return new WaitForSeconds(0.5f);
		wct.Play ();
	}
	
	void OnDestroy() {
		if(wct != null) wct.Stop();
		wct = null;
	}
}
