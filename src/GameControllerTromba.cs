/*
 * Runs one level of the fridge puzzle: it sets up the level, times it, watches the ball, and plays
 * the win and lose sequences. Start reads the music and sound settings and caches components.
 * RestartGame and NextLevel lead to ResetLevel, then CambiaLivello (turns on the level object,
 * prepares its hint shapes, sets the deadline), then SetLivello (puts the man, the character, the
 * doors, the lever and the camera back). While gioca is true, Update counts down the time and
 * treats a ball that has come to rest as a failed try. FineLivello either pulls the lever to drop
 * the ball or starts the win sequence. Timed coroutines share the flags gioca, sferaAttiva,
 * fineLivelloGO and spaventati.
 */
using UnityEngine;
using System.Collections;

public class GameControllerTromba : MonoBehaviour 
{
	public Camera CameraPrincipale;

	public GameObject frigo;
	public GameObject sfera;
	public GameObject sostegnoSfera;
	private GameObject sferaOrig;
	private GameObject sostegnoSferaOrig;
	/// <summary>
	/// True while the ball is a live physics body. AttivaSfera sets it, and the stop check and the
	/// end sequences clear it. GestElemento also clears it when an element hits an OverCollisioni
	/// trigger.
	/// </summary>
	public bool sferaAttiva;
	
	/// <summary>
	/// Base time limit. CambiaLivello takes a tenth of it off for each level number.
	/// </summary>
	public float  timeMaxLivello ;
	/// <summary>
	/// An absolute Time.time deadline, not a duration, so it only means something next to
	/// Time.time.
	/// </summary>
	private float timeLivello;
	/// <summary>
	/// Time.time when the ball was released. Update waits 3 seconds past it before it counts a slow
	/// ball as stopped.
	/// </summary>
	private float timeFermo;
	/// <summary>
	/// Indexed by livelloSelezionato-1, so level 1 is element 0. Levels run from livelloPartenza up
	/// to 6.
	/// </summary>
	public  GameObject[] goLivelli;
	private int livelloSelezionato;
	/// <summary>
	/// "FrigoLivello" followed by the level number. It is used with GameObject.Find here and in
	/// GestElemento to reach the level's PosizioniFrigo.
	/// </summary>
	public string livelloAttivo;
	public int livelloPartenza;

	public PosizioniFrigo posizioniFrigo ;

	//palloncini tutorial
	public GameObject tutorialObj1;
	public GameObject tutorialObj2;

	private int errore;

	
	//suggerimenti
	public GameObject btnSos;
    private ParticleSystem sosEffect;
	
	//animazioni e oggetti del frigo
	public GameObject leva;

	public GameObject antaDx;
	public GameObject antaSx;
	public Vector3[] rotazioniAntaDx;
	public Vector3[] rotazioniAntaSx;
	
	private GameObject[] suggerimentiLivello;

	public GameObject effettoUova;

	/// <summary>
	/// Chooses which tutorial slider animates on level 1: the left slide before it is set, the
	/// downward slide after.
	/// </summary>
	private bool tutorialNutellaOK ;
	
	/// <summary>
	/// Number of helps per level. nStelle counts down from it, and the difference is the number of
	/// helps used.
	/// </summary>
	public  int nStelleLivello ;
	private int nStelle;

	public TextMesh aiutiRimasti;
	
	public TextMesh puntiTotale;

	public int maxPuntiLivello;
	public int puntiMossa;
	public int puntiAiuto;//valore inizial del singolo aiuto (se e + grande ci vuole + tamp)
	/// <summary>
	/// Running score for the level in progress. puntiLivelloOld holds the committed total that
	/// carries from level to level.
	/// </summary>
	private int puntiLivelloTemp;
	private int totalePunti;
	private guiController gC;

	private Quaternion rotazioneLevaIniziale;

	/// <summary>
	/// Gates all of Update. It is false before the first ResetLevel and during end sequences.
	/// </summary>
	private bool gioca;

	private MouseControllerTromba touchScript;

	//personaggio
	public GameObject uomo;
	private Animator animUomo;

	public GameObject posizioneArrivo;
	public GameObject posizioneSpavento;

