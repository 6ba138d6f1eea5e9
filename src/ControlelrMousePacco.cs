/*
 * Turns one-finger touch or left-mouse input into package-game commands on the GameControllerPacco
 * found on "zController". While pressed, the object follows the pointer; on release, a wide
 * horizontal swipe moves the wacko, and a near-still tap raycasts for bomb objects or the wacko.
 * Tapping the wacko switches on a timed light, and every frame the light state decides whether the
 * wacko is hidden or shown. All input is ignored while wackoFermo is set or the game is paused
 * with timeScale 0.
 */
using UnityEngine;
using System.Collections;

public class ControlelrMousePacco : MonoBehaviour {
	public Camera CameraPrincipale;
	float percentualeScreenW, percentualeScreenH, timeMaxHold = 3;
	Ray ray;
	RaycastHit hit;
	public GameControllerPacco gameControllerPacco;
	Renderer luceMouse;
	public float timeRateHold;
	float timeHold;
	public bool attivaLuce;
	float maxHold;
	Vector3 posizioneInizioTocco, posizioneFineTocco;
	public bool usaMouse;
	Animation animMouse;
	public bool wackoFermo;
	public AudioClip audioSwipe;
	public AudioClip audioTap;
	
	// Use this for initialization
	void Start () {
		gameControllerPacco = GameObject.Find("zController").GetComponent<GameControllerPacco>();
		animMouse = transform.GetComponent<Animation>();
		// Integer division runs first, so a width of 1920 gives 19 * 30 = 570 pixels as the swipe
		// threshold.
		percentualeScreenW = (Screen.width / 100) * 30;
		percentualeScreenH = (Screen.height / 100) * 30;
		// Time.time will not reach this large value in normal play, so the light expiry check
		// stays idle until a wacko tap sets real times.
		timeHold = 10000;
		maxHold = 10000;
		attivaLuce = false;
		luceMouse = renderer;
		luceMouse.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!wackoFermo && Time.timeScale != 0){
			if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)){
				if(Input.touchCount > 0)
					posizioneInizioTocco = Input.GetTouch(0).position;
				else
					posizioneInizioTocco = Input.mousePosition;
			}
			if(Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)){
				Vector3 posizioneTocco;
				if(Input.touchCount > 0)
					posizioneTocco = Input.GetTouch(0).position;
				else
					posizioneTocco = Input.mousePosition;
				ray = CameraPrincipale.ScreenPointToRay(posizioneTocco);
				// Keeps the object one unit in front of the camera along the pointer ray.
				transform.position = ray.GetPoint(1);
			}
			// The light ends timeRateHold plus 3 seconds after the tap; with timeRateHold 2 at
			// Time.time 10, that is just after 15.
			if(attivaLuce && Time.time > maxHold){
				attivaLuce = false;
				timeHold = 10000;
			}
				
			if((Input.touchCount > 0 && Input.GetTouch(0).phase ==  TouchPhase.Ended) || Input.GetMouseButtonUp(0)){
				if(Input.touchCount > 0)
					posizioneFineTocco = Input.GetTouch(0).position;
				else
					posizioneFineTocco = Input.mousePosition;
				if(!attivaLuce){
					// A swipe wider than the threshold with the start to the right of the end
					// sends direction 0, and otherwise direction 1. Horizontal movement between 10
					// pixels and the threshold does nothing.
					if(Mathf.Abs(posizioneInizioTocco.x - posizioneFineTocco.x) > percentualeScreenW){
						if(posizioneInizioTocco.x > posizioneFineTocco.x){
						gameControllerPacco.spostaWacko(0);
						AudioSwipe();
						}else{
						gameControllerPacco.spostaWacko(1);
						AudioSwipe();
						}
						gameControllerPacco.NuovoArrivoPrimario();
						gameControllerPacco.GestioneSemaforo(3);
					}else if(Mathf.Abs(posizioneInizioTocco.x - posizioneFineTocco.x) < 10){
						ray = CameraPrincipale.ScreenPointToRay(posizioneFineTocco);
						// Layer mask 1 << 14 limits this ray to layer 14, where a hit on
						// "telecomando" or "idrante" sets off the explosion.
						if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 14)){
							if(hit.transform.name == "telecomando" || hit.transform.name == "idrante"){
								gameControllerPacco.Eplosione();
								ResetVariabili ();
							}
						}
						// This second ray uses layer 13 and reuses the same ray, so one tap can
						// trigger both checks.
						if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 13)){
							if(hit.transform.name == "wacko"){
								AudioTap();
								attivaLuce = true;
								timeHold = Time.time + timeRateHold;
								maxHold = Time.time + timeRateHold + timeMaxHold;
							}
						}
					}
				}
			}
			// Runs every unpaused frame, not just on change, so the wacko is hidden and timeStop
			// is zeroed for the whole time the light is on.
			if(attivaLuce){
				luceMouse.enabled = true;
				gameControllerPacco.NascondiWacko();
				gameControllerPacco.timeStop = 0f;
			}else{
				luceMouse.enabled = false;
				gameControllerPacco.SporgiWacko();
			}
		}
	}
	/// <summary>
	/// Waits half of maxHold, turns on the Animation, waits the same again, then turns it off and
	/// clears the light.
	/// </summary>
	IEnumerator ResizeHold(){
		yield return new WaitForSeconds(maxHold * .5f);
		animMouse.enabled = true;
		yield return new WaitForSeconds(maxHold * .5f);
		animMouse.enabled = false;
		attivaLuce = false;
	}
	
	public void ResetVariabili(){
		posizioneInizioTocco = Vector3.zero;
		posizioneFineTocco = Vector3.zero;
	}
	public void ResetMouseController(){
		wackoFermo = false;
	}
	/// <summary>
	/// Plays the clip through the AudioSource on this object without interrupting any clip already
	/// playing.
	/// </summary>
	public void AudioSwipe(){
		audio.PlayOneShot(audioSwipe);
	}
	public void AudioTap(){
		audio.PlayOneShot(audioTap);
	}
}
