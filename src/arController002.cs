using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the hair-dryer scene: the dryer returns to its start pose, the girl picks it up, powder
/// sprays, and the GUI is told the animation has finished.
/// </summary>
public class arController002 : MonoBehaviour {
	
	public GameObject ragazza;
	public Animator animRagazza;
	
	public GameObject phon;
	public Animator animatorPhon;
	public Transform meshPhon;
	public Animation animationPhon;
	
	public GameObject effettoTalcoPhon;
	
	public Animation animWacko;
	
	public AudioClip risata;
	public AudioClip audioPhon;
	public AudioClip squirt;
	
	private arGUI arGui;
	
	private Transform meshPos;

	private bool aa,ab, riposBloccato=true;
	
	private float timer;
	private bool firstStart;

	void Awake(){
		
		// salvo il GUI
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
	}
	
	void OnEnable(){
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}

		
		// reimposto animazioni
		animationPhon.enabled = false;
		animatorPhon.enabled = true; 
		
		// se il phon non è in posizione di partenza lo riporto
		if(!animatorPhon.GetCurrentAnimatorStateInfo(0).IsName("PosIniziale")) // sec animation
			animatorPhon.SetTrigger("triggerRitornaIdle"); // ritorno posizione iniziale
		
		StartCoroutine(AttendiPhonInPosizione());
		
		// disattivo effetto talco	
		effettoTalcoPhon.SetActive(false);
		
		// gestione anim wacko
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
		
		timer=0;
	}
	
	/// <summary>
	/// Waits for the dryer to reach "PosIniziale", then hands control from the Animator to the
	/// legacy Animation; clearing riposBloccato lets Update start Ripos about a second later.
	/// </summary>
	IEnumerator AttendiPhonInPosizione(){
		
		// attendo che il phon si sia riposizionato
		while(!animatorPhon.GetCurrentAnimatorStateInfo(0).IsName("PosIniziale")) // sec animation
		{
			yield return new WaitForEndOfFrame();
		}
		
		// un secondo giusto per dar enfasi al movimento
		yield return new WaitForSeconds(1);
		
		riposBloccato=false;
		
		// passo da controllo animazioni unity a anim
		animatorPhon.enabled = false;
		animationPhon.enabled = true; 
		// The girl is sent back to idle only if she is neither in nor moving into "GuardaAttorno"
		// or "SistemaCapelli".
		if(!animRagazza.GetCurrentAnimatorStateInfo(0).IsName("GuardaAttorno")) // prima animation
		{
			if(!animRagazza.GetNextAnimatorStateInfo(0).IsName("GuardaAttorno"))// prima animation
			{
				if(!animRagazza.GetNextAnimatorStateInfo(0).IsName("SistemaCapelli"))// sec animation
				{
					if(!animRagazza.GetCurrentAnimatorStateInfo(0).IsName("SistemaCapelli")) // sec animation
					{
						animRagazza.SetTrigger("triggerRitornaIdle"); 
					}	
				}
			}
		}
		
		// resetto angoli phon
		meshPhon.eulerAngles = Vector3.zero; 
	}
	
	void Update () {
		
		timer += Time.deltaTime;
		
		// timer inizio
		if(timer > 1 && riposBloccato==false)
		{
			timer = 0;
			riposBloccato = true;
			StartCoroutine(Ripos());
		}
	}
	
	/// <summary>
	/// Swaps back to the Animator, clears the return triggers, then plays the whole dryer sequence
	/// and calls FinishedAnim at the end.
	/// </summary>
	IEnumerator Ripos(){
		
		// torno a unity animazioni
		animatorPhon.enabled = true;
		animationPhon.enabled = false;
		animRagazza.SetBool("triggerRitornaIdle", false); // sec animation
		animatorPhon.SetBool("triggerRitornaIdle", false); // sec animation
		
		// ---- INIZIO ANIM RAGAZZA PHON ----
		animRagazza.SetTrigger("prendiPhon"); // prima animation
		
		// attendo comparsa phone
		while(animRagazza.GetNextAnimatorStateInfo(0).IsName("Phon")) // prima animation
		{
			yield return new WaitForEndOfFrame();
		}
		
		// ---- INIZIO ANIM PHON ---
		animatorPhon.SetTrigger("prendiPhon"); // prima animation
		
		// suono phone
		audio.PlayOneShot(audioPhon);
		
		// ---- INIZIO ALTRE ANIM ----
		animRagazza.SetTrigger("triggerWin"); // prima animation
		animatorPhon.SetTrigger("triggerWin"); // prima animation
		
		// attendo effetto talco
		yield return new WaitForSeconds(3.5f);
		
		// suono talco
		audio.PlayOneShot(squirt);
		
		// effetto -----
		effettoTalcoPhon.SetActive(true);
		
		// attendo qualche secondo di raffica
		yield return new WaitForSeconds(squirt.length);
		
		// anim wacko
		animWacko["Ride"].speed = 1; // sec animation
		animWacko.Play("Ride"); // sec animation
		
		// suono risata ^^
		audio.PlayOneShot(risata);
		
		yield return new WaitForSeconds(2);
		
		// chiudo effetto
		effettoTalcoPhon.SetActive(false);
		
		animWacko.Play("Idle"); // sec animation

		// pausa e termina sessione
		yield return new WaitForSeconds(1);
		
		// termino sessione e poi entro nel ciclo loop controllo angolo e posizione
		arGui.FinishedAnim();
	}
}