	private Vector3 posizionePartenzaPosiz;
	private Quaternion posizionePartenzaRotaz;

	//trombe
	public GameObject trombaDx;
	public GameObject trombaSx;
	public GameObject trombaAttiva;
	private Animator wackoAnimator;
	
	//wacko 
	public GameObject wacko;
	public GameObject bidoncino;
	public GameObject particleCalcio;	// effetto particellare del calcio
	public GameObject partenzaBidoncino;
	public GameObject arrivoBidoncino;
	public GameObject posizioneWackoVittoria; //avanti e rotazione per vittoria
	public GameObject posizioneWackoStart;//posizione di partenza
	public GameObject posizioneCameraInizio;
	public GameObject PosizioneCameraFine;

	/// <summary>
	/// GoHaiVinto polls this every frame and goes on only once it is true. SetLivello clears it.
	/// </summary>
	public bool spaventati;
	
	public int puntiLivelloBase;
	public int incrementoPuntiErrore;
	private int puntiLivelloOld;


	/// <summary>
	/// Time used by the tutorial slides. It grows by deltaTime times a rate and feeds
	/// Mathf.MoveTowards.
	/// </summary>
	private float timePos1;
	
	private float timePos2;
	
	//audio specifici
	public AudioClip audioVinto;
	public AudioClip audioPerso;
	public AudioClip audioArrabiato;
	public AudioClip audioRisata;
	public AudioClip audioAperturaFrigo;
	public AudioClip audioChiusuraFrigo;
	public AudioClip audioLeva;
	public AudioClip AudioRilascioOggetto;
	public AudioClip audioSos;
	public AudioClip audioBarattoli;
	public AudioClip audioUova;
	public AudioClip audioSplat;
	public AudioClip audioRisataUomo;
	public AudioClip audioTromba;
	private AudioSource audioLivello;
	
	//volume della musica del livello
	private float volumeMusicaStart;
	//prendo la musica del livello
	public GameObject musicaLivello;
	
	void Awake() 
	{
		// Caps rendering at 30 fps for the whole application.
		Application.targetFrameRate = 30;
	}
	
	void Start ()
	{        
		// Taken before the settings check, so ResetMusicaLivello later restores either the scene
		// volume or 0 when music is off.
		volumeMusicaStart = musicaLivello.audio.volume;
		SystemaScript systemaScript = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		  musicEffect = systemaScript.ppScript.GetBool ("music", false);
		
      		soundEffect = systemaScript.ppScript.GetBool ("sound", false);
		
		// With music off, the track still plays at volume 0, and the stored start volume is zeroed
		// too, so later restores keep it silent.
		if (!musicEffect) {
						musicaLivello.audio.volume = 0.0f;
						volumeMusicaStart = 0.0f;
				}
		if (!soundEffect) {
						audio.volume = 0.0f;
				}
		  musicaLivello.audio.Play();

		 particleCalcio.particleSystem.Stop();
		   
        animUomo= uomo.GetComponent<Animator>();

		sosEffect= btnSos.GetComponent<ParticleSystem>();
		
		gioca = false;
		gC= GameObject.Find("GUI").GetComponent<guiController>();
		// Input stays off until ResetLevel enables it, so nothing can be dragged before a level is
		// built.
		touchScript = (MouseControllerTromba)GameObject.Find("yMouseController").GetComponent("MouseControllerTromba");
		touchScript.enabled=false;

		//recupero vars
		rotazioneLevaIniziale = leva.transform.rotation;
		
		sferaOrig=sfera;
		sostegnoSferaOrig=sostegnoSfera;

		wackoAnimator = (Animator)wacko.GetComponent ("Animator");

		posizionePartenzaPosiz= uomo.transform.position;
		posizionePartenzaRotaz= uomo.transform.rotation;
		// altri init
		Time.timeScale = 1;

		timeLivello = 0;

		puntiLivelloOld = 0;
		puntiLivelloTemp = 0;
        tutorialObj1.SetActive(false);
        tutorialObj2.SetActive(false);
       
        livelloSelezionato=livelloPartenza;
        

	}
	
