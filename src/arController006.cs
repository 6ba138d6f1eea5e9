/*
 * Runs the hydrant splash: Mov1Ar006 raises splash when its walker reaches its last target, and
 * Update turns that into one Splash coroutine. Splash plays the hydrant, the water effect and the
 * sounds, and makes the walker react through Hit. Finish then rewinds Wacko and tells the GUI the
 * session is over.
 */
using UnityEngine;
using System.Collections;

public class arController006 : MonoBehaviour {
	
	public GameObject splashGO;
	
	public Animation animIdrante;
	
	public Animation animWacko;
	
	public AudioClip risata, innaffiatore, splashSound;
	
	/// <summary>
	/// Set from Mov1Ar006; Update clears it before starting Splash, so each raise starts exactly
	/// one Splash.
	/// </summary>
	[HideInInspector]public bool splash;
	
	public Mov1Ar006 script01;
	[HideInInspector]public bool cc;
	
	private arGUI arGui;
	
	private bool firstStart;
	
	void Awake(){
		// salvo il GUI
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
		animWacko["Testata"].wrapMode = WrapMode.ClampForever;	

	}
	
	void OnEnable(){
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}
		
		animIdrante.enabled = cc = splash = false;
		splashGO.SetActive(false);
		
		// gestione anim wacko
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
	}
	
	void Update () {
	
		if(splash){
			splash = false;
			StartCoroutine(Splash());
		}
	}
	
	
	IEnumerator Splash(){
		
		animWacko.Play("Testata");
		
		animIdrante.enabled = true;
		
		audio.PlayOneShot(innaffiatore);
		
		splashGO.SetActive(true);
			
		script01.Hit();
		
		yield return new WaitForSeconds(innaffiatore.length);
		
		audio.PlayOneShot(splashSound);
		
		yield return new WaitForSeconds(splashSound.length);
		
		audio.PlayOneShot(splashSound);
		
		yield return new WaitForSeconds(splashSound.length);
		
		audio.PlayOneShot(innaffiatore);
		
		yield return new WaitForSeconds(1);
		
		splash = false;
		
		// gestione anim wacko
		animWacko["Ride"].speed = 1;
		animWacko.Play("Ride");
		
		// suono risata ^^
		audio.PlayOneShot(risata);
		
		StartCoroutine(Finish());
		
	}
	
	IEnumerator Finish(){

		yield return new WaitForSeconds(2);
		
		// A large negative speed rewinds Ride to its first frame almost at once, and Idle is
		// queued to play after it.
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
		
		// termino sessione
		arGui.FinishedAnim();
	}
}
