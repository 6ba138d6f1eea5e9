/*
 * Runs one level of a Unity game. Creatures leave burrows on up to three sides and the player
 * swipes to fire pooled projectiles. Traps sit on a grid of cells and a noise meter rises and
 * decays while a wardrobe opens one step at a time. Start builds the pools and the grid once, but
 * play begins only when ResetLevel (through NextLevel or RestartGame) applies the level parameters
 * and WaitWac sets iniziaPartita. Update then drives spawning, the countdown, noise, input and the
 * win or lose sequences. RuotaArmadio, IncrementaRumore, TopoColpito and TrappolaScattata are
 * public and are not called within this class.
 */
using UnityEngine;
using System.Collections;

public class ControllerGame9 : MonoBehaviour {
	#region TUTTE LE VARIABILI
		public int livello;
		public int riga;
		public int colonna;
		public int trappole;
		public int swipMin;
		public int nLatiUsati;
		public int nTopiOndata;
		public float velocitaTopo;
		public int minAngArm;
		public int maxAngArm;
		/// <summary>
		/// SetParametriLivelli overwrites this on every reset, as it does trappole, nLatiUsati,
		/// velocitaTopo, incrementoRumore and nTopiOndata.
		/// </summary>
		public int contoAllaRovescia;				//						[durata del livello]
		public int rateo;
		public float forzaBullet;
		public float tempoLimiteTrappola;
		public float r;
		public float incrementoRumore;
		public bool usoMouse;
		/// <summary>
		/// Must hold at least nine objects: Start folds them into a 3x3 table where the row is the
		/// side and the column is the burrow.
		/// </summary>
		public GameObject[] tane;					//						[le tane dalle quali escono i topi]
		public GameObject lunghezzaMatrice;
		public GameObject posizione;				//						[posizione degli spazi]
		public GameObject trappola;
		public GameObject boccaFucile;
		public GameObject bullet;
		public GameObject corpoFucile;
		public GameObject topo;
		public GameObject targetMostroCaduta;
		public GameObject posBersaglioCamminata;
		public GameObject trappolaScherzo;
		public GameObject bam;
		public GameObject wackos;
		public AudioSource musica;
		/// <summary>
		/// Parking spot far from the play area for traps not placed this level.
		/// </summary>
		[HideInInspector] public Vector3 poolTrappole;
		public AudioClip wackosRisata;
		public AudioClip wackosArrab;
		public AudioClip livelloSuperato;
		public AudioClip livelloPerso;
		public AudioClip suonoSveglia;
		public AudioClip suonoCannone;
		public AudioClip suonoArmadio;
		public AudioClip suonoTrappola;
		public AudioClip suonoTopo;
		public AudioClip rumoreMostro;
		public AudioClip uomoGrida;
		public AudioClip bersaglioColpito;
		public GameObject tutorialObj;
	
		private GameObject[,] matrice; 				
		private GameObject[,] latiTane;
		private GameObject[] arrayBullet;
		private GameObject[] arrayTopi;
		private GameObject[] arrayTrappole;
		private GameObject pooling;
		private GameObject posizioni;
		private GameObject contenitoreTrappole;
		private GameObject topi;
		private GameObject pivotMostro;
		private GameObject bersaglio;
		private GameObject sveglia;
		private GameObject zzz;
		private GameObject antaSx;
		private GameObject antaDx;
		private GameObject figlioAntaSx;
		private GameObject figlioAntaDx;
		private ParticleSystem bamEffect;
		private Animator animatorBersaglio;
		private Animator animatorWackos;
		/// <summary>
		/// True means the grid cell is still free for a trap. ResetLevel refills it before
		/// PosizionaTrappole consumes it.
		/// </summary>
		private bool[,] pos;
		/// <summary>
		/// Which of the three sides may spawn creatures this level. GeneraOndata only accepts sides
		/// set here.
		/// </summary>
		private bool[] boolLati;
		private Vector3 posMouseIniziale;
		private Vector3 posMouseFinale;
		private Vector3 scaleInizialeBarra;
		private Vector3 posInizialeBarra;
		private Vector3 posPivotMostroIniziale;
		private Vector3 angPivotMostroIniziale;
		private Vector3 posInizialeBersaglio;
		private Vector3 angInizialeBersaglio;
		private Vector3 cameraStartPos;
		private Vector3 cameraEndPos;
		private Vector3 cameraEndPos2;
		private Quaternion cameraStartRot;
		private Quaternion cameraEndRot;
		private float spostamentoSuRiga;
		private float spostamentosuColonna;
		private float posizioneInizialeRiga;
		private float posizioneInizialeColonna;
		private float rumore;
		private float ampiezzaAngAntaArmadio;
		private float stepAngArmadio;
		private float tempo;
		/// <summary>
		/// Number of RuotaArmadio steps that ends the level in a loss, compared against
		/// contAperturaArmadio.
		/// </summary>
		private float aperturaArmadio;
		private float rapportoBarra;
		/// <summary>
		/// Time after which noise starts decaying. ResetLevel sets it to 999, so decay begins only
		/// after IncrementaRumore schedules it.
		/// </summary>
		private float nextAcc;
		/// <summary>
		/// Counts down every frame. While it is still non-negative, a new noise event gets the
		/// level penalty added.
		/// </summary>
		private float tempoLimiteTrappolaUsato;
		private float cadenzaTopo;
		private float proxTopo;
		private float angoloRotazioneBersaglio;
		private float velRotazioneBersaglio;
		private float nextRussata;
		/// <summary>
		/// Ring index into arrayBullet. It wraps at 30, so the oldest projectile is reused.
		/// </summary>
		private int 	contatoreBullet;
		private int 	contAperturaArmadio;
		private int 	contatoreTopi;
		private int		trappoleNonScattate;
		private int		topiColpiti;
		private int		punteggio;
		private int		punteggioPrecedente;
		private int		spari;
		private bool	flagSpara;
		private bool	iniziaPartita;
		private bool	generaOndata;
		private bool	flagMostro;
		private bool	flagAlzaBersaglio;
		private bool 	flagBersaglioCammina;
		private bool	flagTelecamera;
		private bool	flagTelecameraIndietro;
		private bool 	ruotaWackos;
		private bool	punteggioVaria;
		private bool	musicEffect;
		private bool	soundEffect;
		private bool	primoSparo;
		private float timePos;
		 