	/// <summary>
	/// Puts the man back on the pose stored in Start, then waits for the end of the frame.
	/// </summary>
	IEnumerator ResetUomo(){
		
		uomo.transform.position= posizionePartenzaPosiz;
		uomo.transform.rotation= posizionePartenzaRotaz;
		yield return new WaitForEndOfFrame();
		
		}
	
	/// <summary>
	/// Clears the carried score and the GUI counters, then rebuilds the starting level.
	/// </summary>
	public void RestartGame()
    {
		puntiLivelloOld = 0;
		gC.SetPunti(puntiLivelloOld+"");
		gC.SetErrori(0);
		livelloSelezionato = livelloPartenza;
		ResetLevel();
	}
	
    /// <summary>
    /// Moves the level number on before ResetLevel, so CambiaLivello builds the next level.
    /// </summary>
    public void NextLevel()
    {
		gC.SetErrori(0);
        VerificaLivello();
        ResetLevel();
    }
	
	public void ResetLevel()
    {
		// The level's score starts from the committed total, so a lost level adds nothing to it.
		puntiLivelloTemp = puntiLivelloOld;
        
		gioca=true;
		touchScript.enabled=true;
		
		// On level 1 this shows the first tutorial balloon and resets the tutorial to its first
		// step. On other levels it does nothing, and the lines below hide both balloons.
		TutoriaSliderLeftOFF(false);
      		CambiaLivello();
        
		
		if (livelloSelezionato != 1) {
		    
		tutorialObj2.SetActive(false);
		    
		tutorialObj1.SetActive(false);
			
		}
    }
	
	/// <summary>
	/// Resets per-level state: errors, flags, helps, the man, the character, the doors, the
	/// trumpets, the lever, the bin and the camera. It looks up posizioniFrigo by livelloAttivo, so
	/// it must run after CambiaLivello has set that name and turned the level object on.
	/// </summary>
	public void SetLivello()
	{
		ResetMusicaLivello ();
		
		errore=0;
		
		sferaAttiva=false;
		spaventati=false;
		fineLivelloGO=false;

		
		nStelle= nStelleLivello;
		
		animUomo.SetTrigger("Idle");
		
		StartCoroutine(ResetUomo());
		
		//posizioni del frigo
		
			posizioniFrigo = (PosizioniFrigo)GameObject.Find(livelloAttivo).GetComponent(typeof(PosizioniFrigo));
	
		wacko.transform.position=posizioneWackoStart.transform.position;
		wacko.transform.rotation=posizioneWackoStart.transform.rotation;
		StartCoroutine(ResetWacko());
			
			//init del frigo
			antaDx.transform.rotation=Quaternion.Euler(0,0,0);
			antaSx.transform.rotation=Quaternion.Euler(0,0,0);
			
				antaSx.animation.Stop();
		
				antaDx.animation.Stop();
		
			trombaDx.SetActive(false);
			
			trombaSx.SetActive(false);
			
			trombaDx.animation.Stop();
		
			trombaSx.animation.Stop();
		
		leva.transform.rotation= rotazioneLevaIniziale;
		
		bidoncino.transform.position=partenzaBidoncino.transform.position;
		
		particleCalcio.particleSystem.Stop();
		
		
		
		
		//camera
		CameraPrincipale.transform.position= posizioneCameraInizio.transform.position;
		CameraPrincipale.transform.rotation= posizioneCameraInizio.transform.rotation;
		Time.timeScale = 1;
	}
	
	
	void Update ()
	{
		if(gioca){
			
			GestioneTempo();
			
			// The tutorial balloons move only on level 1 or lower. tutorialNutellaOK picks which
			// one slides.
			if(livelloSelezionato <=1){
				
                if(tutorialObj1.activeInHierarchy){

				    tutorialObj1.SetActive(true);

                }
				if(!tutorialNutellaOK){
					TutoriaSliderLeft();
				}
				
				if(tutorialNutellaOK){
					TutoriaSliderDown();
				}
			}

			// A try fails when the ball speed is at or below about 0.097 (the square root of
			// 0.0095) and at least 3 s have passed since release. The ball is then frozen, and
			// GameOver lets the player retry the same level.
			if(sferaAttiva && posizioniFrigo.ElementiFermi()){
				if(sfera.rigidbody.velocity.sqrMagnitude <= 0.0095f && Time.time > timeFermo+3){
					sfera.rigidbody.isKinematic=true;
					sfera.rigidbody.useGravity=false;
					sfera.GetComponent<SphereCollider>().enabled=false;
                        sferaAttiva =false;
                        errore++;

                        StartCoroutine(GameOver());
					
				}
			}
		}
			
	}
	
