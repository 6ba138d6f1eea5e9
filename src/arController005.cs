/*
 * Plays a jack-in-the-box gag: each enable puts the monster back in its box and squashes the
 * spring. One second later, Update plays the monster's entry animation in reverse and lets ScattaM
 * grow the spring every frame. When the spring is close to its saved scale, Finish plays the
 * bounce, the old woman's angry reaction and Wacko's laugh, then tells the GUI the session is
 * done. The flags avviato, mollaInScatto and finaleAvviato keep each step to one run per enable.
 */
using UnityEngine;
using System.Collections;

public class arController005 : MonoBehaviour {
	
	public AudioClip risata, boing, vecchiaUrlante;
	
	public Animator animVecchia;
	
	public Animation animWacko;
	
	public GameObject molla, coperchioScatola, mostro;
	
	private arGUI arGui;
	
	private Transform pos;
	private Vector3 scalaFinale;
	private Quaternion rotCoperchioOrig;
	private Quaternion rotcoper = Quaternion.Euler(108, 180, 0);
	private float dimensioneMollaOrigine = 2;
	
	private bool avviato, mollaInScatto, finaleAvviato;
	
	private float timer;
	private bool firstStart;
	
	void Awake(){
		
		// salvo il GUI
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// salvo scala finale
		scalaFinale = molla.transform.localScale;
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
	}
	
	void OnEnable(){
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}

		
		timer=0;
		avviato = mollaInScatto = finaleAvviato = false;
		
		// gestione anim wacko
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
		
		// reimposto animazioni
		mostro.animation.Stop();
		// Speed 100 runs EntraScatola forward almost instantly, so the monster is inside the box
		// from the first frame.
		mostro.animation["EntraScatola"].speed = 100;
		// The lid's rotation is saved before it is set to rotcoper, so ScattaM can put it back
		// when the spring fires.
		rotCoperchioOrig = coperchioScatola.transform.rotation;
		mostro.animation.Play("EntraScatola");
		
		molla.transform.localScale = new Vector3(molla.transform.localScale.x, -0.34f, molla.transform.localScale.z);
		coperchioScatola.transform.rotation = rotcoper;
	}
	
	void Update () {
	
		timer += Time.deltaTime;
		
		// inizio spostamento
		if(timer > 1 && avviato==false)
		{
			timer = 0;
			avviato = mollaInScatto = true;
			// uscita nemico
			mostro.animation["EntraScatola"].speed = -1;
			mostro.animation.Play("EntraScatola");
			mostro.animation.PlayQueued("IdleMostro");
		}
		
		if(mollaInScatto)
		{
		    ScattaM();
		}
	}
	
	private void ScattaM(){
		
		coperchioScatola.transform.rotation = rotCoperchioOrig;
		// Each frame closes a share of the remaining gap, 10/60 or about a sixth at 60 fps, so the
		// scale only nears scalaFinale. The check below accepts a squared gap under 0.1, which is
		// roughly 0.32 on a single axis.
		molla.transform.localScale = Vector3.Lerp(molla.transform.localScale, scalaFinale, 10*Time.deltaTime);
		Vector3 distanzaScala = molla.transform.localScale- scalaFinale;
		
		// finaleAvviato keeps Finish from starting more than once per enable.
		if(distanzaScala.sqrMagnitude < 0.1f && finaleAvviato==false)
		{
			finaleAvviato = true;
			mollaInScatto = false;
			
			// effetto scatto
			StartCoroutine(Finish());
		}
	}
	
	IEnumerator Finish(){
		
		molla.animation.Play("Molleggia");
		audio.PlayOneShot(boing);
		
		yield return new WaitForSeconds(boing.length);
		
		// suono vecchia urlante
		audio.PlayOneShot(vecchiaUrlante);
		
		// anim vecchia
		animVecchia.SetTrigger("Arrabiato");

		yield return new WaitForSeconds(vecchiaUrlante.length+1);
		
		// suono risata ^^
		audio.PlayOneShot(risata);
		
		// gestione anim wacko
		animWacko["Ride"].speed = 1;
		animWacko.Play("Ride");

		yield return new WaitForSeconds(1);
		
		// anim vecchia
		animVecchia.SetTrigger("MandaFuori");

		yield return new WaitForSeconds(1);
		
		animWacko.Play("Idle");
		
		// termino sessione
		arGui.FinishedAnim();
	}
}