		private guiController guiScript;
		#endregion
	#region CONSTRUCTOR GAME
		// Use this for initialization
		void Start(){
			#region INIZIALIZZAZIONI VARIABILI
			guiScript 						= GameObject.Find("GUI").GetComponent<guiController>();
			bersaglio		 				= GameObject.Find("uomo");
			pivotMostro						= GameObject.Find("mostro");
			pooling							= GameObject.Find("Pooling");
			posizioni 						= GameObject.Find("Posizioni");
			contenitoreTrappole				= GameObject.Find("ContenitoreTrappole");
			topi							= GameObject.Find("Topi");
			sveglia							= GameObject.Find("sveglia");
			zzz								= GameObject.Find("zZz");
			antaDx							= GameObject.Find("ANTADX");
			antaSx							= GameObject.Find("ANTASX");
			figlioAntaDx					= antaDx.transform.FindChild("anta_dx").gameObject;
			figlioAntaSx					= antaSx.transform.FindChild("anta_sx").gameObject;
			bamEffect						= bam.GetComponent<ParticleSystem>();
			bamEffect.Stop();
			
			//persone
			animatorBersaglio				= bersaglio.GetComponent<Animator>();
			
			// Pooled objects start at distant points with colliders off, so parked instances
			// cannot touch anything in play.
			poolTrappole 					= new Vector3 (300,0,300);
			
			//array di tane
			latiTane 						= new GameObject[3,3]{{tane[0],tane[1],tane[2]},{tane[3],tane[4],tane[5]},{tane[6],tane[7],tane[8]}};
			//array che controlla il controllo per spawnare in determinate file di tane
			boolLati 						= new bool[3];
			//creo una matrice
			matrice 						= new GameObject[riga,colonna];
			//array dei proiettili
			arrayBullet						= new GameObject[30];
			//array dei nemici
			arrayTopi 						= new GameObject[100];
			//array di trappole
			arrayTrappole 					= new GameObject[20];
			
			pos 							= new bool[riga, colonna];
			#endregion
			#region PROIETTIL - TOPI - TRAPPOLE
			//creo i proiettili
			for (int i=0; i<arrayBullet.Length; i++) {
				
				arrayBullet[i]			 	= Instantiate(bullet,new Vector3(100,0,100), Quaternion.identity) as GameObject;
				arrayBullet[i].transform.parent	= pooling.transform;
				arrayBullet[i].collider.enabled = false;
				// Sample poses the projectile at the current state of its animation before it is
				// ever played.
				arrayBullet[i].animation.Sample();
			}
			//creo i nemici
			for (int i=0; i<arrayTopi.Length; i++) {
				
				arrayTopi[i]			 			= Instantiate(topo, new Vector3(200,0,200), Quaternion.identity) as GameObject;
				arrayTopi[i].transform.parent		= topi.transform;
				arrayTopi[i].collider.enabled 		= false;
			}
			//creo le trappole
			for (int i=0; i<arrayTrappole.Length; i++) {
				
				arrayTrappole[i]			 				= Instantiate(trappola, poolTrappole, Quaternion.identity) as GameObject;
				arrayTrappole[i].transform.parent			= contenitoreTrappole.transform;
				arrayTrappole[i].animation["animationTrappola"].speed = 10f;
				arrayTrappole[i].collider.enabled 			= false;
			}
			#endregion
			#region MATRICE
				//instanzio la matrici
				CalcolaMatrice();
			#endregion
			#region BOOL IMPOSTAZIONI
			//bool di successione ondata di topi
			generaOndata 										= false;
			iniziaPartita 										= false;
			flagMostro 											= false;
			#endregion
			#region TIMER LIVELLO
			//livello di partenza
			livello 				 							= 1;
			// Nothing here starts play. iniziaPartita stays false until ResetLevel starts WaitWac.
			proxTopo 							 				= 0;
			#endregion
			#region PUNTEGGI
			punteggio 											= 0;
			punteggioPrecedente 								= 0;
			spari 												= 0;
			#endregion
			#region COORDINATE E ANGOLI
			posPivotMostroIniziale 								= pivotMostro.transform.position;
			angPivotMostroIniziale 								= pivotMostro.transform.eulerAngles;
			posInizialeBersaglio 								= bersaglio.transform.position;
			angInizialeBersaglio 								= bersaglio.transform.eulerAngles;
			#endregion
			#region TELECAMERA
			cameraStartPos 										= Camera.main.transform.position;
			cameraStartRot 										= Camera.main.transform.rotation;
			cameraEndPos 										= GameObject.Find("CameraEndPos").transform.position;
			cameraEndRot 										= GameObject.Find("CameraEndPos").transform.rotation;
			#endregion
			#region SUONI
			figlioAntaDx.animation["shockAnta"].speed 			= 3f;
			figlioAntaSx.animation["shockAnta"].speed 			= 3f;
			sveglia.animation["animationSveglia"].speed 		= 5f;
			sveglia.animation.Sample();
			#endregion
			#region PLAY SONGS
			animatorWackos										= wackos.GetComponent<Animator>();
			//recupero e setto i suoni e sottofondi
			GameObject zSystem									= GameObject.Find("zSystem");
			SystemaScript sysSrc;
			sysSrc												= zSystem.GetComponent<SystemaScript>();
			
			//muting song
			musicEffect											= sysSrc.ppScript.GetBool("music",false);
			soundEffect											= sysSrc.ppScript.GetBool("sound",false);
			if(musicEffect==false)
				musica.audio.volume								= 0;
			if(soundEffect==false){
				wackos.audio.volume								= 0;
				gameObject.audio.volume							= 0;
				bersaglio.audio.volume							= 0;
			}
			#endregion
			//faccio partire la musica di sottofondo
			PlaySottoFondi();
			SuoniWackos(wackosRisata);
			
			tutorialObj.SetActive(false);
		}
		#endregion
	#region FUN-GAME
	void Update(){
		// Every mechanic in this block stops as soon as YouWin or YouLose clears iniziaPartita.
		// That is why each end condition fires only once.
		if(iniziaPartita) {
			MeccanicaTopi();
			GestioneTempo();
			GestisciRumore();
			MeccanicaMostro();
			UomoRussa();
			// Input is ignored while the game is paused with timeScale at zero.
			if(Time.timeScale!=0){
				if(usoMouse){
					InputMouse();
				}
				else
					InputTouch();
			}
			if(livello==1&&primoSparo){
				TutorialGUI();
			}
				
		}
		
		if(ruotaWackos){
			RuotaWackos();
		}
		if(flagMostro){
			CadeMostro();
		}
		if(flagAlzaBersaglio){
			RuotaBersaglio();
		}
		if(flagBersaglioCammina){
			MuoviBersaglio(posBersaglioCamminata.transform.position);
		}
		if(flagTelecamera){
			// Lerp with a factor scaled by deltaTime approaches the target exponentially and never
			// lands exactly, so arrival is tested with a distance threshold below.
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraEndPos, 0.7f*Time.deltaTime);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraEndRot, 0.5f*Time.deltaTime);
			// A squared distance under 2 means within about 1.41 units. The camera then switches
			// to returning, the alarm stops, the prank trap appears and WaitBam plays its hit.
			if((cameraEndPos - Camera.main.transform.position).sqrMagnitude<2)
			{
				flagTelecamera 				= false;
				flagTelecameraIndietro 		= true;
				StopSuonoZController();
				sveglia.animation.Stop();
				trappolaScherzo.SetActive(true);
				StartCoroutine(WaitBam());
			}
		}
		if(flagTelecameraIndietro){
			// Keeps running until ResetLevel clears the flag, because nothing else turns it off.
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraStartPos, 2*Time.deltaTime);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraStartRot, 2*Time.deltaTime);
		}
	}
	//gestione russate
	void UomoRussa(){
		if(Time.time >= nextRussata)
		{
			bersaglio.audio.Play();
			// Snores repeat every 7 seconds. ResetLevel schedules the first one 4 seconds after
			// the reset.
			nextRussata  = Time.time + 7;
		}
	}
	//play suoni degli sfondi
	void PlaySottoFondi(){
		musica.audio.volume			= 0.4f;
		// Re-applies the mute so that the fixed 0.4 volume does not override a disabled music
		// setting.
		if(musicEffect==false){
			musica.audio.volume		= 0;
		}
		if(musica.isPlaying==false){
				musica.Play();
			}
	}
	//abbasso la musica
	void StopSottoFondi(){
		musica.volume 		= musica.volume/2;
	}
	//stop suoni del controller
	void StopSuonoZController(){
		gameObject.audio.loop 			= false;
		gameObject.audio.Stop();
	}
	//wait method
	IEnumerator WaitBam(){
		// Delays the trap snap after the camera arrives, then waits 0.3 s more before the laugh.
		yield return new WaitForSeconds(0.7f);
		trappolaScherzo.animation["animationTrappola"].speed = 10f;
		trappolaScherzo.animation.Play();
		bamEffect.Play();
		PlaySuoniZController(uomoGrida);
		PlaySuoniZController(bersaglioColpito);
		yield return new WaitForSeconds(0.3f);
		SuoniWackos(wackosRisata);
	}
	//gestione del countdown
	void GestioneTempo()
	{
		//incremento del tempo
		tempo +=Time.deltaTime;
		guiScript.SetTimer( contoAllaRovescia - tempo );
		// Shares the frame clock with the countdown. See IncrementaRumore for how this window is
		// used.
		tempoLimiteTrappolaUsato-=Time.deltaTime;
		//se il tempo supera il conto alla rovescia, hai vinto
		if(tempo>=contoAllaRovescia)
		{
			YouWin();
		}
	}
	//meccanica dei topi con la loro gestione
	void MeccanicaTopi(){
		if(Time.time >= proxTopo && generaOndata == true)
		{
			// The next spawn is scheduled before spawning, so spawns stay cadenzaTopo seconds
			// apart.
			proxTopo = Time.time + cadenzaTopo;
			GeneraOndata();	
			// Wraps the pool index at 100. nTopiOndata from SetParametriLivelli is at most 42, so
			// the stop check below is reached first.
			if(contatoreTopi == arrayTopi.Length){
				contatoreTopi = 0;
				}		
			if(contatoreTopi == nTopiOndata){
				generaOndata = false;
			}
		}
	}
	//gestione del mostro.
	//se l'armadio è del tutto aperto, la partita finisce.
	void MeccanicaMostro(){
		// The loss fires once the steps counted by RuotaArmadio reach aperturaArmadio. Example: at
		// level 1 that is 5 steps.
		if(contAperturaArmadio >= aperturaArmadio){
			flagMostro = true;
			PlaySuoniZController(rumoreMostro);
			YouLose();
		}
	}
	void GestisciRumore(){
		// Decay only runs while there is noise to remove and the next decay time has passed.
		if(rumore > 0 && Time.time > nextAcc)
		{
			DecrementaRumore();
		}
	}

	void RuotaBersaglio(){
		bersaglio.transform.eulerAngles = new Vector3 (
				bersaglio.transform.eulerAngles.x,
				Mathf.MoveTowards(bersaglio.transform.eulerAngles.y,angoloRotazioneBersaglio, velRotazioneBersaglio*Time.deltaTime),
				bersaglio.transform.eulerAngles.z
			);
	}
	
	void MuoviBersaglio(Vector3 position)
	{
		bersaglio.transform.position = Vector3.MoveTowards(bersaglio.transform.position, position, 3.5f*Time.deltaTime);
	}
	void CadeMostro()
	{
		float angoloX						= Mathf.LerpAngle(pivotMostro.transform.eulerAngles.x,
																   100,2* Time.deltaTime);
		pivotMostro.transform.eulerAngles 	= new Vector3 (angoloX,
																pivotMostro.transform.eulerAngles.y,
																pivotMostro.transform.eulerAngles.z);
		
		pivotMostro.transform.localPosition				= Vector3.Lerp(pivotMostro.transform.position, 
			                                                            targetMostroCaduta.transform.position, 2 *Time.deltaTime);
	}
	//gestione degli input touch e mouse insieme
	void InputWackos(){
		if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)||Input.GetMouseButtonDown(0))
		{
			posMouseIniziale = Coordinate();
		}
		
		if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)||Input.GetMouseButtonUp(0))
		{
			posMouseFinale = Coordinate();
			float distanze = Vector3.Distance(posMouseIniziale,posMouseFinale)*100f;
			if(distanze >= swipMin)
			{
				MuoviFucile();
				Spara();
				IncrementaSpariVerGest();
			}
		}
	}
	void IncrementaSpariVerGest(){
		// The tutorial overlay is hidden after the third valid shot, when spari goes above 2.
		spari++;
		if(primoSparo&&spari>2){
			primoSparo = false;
			tutorialObj.SetActive(false);
		}
	}
	//gestione degli input touch
	void InputTouch(){
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				posMouseIniziale = Coordinate();
			}
		}
		
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				posMouseFinale = Coordinate();
				// Coordinate returns screen fractions, so the scaled distance is in percent of the
				// screen. Example: releasing at (0.5, 0.35) after pressing at (0.5, 0.2) gives 15,
				// which fires if swipMin is 15 or less.
				float distanze = Vector3.Distance(posMouseIniziale,posMouseFinale)*100f;
				if(distanze >= swipMin)
				{
					MuoviFucile();
					Spara();
					IncrementaSpariVerGest();
				}
			}
		}
	}
	
	//gestione input mouse
	void InputMouse()
	{
		if( Input.GetMouseButtonDown(0)	)
		{
			posMouseIniziale = Coordinate();
		}

		if( Input.GetMouseButtonUp (0))
		{
			posMouseFinale = Coordinate();
			float distanze = Vector3.Distance(posMouseIniziale,posMouseFinale)*100f;
			if(distanze >= swipMin)
			{
				MuoviFucile();
				Spara();
				IncrementaSpariVerGest();
			}
		}
	}
	//spinta del topo
	void MoveRat(GameObject topo)
	{
		// The impulse goes along the creature's local forward, so the yaw set in GeneraOndata
		// decides the direction it runs.
		topo.rigidbody.AddRelativeForce(Vector3.forward*velocitaTopo,ForceMode.Impulse);
	}
	void YouWin(){
		bersaglio.audio.Stop();
		animatorBersaglio.SetTrigger("triggerSiAlza");
		animatorBersaglio.SetTrigger("triggerVittoria");
		animatorWackos.SetTrigger("Ride");
		ruotaWackos = true;
		flagTelecamera = true;
		sveglia.animation.Play();
		gameObject.audio.loop = true;
		gameObject.audio.clip = suonoSveglia;
		gameObject.audio.Play();
		StartCoroutine(WaitNSecond(5f, true));
		iniziaPartita			= false;
		// Stored before the bonus is added. A ResetLevel without NextLevel restores the score to
		// this pre-bonus value.
		punteggioPrecedente =  punteggio;
		int 		bonusPunti;
		//scegli il bonus di punteggio
		switch (livello){
			case 1:
				bonusPunti 	= 1000;
				break;
			case 2:
				bonusPunti 	= 1400;
				break;
			case 3:
				bonusPunti 	= 1800;
				break;
			case 4:
				bonusPunti 	= 2200;
				break;
			case 5:
				bonusPunti 	= 2600;
				break;
			case 6:
				bonusPunti 	= 3000;
				break;
			default:
				bonusPunti 	= 0;
				break;
		}
		//setto il punteggio
		punteggio = punteggio + (bonusPunti + livello*trappoleNonScattate+livello*topiColpiti);
		guiScript.SetPunti(""+punteggio);
	}
	void YouLose()
	{
		if(tutorialObj.activeInHierarchy){
			tutorialObj.SetActive(false);
		}
		bersaglio.audio.Stop();
		animatorBersaglio.SetTrigger("triggerSiAlza");
		animatorBersaglio.SetTrigger("triggerSconfitta");
		animatorWackos.SetTrigger("Arrabiato");
		ruotaWackos = true;
		StartCoroutine(WaitNSecond(7f, false));
		// Sends the next ResetLevel back to level 1, where the score is cleared and the tutorial
		// is shown again.
		livello 				= 1;
		iniziaPartita 			= false;
		punteggio				= 0;
	}
	
	/// <summary>
	/// Timeline after a win or a loss: 0.4 s, the target stands; 3.38 s more, it walks and turns
	/// toward 180 degrees; then seconds more (5 on a win, 7 on a loss) before the creatures are
	/// cleared and the result is shown. ResetLevel's StopAllCoroutines cancels any step still
	/// pending.
	/// </summary>
	IEnumerator WaitNSecond(float seconds, bool vittoria)
	{
		zzz.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		flagAlzaBersaglio 			= true;
		
		if(vittoria){
			SuoniWackos(wackosRisata);
			corpoFucile.transform.eulerAngles 	= new Vector3(0,80,0);
		}
		else{
			SuoniWackos(wackosArrab);
		}
		
		yield return new WaitForSeconds(3.38f);
		flagBersaglioCammina 		= true;
		angoloRotazioneBersaglio 	= 180;
		velRotazioneBersaglio 		= 35;
		yield return new WaitForSeconds(seconds);
		RestartTopi();
		//abbasso la musica e partono gli audio di fine livello
		StopSottoFondi();
		
		if(vittoria){
			guiScript.HaiVinto();
			PlaySuoniZController(livelloSuperato);
		}
		else{
			guiScript.HaiPerso();
			PlaySuoniZController(livelloPerso);
		}
	}
	//passo al livello successivo
	public void NextLevel(){
		punteggioVaria = true;
		// Saving the bonus-included score here and setting punteggioVaria stops ResetLevel from
		// rolling the score back.
		punteggioPrecedente = punteggio;
		if(livello<6)
			livello++;
		
		ResetLevel();
	}
	
	void GeneraOndata()
	{
		// Picks one of the three burrows on whichever side is chosen below.
		int tana		= Random.Range(0,3);

		bool cercaLato = true;
		// Retries random sides until it hits one enabled in boolLati. It only ends because
		// ScegliLati always enables at least one side.
		do{
			int lato 	= Random.Range(0,3);
			if(boolLati[lato]){
				// tana picks one of the three burrows on the chosen side. The side also sets the
				// heading, since MoveRat pushes along the creature's local forward.
				arrayTopi[contatoreTopi].transform.position =  latiTane[lato,tana].transform.position;
				arrayTopi[contatoreTopi].collider.enabled = true;
				if(lato == 0)
				arrayTopi[contatoreTopi].transform.eulerAngles = new Vector3(0,180,0);
				if(lato == 1)
				arrayTopi[contatoreTopi].transform.eulerAngles = new Vector3(0,90,0);
				if(lato == 2)
				arrayTopi[contatoreTopi].transform.eulerAngles = new Vector3(0,-90,0);
				MoveRat(arrayTopi[contatoreTopi]);
				contatoreTopi++;
				cercaLato=false;
			}
		}while(cercaLato);
	}
	
	void ScegliLati()
	{
		// Zero or three sides means all of them are used.
		if(nLatiUsati == 3 || nLatiUsati == 0)
		{
			TuttiLati();
		}
		else
		{
			int i = 0;
			// Draws distinct sides until nLatiUsati are enabled. It needs boolLati cleared first,
			// which is why ResetLevel calls InizializzaLati just before. It also needs nLatiUsati
			// to be at most 3.
			while(i!=nLatiUsati)
			{
				int lato = Random.Range(0,3);
				if(boolLati[lato] == false)
				{	
					boolLati[lato] = true;
					i++;
				}
					
			}
		}
	}
	void TuttiLati()
	{
		boolLati[0] = true;
		boolLati[1] = true;
		boolLati[2] = true;
	}
	void InizializzaLati()
	{
		boolLati[0] = false;
		boolLati[1] = false;
		boolLati[2] = false;
	}
	
	Vector3 Coordinate()
	{
		if(Input.touchCount > 0)
		{
			// Coordinates are normalized to the 0..1 range of the screen, so the swipe threshold
			// does not depend on resolution.
			return new Vector3(Input.touches[0].position.x/Screen.width, Input.touches[0].position.y/Screen.height , 0f);	
		}
		return new Vector3 (Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height, 0f);
	}

		void MuoviFucile()
	{
		RaycastHit hit;
		Ray ray;
		if(usoMouse)
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(Input.GetTouch(0)
				.position);
		}

		if(Physics.Raycast(ray,out hit))
		{
			// Only the yaw changes: the hit point is flattened to the gun's own height.
			corpoFucile.transform.LookAt (new Vector3 (hit.point.x, corpoFucile.transform.position.y,hit.point.z));
			// A yaw between 90 and 270 points backwards. It is snapped to the nearer limit, so aim
			// stays in the front half. Example: 200 becomes 270 and 120 becomes 90.
			if(corpoFucile.transform.eulerAngles.y>90&&corpoFucile.transform.eulerAngles.y<270)
			{
				if(corpoFucile.transform.eulerAngles.y<180)
					corpoFucile.transform.eulerAngles = new Vector3(0,90,0);
				else
					corpoFucile.transform.eulerAngles = new Vector3(0,270,0);
			}
		}
	}
	
	void Spara()
	{	
		animatorWackos.SetTrigger("TestataGavettone");
		PlaySuoniZController(suonoCannone);
		arrayBullet[contatoreBullet].transform.position = boccaFucile.transform.position;
		// With rotation zeroed, the relative force below acts in world space, along the muzzle's
		// world forward.
		arrayBullet[contatoreBullet].transform.eulerAngles = Vector3.zero;
		arrayBullet[contatoreBullet].animation.Play();
		arrayBullet[contatoreBullet].rigidbody.AddRelativeForce(boccaFucile.transform.TransformDirection(Vector3.forward)*forzaBullet, ForceMode.Impulse);
		arrayBullet[contatoreBullet].collider.enabled = true;
			if(contatoreBullet >= arrayBullet.Length-1)
				contatoreBullet=0;
			else
				contatoreBullet++;
	}
	
	void CalcolaMatrice()
	{
		// Cells are square, with width equal to the marker's x scale divided by colonna. Example:
		// scale 10 and 5 columns give a step of 2, and the first column centre sits at x minus 4.
		spostamentosuColonna 				= lunghezzaMatrice.transform.localScale.x/colonna;
		spostamentoSuRiga 					= spostamentosuColonna;
		posizioneInizialeColonna 			= lunghezzaMatrice.transform.position.x-lunghezzaMatrice.transform.localScale.x/2+spostamentosuColonna/2;
		// Rows start 1 unit below the marker's z and advance toward negative z, all at height 1.
		posizioneInizialeRiga				= lunghezzaMatrice.transform.position.z - 1;
		float spostamentoSuRigaCont 		= 0;
		float spostamentosuColonnaCont 		= 0;
		
		for(int i = 0; i<riga; i++)
		{
			for(int j = 0; j<colonna; j++)
			{
				matrice[i,j]						= Instantiate(posizione, 
				                                            new Vector3(posizioneInizialeColonna + spostamentosuColonnaCont, 1, posizioneInizialeRiga - spostamentoSuRigaCont),
				                                            Quaternion.identity) as GameObject;
				matrice[i,j].transform.parent 	= posizioni.transform;
				spostamentosuColonnaCont		+= spostamentosuColonna;
			}
			spostamentosuColonnaCont = 0;
			
			spostamentoSuRigaCont += spostamentoSuRiga;
		}
	}
	
	void PosizionaTrappole()
	{
		// All traps are parked first, so only the ones placed below take part this level.
		for (int k = 0; k<arrayTrappole.Length; k++) {
			arrayTrappole[k].transform.position 			= poolTrappole;
			arrayTrappole[k].collider.enabled					= false;
		}
		
		// If more traps are requested than there are cells, the count drops to half the grid.
		// Example: a 4x5 grid with 25 requested gives 10.
		if(trappole>riga*colonna)
		{
			trappole 	= riga*colonna/2;
		
		}
		
		int colonne		= 0;
		int righe		= 0;
		int i				= 0;
		// Rejection sampling over free cells. It needs trappole to be no more than the free cells
		// in pos and no more than the 20 pooled traps.
		while(i!=trappole){
			righe				= Random.Range(0,riga);
			colonne			= Random.Range (0,colonna);
			
			if(pos[righe,colonne]==true)
			{
				pos[righe,colonne] 							= false;
				arrayTrappole[i].transform.position 		= matrice[righe,colonne].transform.position;
				// Random.Range with ints excludes the upper bound, so this is a 1-in-2 chance of
				// turning the trap by 45 degrees.
				if(Random.Range(1,3)==2)
					arrayTrappole[i].transform.Rotate(new Vector3(0,45,0));
				arrayTrappole[i].collider.enabled						= true;
				i++;
			}
		}
	}
	void VerificaRumoreEccessivo(){
		// Noise is capped at 100 when the loss triggers, so the bar shows it full.
		if(rumore>=100){
			rumore	= 100;
			YouLose();
		}
	}
	void VerificaTrappole()
	{
		if(trappoleNonScattate <= 0)
		{
			YouLose();
		}
	}
	
	void RestartTopi()
	{
		generaOndata			= false;
		for(int i = 0 ; i<arrayTopi.Length; i++){
			arrayTopi[i].rigidbody.velocity 				= Vector3.zero;
			arrayTopi[i].rigidbody.angularVelocity 			= Vector3.zero;
			arrayTopi[i].transform.position 				= new Vector3 (200, 0 , 200);
			arrayTopi[i].transform.eulerAngles 				= Vector3.zero;
		}	
		
	}
	void DecrementaRumore()
	{
		rumore-=r;
		// Below zero, noise is clamped and nextAcc is not rescheduled. GestisciRumore then stays
		// idle until noise rises again.
		if(rumore < 0){
			rumore = 0;
			guiScript.SetBarra(0);
		}
		else{
			guiScript.SetBarra(rumore);
			// While noise remains, the next decay of r comes rateo seconds later.
			nextAcc = Time.time + rateo;
		}
	}
	void SetParametriLivelli()
	{
		// Example for level 1: 8 traps, speed 2.17, 2 sides, noise penalty 5, wardrobe limit 5
		// steps, 11 creatures. Level 3: 10 traps, speed 2.5, 3 sides, wardrobe limit 5 steps.
		trappole 			= livello+7;
		trappoleNonScattate = trappole;
		velocitaTopo 		= 2 + livello/6f;
		if(livello>=3)
		  nLatiUsati = 3;
		else
			nLatiUsati 			= livello+1;
		incrementoRumore 	= livello*5;
		
		//setto l'apertura dell'armadio
		if(livello < 3){
			aperturaArmadio = trappole-3;		
		}
		else{
			aperturaArmadio = trappole-5;
		}
		// Integer arithmetic: level 3 gives 30 + 600/100 = 36 s, and level 6 gives 30 + 1500/100 =
		// 45 s.
		contoAllaRovescia 	= 30 + 10*(livello-1)*30/100;
		nTopiOndata			= 7*livello;
		if(livello == 1)
			nTopiOndata = 11;
	}
	//setto il timer del prossimo topo
	void AggiornaTempo(float cadTopo)
	{
		proxTopo = Time.time + cadTopo;
	}
	void RuotaWackos()
	{
		wackos.transform.eulerAngles = new Vector3 (
			-40,
			Mathf.MoveTowardsAngle(wackos.transform.eulerAngles.y,180,Time.deltaTime*100),
			0
		);
	}
	//set suoni wackos
	public void SuoniWackos(AudioClip clip)
	{
		wackos.audio.clip 				= clip;
		wackos.audio.Play();
	}
	//set speciale suoni (generali)
	public void PlaySuoniZController(AudioClip clip)
	{
		audio.PlayOneShot(clip);
	}
	//rotazione dell'armadio
	public void RuotaArmadio(){
		antaSx.transform.Rotate(0,stepAngArmadio,0);
		antaDx.transform.Rotate(0,-stepAngArmadio,0);
		figlioAntaDx.animation.Play();
		figlioAntaSx.animation.Play();
		PlaySuoniZController(suonoArmadio);
		contAperturaArmadio ++;
	}
	public void IncrementaRumore()
	{
		if(tempoLimiteTrappolaUsato>=0){
			// Noise within the window adds the level penalty on top of r, without restarting the
			// window. Example at level 2 with r 5: the first event adds 5 and opens the window; a
			// second one before it expires adds 15.
			rumore = rumore + r + incrementoRumore;
			VerificaRumoreEccessivo();
		}
		else{
			rumore+=r;
			tempoLimiteTrappolaUsato = tempoLimiteTrappola;
			VerificaRumoreEccessivo();
		}
		guiScript.SetBarra(rumore);
		nextAcc = Time.time + rateo ;
	}
	public bool GetInziaPartita()
	{
		return iniziaPartita;
	}
	//incremento dei punteggi
	public void TopoColpito(){
		topiColpiti++;
	}
	public void TrappolaScattata()
	{
		// The loss check runs on every triggered trap and fires when none remain.
		trappoleNonScattate--;
		VerificaTrappole();
	}
	//reset del gioco
	public void RestartGame()
	{
		livello = 1;
		ResetLevel();
	}
	//stoppo tutte le coroutine presenti e resetto il livello
	public void ResetLevel()
	{
		// Cancels any pending end sequence, WaitBam or WaitWac, so they cannot act on the new
		// level.
		StopAllCoroutines();
		sveglia.animation.Stop();
		zzz.SetActive(true);
		//per ogni oggetto topo faccio un reset + stop
		foreach(GameObject topo in arrayTopi){
			ControllerTopo cTopo 			= topo.GetComponent<ControllerTopo>();
			cTopo.Restart();
			cTopo.StoppaTutto();
			cTopo.enabled					= false;
		}
		// Runs before cadenzaTopo is recomputed below, so the first spawn uses the value left from
		// the previous reset.
		AggiornaTempo(cadenzaTopo);
		//libero tutte le posizioni
		for(int i=0; i<riga; i++){
			for(int j=0; j<colonna; j++){
				pos[i,j] = true;
			}
		}
		guiScript.SetLevel(livello);
		//setto i parametri dei vari livelli
		SetParametriLivelli();
		// Spreads spawns over the countdown. Example at level 1: 30 / (11 + 5) = 1.875 s between
		// creatures.
		cadenzaTopo					= (float)contoAllaRovescia/(nTopiOndata+5);
		
		tempo 	 				= 0;
		tempoLimiteTrappolaUsato= 0;
		rumore 					= 0;
		topiColpiti 			= 0;
		contatoreBullet 		= 0;
		contatoreTopi 			= 0;
		contAperturaArmadio 	= 0;
		nextAcc 				= 999;
		angoloRotazioneBersaglio 	= 260;
		velRotazioneBersaglio 		= 40;
		nextRussata				= Time.time+4;
		guiScript.SetBarra(0);
		ampiezzaAngAntaArmadio 	= minAngArm - maxAngArm;
		// Each RuotaArmadio call turns the doors by this angle. Example: min 0 and max 90 with 5
		// steps gives -18 degrees per step, with the two doors rotated in opposite directions.
		stepAngArmadio			= ampiezzaAngAntaArmadio/aperturaArmadio;
		rapportoBarra			= r/2;
		
		//resetto tutti i topi
		RestartTopi();
		PosizionaTrappole();
		InizializzaLati();
		ScegliLati();
		
		flagMostro 				= false;
		flagAlzaBersaglio 		= false;
		flagBersaglioCammina 	= false;
		flagSpara 				= false;
		flagTelecamera			= false;
		flagTelecameraIndietro	= false;
		ruotaWackos				= false;
		generaOndata 			= true;
		
		antaDx.transform.localEulerAngles 		= Vector3.zero;
		antaSx.transform.localEulerAngles 		= Vector3.zero;
		pivotMostro.transform.position 			= posPivotMostroIniziale;
		pivotMostro.transform.eulerAngles 		= angPivotMostroIniziale;
		bersaglio.transform.position 		= posInizialeBersaglio;
		bersaglio.transform.eulerAngles 		= angInizialeBersaglio;
		
		Camera.main.transform.position = cameraStartPos;
		Camera.main.transform.rotation = cameraStartRot;
		
		trappolaScherzo.SetActive(false);
		// Clears end-of-level triggers so they do not fire again at the start of the new level.
		animatorBersaglio.ResetTrigger("triggerSconfitta");
		animatorBersaglio.ResetTrigger("triggerSiAlza");
		if(animatorBersaglio.GetCurrentAnimatorStateInfo(0).IsName("Sdraiato")==false){
			animatorBersaglio.SetTrigger("triggerIdle");
		}
		StartCoroutine(WaitWac());
		wackos.transform.eulerAngles 		= Vector3.zero;
		
		// A reset that does not follow NextLevel restores the score saved before the last bonus.
		if(punteggioVaria==false)
		{
			punteggio = punteggioPrecedente;
			guiScript.SetPunti(punteggio+"");
		}
		
		spari = 0;
		primoSparo = false;
		
		tutorialObj.SetActive(false);
		if(livello==1)
		{
			guiScript.SetPunti("0");
			punteggio = 0;
			punteggioPrecedente=0;
			
			primoSparo = true;
			tutorialObj.SetActive(true);
		}
		punteggioVaria = false;
		PlaySottoFondi();
		StopSuonoZController();
	}
	//attesa prima di iniziare la partita
	IEnumerator WaitWac(){
		animatorWackos.SetTrigger("Idle");
		yield return new WaitForSeconds(0.1f);
		animatorWackos.SetBool("Idle", false);
		iniziaPartita = true;
	}
	
	void TutorialGUI(){
		// The hint slides up from y -2 to 0 at 1.5 units per second. Once it arrives, timePos
		// resets and it jumps back to -2, repeating about every 1.33 s.
		if(tutorialObj.transform.localPosition.y>-0.01f)
			timePos = 0;
		timePos = timePos + Time.deltaTime*1.5f;
		tutorialObj.transform.localPosition = new Vector3(0,Mathf.MoveTowards(-2,0,timePos),7.5f);
	}
		#endregion
}