	/// <summary>
	/// Stops every running coroutine first, so any pending ball, retry or win sequence is
	/// cancelled. fineLivelloGO keeps the walking sequence from starting a second time.
	/// </summary>
	public void CallGameOverCammina(){
		StopAllCoroutines();
		
		sferaAttiva=false;
		
		if(!fineLivelloGO){
			fineLivelloGO=true;
		StartCoroutine(GameOverCammina());
			
		}
	}
	
	/// <summary>
	/// Until the deadline, this shows the remaining whole seconds. After it, the losing walk starts
	/// once, guarded by fineLivelloGO.
	/// </summary>
	private void GestioneTempo (){
		
		if(Time.time > timeLivello ){
			
		    if(!fineLivelloGO){
		        fineLivelloGO = true;
			    StartCoroutine(GameOverCammina());
			
		    }
			
		}else{
			
			gC.SetTimer (Mathf.Round(timeLivello-Time.time));
			
		}
		
	}
	
	/// <summary>
	/// Each help lowers nStelle only while it is above 0. The GUI shows helps used: with 3 per
	/// level, the first call shows 1.
	/// </summary>
	public void GestioneSuggerimenti (){
		if(nStelle >0){
				nStelle-- ;
			posizioniFrigo.AttivaAiuto();
			gC.SetErrori(nStelleLivello-nStelle);
			
		}
		
	}
	
	/// <summary>
	/// Turns the ball into a solid body under gravity and starts the 3-second grace period for the
	/// stop check.
	/// </summary>
	public void AttivaSfera(){
		
		sfera.collider.isTrigger=false;
		sfera.collider.enabled=true;
		sfera.rigidbody.isKinematic=false;
		sfera.rigidbody.useGravity=true;
		sferaAttiva=true;
		timeFermo = Time.time;
		
		
		
		}
	
	
	public void CambiaLivello(){
		// Cancels pending sequences, including a GameOver that would later turn gioca and input
		// back on.
		StopAllCoroutines();
		livelloAttivo="FrigoLivello"+livelloSelezionato;
		goLivelli[livelloSelezionato-1].SetActive(true);
		
		suggerimentiLivello=GameObject.FindGameObjectsWithTag("Elemento");
		
		// Every Elemento-tagged object in the scene is found, but only those directly under the
		// active level object get their hint shapes.
		for(int i=0;i<suggerimentiLivello.Length;i++){

			//dev'essere uguale a livelloAttivo
			if(suggerimentiLivello[i].transform.parent.name ==livelloAttivo){

				suggerimentiLivello[i].GetComponent<GestElemento>().SetSuggerimenti();
			}
		}
		// Example: timeMaxLivello 60 on level 2 gives 60-6*2 = 48 s. The next line turns that into
		// a deadline, 1 s early, so the timer starts near 47.
		timeLivello = timeMaxLivello-((timeMaxLivello/10)*livelloSelezionato);
		timeLivello = timeLivello+Time.time-1;
		SetLivello();
		posizioniFrigo.RiposizionaElementi();
		
		gC.SetLevel(livelloSelezionato);
	}
	
	/// <summary>
	/// Only plays the drop sound. No points are changed here.
	/// </summary>
	public void PuntiMossa(){
		audio.PlayOneShot(AudioRilascioOggetto);
		}
	
