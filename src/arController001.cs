using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the glue-then-feathers scene: the projectile travels from the head to the girl twice, then
/// the GUI is told the animation has finished.
/// </summary>
public class arController001 : MonoBehaviour {
	
	public Transform moTarget;
	public Transform moTargetColla;
	public Transform moTargetPiume;
	public Transform wackofriend;
	public Transform wackofriendSecchio;
	public Transform enemyRagazza;
	public Transform testaWacko;
	
	public AudioClip glue;
	public AudioClip piume;
	public AudioClip risata;

	public GameObject piumeParticle;
	public GameObject collaParticle;
	
	public Animation animWacko;
	public Animation antipatica;
	
	private arGUI arGui;
	private Vector3 curVel;
	private int passaggi;
	
	[Range(300, 500)]
	public int velocity = 300;
	[Range(0.5f, 3)]
	public float timeLaunch = 0.8f; 
	
	private bool step;
	private bool shoot;
	
	private bool audioColla;
	private bool audioPiume;

	private bool avviato;
	private float timer;
	private bool firstStart;
	
	void Awake(){
		// salvo gui
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// anim
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
		animWacko["Testata"].wrapMode = WrapMode.ClampForever;
	}
	
	void OnEnable(){	

		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}
		
		curVel = Vector3.up * velocity;
		audioPiume = audioColla = moTargetColla.renderer.enabled = avviato = false;
		
		// inizio disabilitato
		moTargetPiume.gameObject.SetActive(false);
		moTarget.transform.position = testaWacko.position;
		moTarget.gameObject.SetActive(false);
		
		piumeParticle.SetActive(false);
		collaParticle.SetActive(false);
		
		step = true; // primo step: schizzatoio di colla
		
		// A huge negative speed sends "Ride" back to its start almost at once, so "Idle" queues
		// from the first frame of the laugh pose.
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
		
		StopCoroutine("AnimaFriend");
		passaggi=0;
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		timer += Time.deltaTime;
		
		// animazione amico viscido e lancio
		if(timer > 1 && avviato==false)
		{
			timer = 0;
			avviato = true;
			StartCoroutine(AnimaFriend());
		}
		
		// ---- MOV TARGET VERSO RAGAZZA -----
		if(shoot)
		{
			// inizio muoversi target
			
			if(step==true)
			{ 
				// scie colla
				if(!audioColla){audioColla=true;audio.PlayOneShot(glue);}
				moTargetColla.renderer.enabled = true;
			}
			else // step 2
			{
				// scie piume
				if(!audioPiume){audioPiume=true;audio.PlayOneShot(piume);}
				moTargetPiume.gameObject.SetActive(true);
			}
			
			// anche a stadio uno si destreggia
			moTarget.position = Vector3.SmoothDamp(moTarget.position, enemyRagazza.position, ref curVel, timeLaunch);
		
			// la ragazza ride!
			if((enemyRagazza.position-moTarget.position).sqrMagnitude < 100)
			{
				// suono risata ^^
				audio.PlayOneShot(risata);
      			
				// anim wacko
				animWacko["Ride"].speed = 1;
				animWacko.Play("Ride");
				
				// attivo risata per 4 sec max (se serve)
				StartCoroutine(StopRisata());
				
				// anim ragazza
				antipatica.CrossFade("shakingArm");
				antipatica.CrossFadeQueued("happy_idle");
				
				if(step)
				{
					collaParticle.SetActive(true); // effetto della colla
					// Only the glue hit re-arms the launch velocity; step then goes false so the
					// next throw carries feathers.
					curVel = Vector3.up * velocity; // re imposta variabile forza lancio
				}
				else
				{
				    piumeParticle.SetActive(true); // effetto delle piume
				}
				
				shoot = step = moTargetColla.renderer.enabled = false;
				moTarget.gameObject.SetActive(false);
				moTargetPiume.gameObject.SetActive(false);				
			}
		}
	}
	
	IEnumerator StopRisata(){
		
		// algartmeno x secondi
		yield return new WaitForSeconds(risata.length);
		animWacko.Play("Idle");
		StartCoroutine(AnimaFriend()); // richiamo all'infinito per ripetere la sequenza
	}
	
	IEnumerator AnimaFriend(){
	
		// passaggi counts passes: passes 1 and 2 throw glue and feathers, the third calls FinishedAnim
		// instead of throwing.
		if(passaggi==0){yield return new WaitForSeconds(0.5f);}
		passaggi++;

		if(passaggi>2)
		{
			// fissa
			arGui.FinishedAnim();
		}
		else
		{
				
			yield return new WaitForSeconds(0.1f);
			
			// anim piedi
			wackofriend.animation.Play("Take 001");
			
			// anim secchio
			wackofriendSecchio.animation.Play("Take 001");
							
			yield return new WaitForSeconds(0.3f);
			
			animWacko.Play("Testata");
			
			yield return new WaitForSeconds(0.1f);
			
			// ---- TIMER INVIO LANCIO ----
			// attivo movimento target
			shoot = true;
			// The position is set before activation so the projectile never shows for a frame at
			// its last spot.
			moTarget.position = testaWacko.position; // lo faccio partire dalla testa!
			
			moTarget.gameObject.SetActive(true);
		}
	}
}
