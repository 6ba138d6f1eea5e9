using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the foam scene: the man walks to his target, the spray can swaps, foam sprays, and the GUI
/// is told the animation has finished.
/// </summary>
public class arController007 : MonoBehaviour {
	
	public GameObject schiuma;
	public GameObject bomboletta1;
	public GameObject bomboletta2;
	
	public AudioClip risata, oooh, audioSchiuma;
	
	public Transform uomo, targetuomo;
	public Animator animuomo;
	
	public Animation animWacko;
	
	private arGUI arGui;
	
	private bool cammina,attendeArrivo, avviato;
	
	private Vector3 posStart;
	private Quaternion rotStart;
	private float timer;
	
	private bool firstStart;
	
	void Awake(){
		// salvo il GUI
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
		
		// recupero valori iniziali
		posStart = uomo.position;
		rotStart = uomo.rotation;
	}
	
	void OnEnable(){
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}

		timer=0;
		
		// reimposto valori originali
		uomo.position = posStart;
		uomo.rotation = rotStart;
		
		cammina= avviato= attendeArrivo = false;
		
		bomboletta1.SetActive(true);
		bomboletta2.SetActive(false);
		schiuma.SetActive(false);
		
		// The trigger name is "Ilde", and Update clears the bool with the same name.
		animuomo.SetTrigger("Ilde");
		
		// gestione anim wacko
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
	}
	
	void Update () {
			
		timer += Time.deltaTime;
		
		// avviato makes the walk start fire only once per enable, one second after the enable.
		if(timer > 1 && avviato==false)
		{
			timer =0;
			avviato=true;
			cammina=true;
			attendeArrivo=true;
			animuomo.SetBool("Ilde",false);
			animuomo.SetTrigger("triggerInizio");
		}
		
		if(cammina)
		{
			uomo.position = Vector3.MoveTowards(uomo.position, targetuomo.position, 60 * Time.deltaTime);
		}
		
		// attendeArrivo goes false on Finish's first step, so only one Finish runs even though the man stays
		// within range.
		if((uomo.position-targetuomo.position).sqrMagnitude < 0.5f && attendeArrivo)
		{
			cammina=true;
			animuomo.SetTrigger("triggerVittoria");
			
			StartCoroutine(Finish());
		}
	}
	
	IEnumerator Finish(){
		
		attendeArrivo=false;
		
		// The waits space out the can swap and the foam so they match the man's victory animation.
		yield return new WaitForSeconds(0.7f);
		
		bomboletta1.SetActive(false);
		bomboletta2.SetActive(true);
		
		yield return new WaitForSeconds(1.5f);
		
		schiuma.SetActive(true);
		audio.PlayOneShot(audioSchiuma);
		
		yield return new WaitForSeconds(audioSchiuma.length);
		
		audio.PlayOneShot(oooh);
		
		yield return new WaitForSeconds(oooh.length);
		
		// suono risata ^^
		audio.PlayOneShot(risata);
		
		// gestione anim wacko
		animWacko["Ride"].speed = 1;
		animWacko.Play("Ride");
	
		yield return new WaitForSeconds(1);
		
		// termino sessione
		arGui.FinishedAnim();
	}
}