	//=============ANIMAZIONI E EFFETTI UOMO==================
	
	
	public void FineLivello(){
			tutorialObj2.SetActive(false);
            tutorialObj1.SetActive(false);
		
		// VerificaVittoria decides the outcome. If the level is not solved yet, the lever is
		// pulled and the ball dropped. Otherwise the win sequence runs.
		if(!posizioniFrigo.VerificaVittoria()){
			StartCoroutine(ResetUomo());
			StartCoroutine(AttivaLeva());
			
		}else{
			HaiVinto();
		}
		
	}
	
	
	/// <summary>
	/// Plays the lever sound and animation, then after 1 s plays the sound again and releases the
	/// ball.
	/// </summary>
	IEnumerator AttivaLeva(){
	
		audio.PlayOneShot(audioLeva);
		
		leva.animation.Play();
		
		
		yield return new WaitForSeconds(1);
		audio.PlayOneShot(audioLeva);
		AttivaSfera();
		
		}
	
	/// <summary>
	/// The sign of direzione sets the play direction of both door clips: positive plays forward
	/// with the closing sound, negative backward with the opening sound. After 1 s the speed is set
	/// to 0, which freezes the doors where they are.
	/// </summary>
	IEnumerator ApriAnte( float direzione){
		tutorialObj1.SetActive(false);
			
			if(direzione>0){
				audio.PlayOneShot(audioChiusuraFrigo);
			}else{
				audio.PlayOneShot(audioAperturaFrigo);
			}
			
			antaDx.animation["AntaDx"].speed = direzione *1;
		 	
			antaDx.animation.Play();
				
				antaSx.animation["AntaSx"].speed = direzione *1;
				
				antaSx.animation.Play();
			
			yield return new WaitForSeconds(1);
		
		
			antaDx.animation["AntaDx"].speed = 0;
			
				antaSx.animation["AntaSx"].speed = 0;
		
		
		}
	
	public void ChiudiFrigo(){
		StartCoroutine(ApriAnte(1));
		}
	
	//IMPORTANTE, bottone sos
	public void bottonSos(){
		// Plays the button feedback at once, then spends one help at the end of the frame through
		// RipristinaBottonSos.
		btnSos.animation.Play();
        sosEffect.Play();
		audio.PlayOneShot(audioSos,1f);
		StartCoroutine(RipristinaBottonSos());
		}
	
	
	
	
	IEnumerator RipristinaBottonSos(){
		
		yield return new WaitForEndOfFrame();
		
		GestioneSuggerimenti();
		
		
		}
	/// <summary>
	/// Set when a losing walk begins, so the timer and CallGameOverCammina start it only once.
	/// SetLivello clears it.
	/// </summary>
	private bool fineLivelloGO;
	/// <summary>
	/// Shared start of both failure sequences. Input goes off at once. After 1 s gioca goes false,
	/// which stops the timer and the stop check, and the fridge closes. Callers wait for it with
	/// yield return StartCoroutine.
	/// </summary>
	IEnumerator GameOverGen(){
		touchScript.enabled=false;
		yield return new WaitForSeconds(1);
		gioca=false;
		
		sferaAttiva=false;
		
		ChiudiFrigo();
	}
	
