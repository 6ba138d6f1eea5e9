using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the water-balloon scene: the woman walks to a target, the balloon rises above her, bursts,
/// and the GUI is told the animation has finished; a child walks back and forth meanwhile.
/// </summary>
public class arController003 : MonoBehaviour {
	
	public GameObject gavettone, ragazza, bambino, target, effettoAcqua;
	public Transform[] targetBimbo;
	public MeshRenderer gavet;
	
	public Animator animatorCicciona;
	public Animator animatorìBamb;
	
	public Animation animWacko;
	public Transform wacko;
	public Transform pallaDiLardo;
	
	public AudioClip risata, risataBambino, lancioGavettone, gavettoneColpito, ciccionaUrlo;
	
	private arGUI arGui;
	
	private Vector3 gavP = new Vector3();
	private Vector3 gavR = new Vector3();
	private Vector3 ragP = new Vector3();

	private bool arrivata, inVolo, colpita, flagMovimento;

	private Vector3 velocity;
	private Vector3 pos = new Vector3();
	
	private int index=0;
	private float timer=0, timerStart=0;
	private bool firstStart;
	
	void Awake(){
		
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		
		// posizioni e rotazioni iniziali
		gavP = gavettone.transform.position;
		gavR = gavettone.transform.eulerAngles;
		ragP = ragazza.transform.position;
		
		// anim wacko
		animWacko["Idle"].wrapMode = WrapMode.Loop;
		animWacko["Ride"].wrapMode = WrapMode.Once;	
		animWacko["TestataGavettone"].wrapMode = WrapMode.ClampForever;	
	}
	
	private void OnEnable(){	
		
		// per la prima instanza si crea il GUI
		if(firstStart == false){firstStart=true;return;}

		
		// re imposto variabili
		arrivata= inVolo= flagMovimento= colpita= false;
		
		// disattivo anim
		effettoAcqua.SetActive(false);
		
		// reimposto gavettone
		gavet.enabled = true;
		
		// variabili
		index = 1;
		timer = timerStart = 0;
		// This is the SmoothDamp velocity for the balloon; starting it upward makes the balloon
		// rise in an arc.
		velocity = Vector3.up * 80;
		
		// reimposto valori inziali
		ragazza.transform.position = ragP;
		bambino.transform.position = targetBimbo[0].transform.position;
		gavettone.transform.position = gavP;
		gavettone.transform.eulerAngles = gavR;
		
		// gestione anim
		animatorCicciona.SetTrigger("triggerIdle");
		
		// gestione anim wacko
		animWacko["Ride"].speed = -10000;
		animWacko.Play("Ride");
		animWacko.PlayQueued("Idle");
	}
	
	void Update () {
	
		// girare verso ragazza
		Quaternion start = wacko.localRotation;
				wacko.LookAt(pallaDiLardo.position);
		Quaternion end = wacko.localRotation;
        wacko.localRotation = Quaternion.Lerp(start, end, Time.deltaTime * 3);
		
		// timer inizio
		timerStart += Time.deltaTime;
		if(timerStart > 1 && flagMovimento == false)
		{
			timerStart = 0;
			flagMovimento = true;
			
			animatorCicciona.SetBool("triggerIdle",false);
			animatorCicciona.SetTrigger("triggerCammina");
		}
		// movimento cicciona
		if(flagMovimento)
		{
			SpostaRagazza();
		}
		
		// movimento bambino
		MovimentoBam();
		
	}
	
	private void MovimentoBam(){
		
		// timer movimento bambino
		timer += Time.deltaTime;
		
		bambino.transform.LookAt(targetBimbo[index]);
		bambino.transform.position = Vector3.MoveTowards(bambino.transform.position, targetBimbo[index].transform.position, 40 * Time.deltaTime);

		// Squared distance under 1 means within 1 unit; the child then rests at least 2 seconds
		// before turning back.
		if((bambino.transform.position-targetBimbo[index].transform.position).sqrMagnitude<1){
			animatorìBamb.SetTrigger("triggerIdle1");
			
			// vedo se fermarmi
			if(timer > 2)
			{
				timer = 0;
				// colpita goes true on the hit, which mutes the child's laugh during the burst.
				if(colpita==false){audio.PlayOneShot(risataBambino);} // non intrattenere sul gavettone ^^
					
				// assegno 
				if(index==0){
					index=1;
				}
				else{
					index=0;
				}
			}
		}
		else{
			animatorìBamb.SetTrigger("triggerCammina");
		}
	}
	
	private void SpostaRagazza(){
		
		// posizione ragazza
		ragazza.transform.LookAt(target.transform.position);
		
		// spodtamento ragazza
		ragazza.transform.position = Vector3.MoveTowards(ragazza.transform.position, target.transform.position, 80 * Time.deltaTime);

		Vector3 distanzaRagazza = ragazza.transform.position-target.transform.position;
		// arrivata makes the arrival branch run only once; inVolo then drives the balloon in the frames
		// after.
		if(distanzaRagazza.sqrMagnitude < 1 && arrivata==false)
		{
			animWacko.Play("TestataGavettone"); // sec animation
			audio.PlayOneShot(lancioGavettone);
			
			
			arrivata = inVolo = true;
			
				animatorCicciona.SetTrigger("triggerIdle");
			
			// posizione target
			pos = new Vector3(ragazza.transform.position.x,ragazza.transform.position.y+20,ragazza.transform.position.z);
		}
		else if(inVolo)
		{
			// rotazione lancio gavettone
			gavettone.transform.localEulerAngles = new Vector3(0,0,90);
			
			// lancio gavettone
			gavettone.transform.position = Vector3.SmoothDamp(gavettone.transform.position, pos, ref velocity, 0.3f);
		
			// confronto distanza dalla cicciona e acquisizione colpito
			Vector3 distanzaGavettone = gavettone.transform.position-pos;
			// 300 is a squared distance, about 17 units. Scoppio clears inVolo on its first step, so it
			// starts only once.
			if((distanzaGavettone).sqrMagnitude < 300){StartCoroutine(Scoppio());}
		}
	}
	
	IEnumerator Scoppio(){
		
		colpita= true;
		
		gavet.enabled = false;
		inVolo = false;
		
		audio.PlayOneShot(gavettoneColpito);
		
		effettoAcqua.SetActive(true);
		
		// Both waits use the hit clip's length, so the scream and laugh follow at that spacing.
		yield return new WaitForSeconds(gavettoneColpito.length);
		
		animatorCicciona.SetBool("boolColpita",true);
		audio.PlayOneShot(ciccionaUrlo);
		
		yield return new WaitForSeconds(gavettoneColpito.length);
		
		audio.PlayOneShot(risata);
		
			animWacko["Ride"].speed = 1; // sec animation
			animWacko.Play("Ride"); // sec animation
		
		yield return new WaitForSeconds(2);
		
		animatorCicciona.SetBool("boolColpita",false);	
		animatorCicciona.SetTrigger("triggerIdle");
		
		// termino sessione
		arGui.FinishedAnim();
		
	}
}
