/*
 * Stages a short scene: a girl turns, walks to a point, takes the donut from the table and eats
 * it, then Wacko laughs and the GUI is told the session is over. One second after each enable,
 * Update starts GiraFino, which switches on turning and walking. Update moves the girl and starts
 * PrendiCiambella when she arrives, which then chains into VittoriaWacko. The flags gira and
 * cammina are shared between Update and the coroutines, and OnEnable resets them along with the
 * girl's pose and the donuts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class arController004 : MonoBehaviour {
	
	public Animator ragazzaAnimator;
	
	public Animation animWacko;
	
	public GameObject ciambellaMano, ciambellaTavolo;
	
	public SkinnedMeshRenderer wackoMesh;
	
	public Transform ragazza, target;
	
	public AudioClip risata;
	private arGUI arGui;
	
	private bool avviato;
	private bool cammina;
	private bool gira;
	
	private Vector3 stPos;
	private Vector3 stRot;
	
	/// <summary>
	/// Look targets are projected to the girl's own height, so LookAt turns her only around the
	/// vertical axis: 0 is the walk target and 1 is the donut on the table.
	/// </summary>
	private Vector3[] posLook;
	private int index;

	private float timer;
	private bool firstStart;
	
	void Awake(){

		// salvo il GUI
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		posLook = new Vector3[2];
		
		posLook[0] = new Vector3(target.position.x,ragazza.position.y,target.position.z); // per farlo spostare nella direziane giusta
		posLook[1] = new Vector3(ciambellaTavolo.transform.position.x,ragazza.position.y,ciambellaTavolo.transform.position.z);
		
		stPos = ragazza.position;
		stRot = ragazza.eulerAngles;
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
	}
	
	void OnEnable(){
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}

		avviato = cammina = gira = false;
			
		index = 0;
		timer=0;
		
		ciambellaMano.SetActive(false);
		ciambellaTavolo.SetActive(true);
		
		ragazza.position = stPos;
		ragazza.eulerAngles = stRot;
		
		wackoMesh.SetBlendShapeWeight(6,0);
				
		// reset ragazza
		ragazzaAnimator.SetTrigger("ResetPre");
		
		// A large negative speed plays Ride backwards so fast that it is back at its first frame
		// almost at once, and the queued Idle then follows.
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
	}
	
	void Update () {
	
		timer += Time.deltaTime;
		if(timer >1 && avviato == false)
		{
		
			timer = 0;
			
			avviato=true;
			// anim corpo
			StartCoroutine(GiraFino());
		}
		
		// mov avanti ragazza
		if(cammina)
		{
			ragazza.transform.position = Vector3.MoveTowards(ragazza.transform.position, posLook[0], 60 * Time.deltaTime);
				// This uses plain magnitude, so arriving means being within 1 unit of the walk
				// target; cammina goes false here so that PrendiCiambella starts only once.
				if((ragazza.transform.position-posLook[0]).magnitude < 1)
				{
					cammina = false;
					StartCoroutine(PrendiCiambella());
				}
		}
		
		if(gira)
		{
			// giro in posizione ciambella
			Quaternion start = ragazza.localRotation;

			ragazza.LookAt(posLook[index]);
			
			Quaternion end = ragazza.localRotation;
			
	 		// Each frame the girl covers only a fraction of the remaining turn, so the turn eases
	 		// in; at 60 fps that is 3/60, about 5 percent.
	 		ragazza.localRotation = Quaternion.Lerp(start, end, Time.deltaTime* 3);
		} 
	}
	
	
	IEnumerator GiraFino(){
		
		ragazzaAnimator.SetBool("ResetPre",false);
					
		// guarda destra
		ragazzaAnimator.SetBool("Girasinistra",true);
		gira = true;
		index = 0;
					
		// attendo con giro a sinistra
		yield return new WaitForSeconds(0.8f);
		
		
		// camminata ragazza
		ragazzaAnimator.SetBool("Cammina",true);
					
				cammina = true;
				// Index 1 makes Update turn her toward the donut on the table while she keeps
				// walking toward posLook[0].
				index = 1;		
	}
	
	IEnumerator PrendiCiambella(){
		
		// prendo ciambella
		ragazzaAnimator.SetTrigger("PrendiTavolo");
		yield return new WaitForSeconds(0.6f);
			
		ciambellaMano.SetActive(true);
		ciambellaTavolo.SetActive(false);
		
		// resetto anim
		ragazzaAnimator.SetBool("ResetPre",true);
		ragazzaAnimator.SetBool("Girasinistra",false);

		// start vittoria
		StartCoroutine(VittoriaWacko());
		
	}
	
	IEnumerator VittoriaWacko(){
		
		gira = false;
		
		yield return new WaitForSeconds(0.8f);
		
		// vince
		ragazzaAnimator.SetTrigger("StarnutisciMangia");
		yield return new WaitForSeconds(1);
		ragazzaAnimator.SetBool("Ferma",true);
		
		// suono risata ^^
		audio.PlayOneShot(risata);
		
		// gestione anim wacko
		animWacko["Ride"].speed = 1;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
		
		yield return new WaitForSeconds(1);
		
		// termino sessione
		arGui.FinishedAnim();
	}
}