	/// <summary>
	/// Losing sequence: the man walks to the fridge, opens it, laughs and dances, the losing audio
	/// plays, and the lever resets. Then the level object is hidden and the GUI shows the loss.
	/// </summary>
	IEnumerator GameOverCammina(){
		yield return StartCoroutine (GameOverGen()); 
		animUomo.SetBool("Idle",false);
		StartCoroutine(ResetUomo());
		yield return new WaitForSeconds(2);
		animUomo.SetBool("Cammina",true);
		
		Vector3 distanzaU;
		// Each frame covers deltaTime of the remaining gap to posizioneArrivo, but the loop ends
		// on the distance to frigo. So posizioneArrivo must lie within 2.8 units of the fridge for
		// the loop to end.
		do{
		 uomo.transform.position = Vector3.Lerp (uomo.transform.position, posizioneArrivo.transform.position,1* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			distanzaU = uomo.transform.position-frigo.transform.position;
			
		}while(distanzaU.magnitude > 2.8f);
		
		animUomo.SetBool("Cammina",false);
        
		animUomo.SetTrigger("ApriPorta");
		StartCoroutine(RuotaUomo());
		
		yield return new WaitForSeconds(0.6f);
		
		animUomo.SetTrigger("FineGuarda");
			
		StartCoroutine(ApriAnte(-1));
		
		yield return new WaitForSeconds(1.5f);
		
		audio.PlayOneShot(audioRisataUomo);
		
		animUomo.SetTrigger("BallaUomo");
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(AudioLivelloPerso());
		
		yield return new WaitForSeconds(1.5f);

		leva.animation.Stop();
		yield return new WaitForSeconds(1.5f);

		// Sets the lever's X angle to 50 and keeps its Y and Z.
		leva.transform.rotation= Quaternion.Euler(50,leva.transform.rotation.eulerAngles.y,leva.transform.rotation.eulerAngles.z);
		
		sfera.collider.isTrigger=true;

		goLivelli[livelloSelezionato-1].SetActive(false);
		
		gC.HaiPerso();
		sferaAttiva=false;
	}
	
	
	/// <summary>
	/// Retry after a stopped ball: elements go back to place, the lever resets and the doors
	/// reopen. Then play and input come back in the same level, with the deadline unchanged.
	/// </summary>
	IEnumerator GameOver(){
	yield return StartCoroutine (GameOverGen()); 
		
		yield return new WaitForSeconds(1);
		
		posizioniFrigo.RiposizionaElementi();
		
		leva.animation.Stop();
		leva.transform.rotation= Quaternion.Euler(50,leva.transform.rotation.eulerAngles.y,leva.transform.rotation.eulerAngles.z);
		sfera.collider.isTrigger=true;
		yield return new WaitForSeconds(1);

		
		StartCoroutine(ApriAnte(-1));
		
		yield return new WaitForSeconds(1.7f);
		
		gioca=true;
		touchScript.enabled=true;
		
		
		
		sferaAttiva=false;
	}
	
	
	/// <summary>
	/// Each frame moves and turns the camera by 2*deltaTime of the gap. Within 0.1 units it snaps
	/// exactly onto PosizioneCameraFine.
	/// </summary>
	IEnumerator RuotaCamera(){
	
		Vector3 distanzaU;
		do{
			CameraPrincipale.transform.position  = Vector3.Lerp (CameraPrincipale.transform.position, PosizioneCameraFine.transform.position,2* Time.deltaTime);
			CameraPrincipale.transform.rotation  = Quaternion.Lerp (CameraPrincipale.transform.rotation, PosizioneCameraFine.transform.rotation,2* Time.deltaTime);
			yield return new WaitForEndOfFrame();
			distanzaU = CameraPrincipale.transform.position-PosizioneCameraFine.transform.position;
			
		}while(distanzaU.magnitude > 0.1f);
		
		CameraPrincipale.transform.position  = PosizioneCameraFine.transform.position;
		CameraPrincipale.transform.rotation  = PosizioneCameraFine.transform.rotation;
	}
	
	
	/// <summary>
	/// After 2.1 s, starts the kick particles and eases the bin toward arrivoBidoncino. It stops
	/// within 1 unit, with no final snap.
	/// </summary>
	IEnumerator CalcioBidoncino(){
		yield return new WaitForSeconds(2.1f);
		
		particleCalcio.particleSystem.Play();
		
		Vector3 distanzaU;
		do{
		 bidoncino.transform.position = Vector3.Lerp (bidoncino.transform.position, arrivoBidoncino.transform.position,1* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			distanzaU = bidoncino.transform.position-arrivoBidoncino.transform.position;
			
		}while(distanzaU.magnitude > 1f);
		
		
		}
	
	
	

	/// <summary>
	/// Deactivates the current ball and makes the given object the active one for all later physics
	/// calls.
	/// </summary>
	public void CambiaSfera (GameObject newSfera){
		
		sfera.SetActive(false);
		sfera=newSfera;
		sfera.SetActive(true);
		
		
	}
	
	public void HaiVinto(){
		StartCoroutine(GoHaiVinto());
		}
	
	//spostamento wacko 
	IEnumerator SpostaWackoVittoria(){
		
		Vector3 distanzaU;
		do{
		 wacko.transform.position = Vector3.Lerp (wacko.transform.position, posizioneWackoVittoria.transform.position,10* Time.deltaTime);

			wacko.transform.rotation=Quaternion.Lerp (wacko.transform.rotation, posizioneWackoVittoria.transform.rotation,15* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			distanzaU = wacko.transform.position-posizioneWackoVittoria.transform.position;
			
		}while(distanzaU.magnitude > 0.1f);
		
	}
	
	
	/// <summary>
	/// Winning sequence. The score is committed first. Then the lever plays, the doors close, play
	/// stops and the camera moves. The man walks over, the character laughs and moves forward, and
	/// the doors open. The ball drops again, and once spaventati is true the man reacts. After the
	/// win audio the GUI shows the win.
	/// </summary>
	IEnumerator GoHaiVinto(){
		

		PuntiFineLivello();
		
		leva.animation.Play();
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(ApriAnte(1));
		
		
		
		gioca=false;
		
		yield return new WaitForSeconds(1);
		

		StartCoroutine(RuotaCamera());
		animUomo.SetBool("Cammina",true);
		
		Vector3 distanzaU;
		do{
		 uomo.transform.position = Vector3.Lerp (uomo.transform.position, posizioneArrivo.transform.position,1* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			distanzaU = uomo.transform.position-frigo.transform.position;
			
		}while(distanzaU.magnitude > 2.8f);
		
		animUomo.SetBool("Cammina",false);
		
		animUomo.SetTrigger("ApriPorta");
		AudioRisata();
		wackoAnimator.SetTrigger("Ride");
		
		StartCoroutine(SpostaWackoVittoria());
		
		yield return new WaitForSeconds(0.5f);
 
		StartCoroutine(ApriAnte(-1));
		StartCoroutine(RuotaUomo());
		
		yield return new WaitForSeconds(0.6f);
		
		AttivaSfera();
		
		do{
			yield return new WaitForEndOfFrame();
		}while(!spaventati);
		
			animUomo.SetTrigger("FineGuarda");
		
		yield return new WaitForSeconds(0.1f);
		//inizializzo trigger
		animUomo.SetTrigger("Spaventato");
		
			yield return new WaitForSeconds(3);
		
		StartCoroutine(AudioLivelloVinto());
		
		yield return new WaitForSeconds(1.2f);
		
			gC.HaiVinto();
			StopAllCoroutines();
		
		goLivelli[livelloSelezionato-1].SetActive(false);

	}
	
	
	
	
	
	
	/// <summary>
	/// Turns the man in two phases: toward posizioneArrivo until his Euler Y reaches 220, then
	/// toward posizioneSpavento until it falls to 180 or below. Euler Y lies between 0 and 360.
	/// </summary>
	IEnumerator RuotaUomo(){
		
		Vector3 angoliUomo;
		Quaternion rotazione;
		do{
		 uomo.transform.rotation = Quaternion.Lerp (uomo.transform.rotation, posizioneArrivo.transform.rotation,1* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			rotazione=uomo.transform.rotation;
			angoliUomo = rotazione.eulerAngles;
			
			
			
		}while( angoliUomo.y <220);
		
		Quaternion rotazioneSpavento;
		Vector3 angoliSpavento;
		do{
		 uomo.transform.rotation = Quaternion.Lerp (uomo.transform.rotation, posizioneSpavento.transform.rotation,4* Time.deltaTime);
			
			yield return new WaitForEndOfFrame();
			rotazioneSpavento=uomo.transform.rotation;
			angoliSpavento = rotazioneSpavento.eulerAngles;
			
			
		}while( angoliSpavento.y >180);
		
	
		
		}
	
	
	
	/// <summary>
	/// Moves to the next level, stopping at 6, so NextLevel on level 6 replays level 6.
	/// </summary>
	private void VerificaLivello(){
		
		if(livelloSelezionato < 6){
			livelloSelezionato++;
		}else{
			livelloSelezionato=6;
		}
	}
	
	
	private void PuntiFineLivello(){ 
		// Example: carried 100, base 50, increment 10 on level 3, puntiAiuto 20 with 2 helps used:
		// 100+50+30-40 = 140. That total becomes puntiLivelloOld. There is no lower limit.
		puntiLivelloTemp=puntiLivelloTemp+puntiLivelloBase+(incrementoPuntiErrore*livelloSelezionato);
		//sottraggo il vlore degli aiuti
		puntiLivelloTemp=puntiLivelloTemp-(puntiAiuto*(nStelleLivello-nStelle));
		
		puntiLivelloOld=puntiLivelloTemp;
		
		gC.SetPunti(puntiLivelloTemp+"");
		
		
	}
	
	/// <summary>
	/// Fires the character's Idle trigger, then clears an Idle bool, 0.1 s apart.
	/// </summary>
	IEnumerator ResetWacko(){
		yield return new WaitForSeconds(0.1f);
		wackoAnimator.SetTrigger("Idle");
		yield return new WaitForSeconds(0.1f);
		wackoAnimator.SetBool("Idle",false);
	}
	
	/// <summary>
	/// Halves the music for the length of the win clip, then restores the volume read on entry.
	/// </summary>
	IEnumerator AudioLivelloVinto(){
		float volumeAlto=musicaLivello.audio.volume;

		float volumeBasso=musicaLivello.audio.volume/2;
		
		musicaLivello.audio.volume=volumeBasso;

		
		
		 audio.PlayOneShot(audioVinto);
		yield return new WaitForSeconds(audioVinto.length);

		
		musicaLivello.audio.volume=volumeAlto;
		
		yield return new WaitForSeconds(0.1f);
		
		
		
		}
	/// <summary>
	/// Starts the angry and losing clips together, and holds the halved music only for the length
	/// of the losing clip.
	/// </summary>
	IEnumerator AudioLivelloPerso(){
		
        float volumeAlto = musicaLivello.audio.volume;


        float volumeBasso = musicaLivello.audio.volume / 2;

        musicaLivello.audio.volume = volumeBasso;


        audio.PlayOneShot(audioArrabiato);

        audio.PlayOneShot(audioPerso);
        yield return new WaitForSeconds(audioPerso.length);

        musicaLivello.audio.volume = volumeAlto;
		
		yield return new WaitForSeconds(0.1f);
		
		
		
		}
	
	

	/// <summary>
	/// Read from settings in Start. When false, music or effects are muted by setting volume to 0.
	/// </summary>
	private bool musicEffect;
	private bool soundEffect;
	
	void ResetMusicaLivello(){
		musicaLivello.audio.volume= volumeMusicaStart;
	}
	
	public void AudioRisata(){
		
		audio.PlayOneShot(audioRisata);
		}
	
	public void AudioArrabiato(){
		
		audio.PlayOneShot(audioArrabiato);
		}
	
	public void AudioSplat(){
		
		audio.PlayOneShot(audioSplat);
		}
	
	public void audioRottura(){
		
		audio.PlayOneShot(audioBarattoli);
		}
	
	
	//tutorial sliders
	
	public void TutoriaSliderLeftOFF (bool nutellaOK){
		// Acts only on level 1 or lower. false shows the left-slide balloon, true switches to the
		// downward one.
		if(livelloSelezionato <=1){
		tutorialNutellaOK=nutellaOK;
		tutorialObj1.SetActive(!nutellaOK);
		tutorialObj2.SetActive(nutellaOK);
		}
		
	}


	/// <summary>
	/// Slides the balloon's local X from -6.5 toward -5 at 1 unit per second, so it arrives after
	/// 1.5 s. The restart check compares the world X with -5.
	/// </summary>
	private void TutoriaSliderLeft(){

        if (Mathf.Approximately(tutorialObj1.transform.position.x, -5.0f))
        {

            timePos1 = 0;
        }


        timePos1 += Time.deltaTime * 1.0f;

        
        tutorialObj1.transform.localPosition = new Vector3(Mathf.MoveTowards(-6.5f, -5.0f, timePos1) ,  3, -3);
	}
	/// <summary>
	/// Slides the balloon's local Y from 5.8 toward 4.5 at 1.5 units per second, about 0.87 s for
	/// the 1.3-unit drop. The restart check compares the world Y with 4.5.
	/// </summary>
	private void TutoriaSliderDown(){

        if (Mathf.Approximately(tutorialObj2.transform.position.y, 4.5f))
        {

            timePos2 = 0;
        }


        timePos2 += Time.deltaTime * 1.5f;

        tutorialObj2.transform.localPosition = new Vector3(-4.35f, Mathf.MoveTowards(5.8f, 4.5f, timePos2), -2.5f);
	}
	}
