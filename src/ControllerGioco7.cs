/*
 * Runs one grid-based level: a character (wackos) hops cell to cell on a matrix of hidden
 * placeholder objects in response to swipes, while a roaming camera target, sliding lasers, thrown
 * sponges and thrown paper rolls are started on timers. Start builds the grid and fixed object
 * pools once, but leaves start false, so the per-frame mechanics stay idle until ResetLevel clears
 * every flag and timer, applies the level parameters and sets start. YouWin and YouLose clear
 * start and hand off to coroutines that play the end-of-level animations, sounds and GUI calls.
 * The grid matrice and the free-cell table pos are shared by the camera, tile and movement code.
 */
using UnityEngine;
using System.Collections;

public class ControllerGioco7 : MonoBehaviour {

	/// <summary>
	/// riga and colonna size the grid; nTasti is how many floor tiles PosizionaTasti places; the
	/// two dimObiettivo values are heights the camera target moves between.
	/// </summary>
	public int riga, colonna, livello, nTasti, punteggio, dimObiettivoSfocato, dimObiettivoFuoco;
	public float swipeMin, cadenzaSpostamentoTelecamera, cadenzaLaser, cadenzaSpugna, cadenzaCarta, altezzaSaltoWackos,
	 tempoTelecameraAccesa, velLaser, velCarta, timeCadutaSpugna, costParabola, timeWackosBloccato, timeSmoCarta, tempo, contoAllaRovescia;
	[HideInInspector]
	public float yInizialeWackos;
	[HideInInspector]
	public bool start;
	[HideInInspector]
	public bool ruotaWackos,laserPrimaVolta;

	public AudioClip wackosRisata, wackosPernacchia, livelloSuperato, livelloPerso, suonoSwipe, suonoTelecamera, suonoCarta, suonoLaser, suonoSchiuma, suonoGabbia,
	 spugnaAterra, spugnaColpisce, suonoSalto, suonoPoof, uomoGrida, cartColpisceWac, bambinoRide;
	
	public GameObject lunghezzaMatrice, posizione, tasto, wackos, pivotTelecamera, laser, spugna, carta, gabbia,
	obiettivoCamera, uomo, posBersaglioVittoria, posBersaglioSconfitta, bambino, stelleFilanti, stelleFilantiMano, schiuma, bam, splat,
	particelleStelleFilanti, obiettivo, gestMovimento, posizioneLancio;
	
	public Transform trailFinger;
	public AudioSource musica;
	public Material water;


	[HideInInspector]
	public ParticleSystem bamEffect, splatEffect, poofEffect;
	[HideInInspector]
	public Animator animatorWackos;

	//privati
	private SkinnedMeshRenderer meshUomo;
	private Projector projectorObiettivoCamera;
	private TrailRenderer tracciaPuntatore;
	/// <summary>
	/// Row index grows toward -z (see CalcolaMatrice); the character starts each level at row
	/// riga-1, column colonna/2.
	/// </summary>
	private GameObject[,] matrice;
	/// <summary>
	/// True marks a cell as free; ResetLevel sets every cell true, PosizionaTasti takes cells for
	/// tiles, and the camera code swaps the cell it occupies.
	/// </summary>
	private bool[,] pos;
	/// <summary>
	/// Fixed-size pools reused round-robin; idle members are parked far from the grid at fixed
	/// coordinates instead of being destroyed.
	/// </summary>
	private GameObject[] arrayTasti, arrayLaser, arraySpugna, arrayCarta;
	private GameObject contenitorePosizione, tasti, contenitoreLaser, contenitoreSpugna, contenitoreCartaIgienica, poof, vasca;
	private Animator animatorBambino, animatorUomo;
	private Vector3 velocitySpugna, velocityCarta,velocityVittoria, parabolaWackos, starters, enders, posUomoIniziale, obiettivoVasca, targetSpugna, targetCarta, targetAccendiTelecamera;
	private float posizioneInizialeRiga, posizioneInizialeColonna, spostamentoSuRiga, spostamentosuColonna, swipeVerticale, swipeOrizzontale, proxSpostamentoTelecamera,
	proxLaser, proxSpugna, tempoAccensioneTelecamera, timeWackosBloccatoUpdate, proxCarta, moduloV, moduloO,yColp;

	private int posRigaWackos, posColonnaWackos, sceltaRigaTelecamera, sceltaColonnaTelecamera, posRigaTelecamera, posColonnaTelecamera, contLaser,contSpugna,
	rigaSpugna, colonnaSpugna, contCarta, colonnaCarta, decrementaPunti, rigaCarta,punteggioPrecedente,bonusLivelloSuperato;

	private bool muovi, flagSceltaFatta, magnitudeNull, puoiSaltare, cade, saltoVittoria, lampeggio, flagSpugna, bloccato, flagCarta, bloccato2, flagMuovi, attivaTelecamera,
	attivaSpugna, attivaCarta, primaVolta, primaVolta2,primaVolta3, flagAccendiTelecamera, flagAccendiTelecamera2, flagMuoviBersaglioSconfitta, flagMuoviBersaglioVittoria,
	 basta, vittoria, punteggioVaria, musicEffect, soundEffect;
	private guiController guiScript;
	private Ray ray;
	private bool movingTrail, flagInput;
	//posizioni di camera
	private Vector3 cameraStartPos, cameraEndPos;
	private Quaternion cameraStartRot, cameraEndRot;
	private Vector3 wackoTargetPos;
	
	private ControllerPlayer playerScript;

	private GUITexture tappetoGUI;
	// Use this for initialization
	void Start () {
		
		// The pointer trail stays off until ResetLevel turns it on for play.
		tracciaPuntatore = trailFinger.GetComponent<TrailRenderer>();
		tracciaPuntatore.enabled = false;
		// Saved so ResetLevel can put the camera back after the victory sequence has moved it
		// toward CameraEndPos.
		cameraStartPos = Camera.main.transform.position;
		cameraStartRot = Camera.main.transform.rotation;
		cameraEndPos = GameObject.Find("CameraEndPos").transform.position;
		cameraEndRot = GameObject.Find("CameraEndPos").transform.rotation;
		meshUomo = uomo.GetComponentInChildren<SkinnedMeshRenderer>();
		projectorObiettivoCamera = obiettivoCamera.GetComponent<Projector>();
		contenitorePosizione = GameObject.Find("ContenitorePosizione");
		contenitoreLaser = GameObject.Find("ContenitoreLaser");
		contenitoreSpugna = GameObject.Find("ContenitoreSpugna");
		contenitoreCartaIgienica = GameObject.Find("ContenitoreCarta");
		tasti = GameObject.Find("Tasti");
		poof = GameObject.Find("Poof");
		vasca = GameObject.Find("vasca");
		guiScript = GameObject.Find("GUI").GetComponent<guiController>();
		
		matrice = new GameObject[riga, colonna];
		pos = new bool[riga, colonna];
		
		// PosizionaTasti and MeccanicaPiastrellePressione index this pool up to nTasti, so nTasti
		// must not exceed colonna - 1 (level 5 and above uses 5, so colonna must be at least 6).
		arrayTasti = new GameObject[colonna - 1];
		arrayLaser = new GameObject[6];
		arraySpugna = new GameObject[3];
		arrayCarta = new GameObject[3];
		
		for (int i = 0; i < arrayTasti.Length; i++) {
			// Each pool has its own parking spot (tiles 200, lasers 300, sponges 400, paper 500 on
			// x and z); Pool and PoolCartaSpugna return objects to the same spots.
			arrayTasti[i] = Instantiate(tasto, new Vector3(200,0,200), Quaternion.identity) as GameObject;
			arrayTasti[i].transform.parent = tasti.transform;
		}
		for (int i = 0; i < arrayLaser.Length; i++) {
			arrayLaser[i] = Instantiate(laser, new Vector3(300,0,300), Quaternion.identity) as GameObject;
			arrayLaser[i].particleSystem.Stop();
			arrayLaser[i].transform.parent = contenitoreLaser.transform;
		}
		for (int i = 0; i < arraySpugna.Length; i++) {
			arraySpugna[i] = Instantiate(spugna, new Vector3(400,0,400), Quaternion.identity) as GameObject;
			arraySpugna[i].transform.parent = contenitoreSpugna.transform;
		}
		for (int i = 0; i < arrayCarta.Length; i++) {
			arrayCarta[i] = Instantiate(carta, new Vector3(500,0,500), Quaternion.identity) as GameObject;
			arrayCarta[i].transform.parent = contenitoreCartaIgienica.transform;
		}
		
		playerScript = wackos.GetComponent<ControllerPlayer> ();
		//posizione Y iniziale di wackos
		yInizialeWackos = wackos.transform.position.y;
		posUomoIniziale = uomo.transform.position;
		// Victory jump destination: the tub's x and z at a fixed height of 1.5.
		obiettivoVasca = new Vector3(vasca.transform.position.x, 1.5f, vasca.transform.position.z);
		meshUomo.enabled = false;
		poofEffect = poof.GetComponent<ParticleSystem> ();
		bamEffect = bam.GetComponent<ParticleSystem> ();
		splatEffect = splat.GetComponent<ParticleSystem> ();
		poofEffect.Stop();
		bamEffect.Stop();
		splatEffect.Stop();
		particelleStelleFilanti.particleSystem.Stop();
		animatorBambino = bambino.GetComponent<Animator>();
		animatorUomo = uomo.GetComponent<Animator>();
		
		livello = 1;
		punteggio = 0;
		punteggioPrecedente = 0;
		
		//Funzione che crea la matrice dove saranno distribuiti grid (facciamo finta sia di fronte alla wacko)
		CalcolaMatrice();
		//referenza all'Animator di wackOs
		animatorWackos = wackos.GetComponent<Animator>();

		SystemaScript sys = GameObject.Find("zSystem").GetComponent<SystemaScript>();

		musicEffect = sys.ppScript.GetBool("music", false);
		soundEffect = sys.ppScript.GetBool("sound", false);
		
		//Impostazione volume
		if (!musicEffect) {
			musica.audio.volume = 0;
		}
		
		if (!soundEffect) {
			wackos.audio.volume = 0;
			audio.volume = 0;
		}		
			
		PlaySottoFondi();
		SuoniWackos(wackosRisata);
		
		tappetoGUI = transform.Find("GuiTappeto").guiTexture;
		
		// Every term scales with Screen.width, so the panel keeps its proportions; for a width of
		// 1000 the rect is x 100, y 500, width 800, height 350.
		tappetoGUI.pixelInset = new Rect(Screen.width * 0.5f - Screen.width * 0.4f, Screen.width * 0.5f, Screen.width * 0.8f, Screen.width * 0.35f);
		
		GUIText testoTappeto = tappetoGUI.transform.Find("Text").guiText.GetComponent<GUIText>();
		// Puts the label at the panel's centre, which for the 1000-wide example is (500, 675).
		testoTappeto.pixelOffset = new Vector2 (tappetoGUI.pixelInset.center.x , tappetoGUI.pixelInset.center.y);
		guiScript.ShadowText(tappetoGUI, testoTappeto.pixelOffset, Screen.width * 0.075f);
		// Hidden until MeccanicaPiastrellePressione shows it for about 2.3 seconds.
		tappetoGUI.gameObject.SetActive(false);
		
		gestMovimento.animation.Stop();
		gestMovimento.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Only the active hazards selected by SetParamentri run; the tile, laser and time steps
		// run every frame while a level is live.
		if(start){
			if (attivaTelecamera) {
				MeccanicaTelecamera();
				if (flagAccendiTelecamera) {
					AccendiTelecamera();
				}
			}
			if (attivaSpugna) {
				MeccanicaSpugna();
			}
			if (attivaCarta) {
				MeccanicaCarta();
			}
			MeccanicaPiastrellePressione();
			MeccanicaLaser();
			GestioneTempo();
		}

		// These blocks sit outside the start check because YouWin and YouLose clear start before
		// these end-of-level movements begin.
		if(flagMuoviBersaglioSconfitta){
			MuoviBersaglio(true, posBersaglioSconfitta.transform.position);
		}
		if(flagMuoviBersaglioVittoria){
			MuoviBersaglio(false, posBersaglioVittoria.transform.position);
		}

		if(vittoria){
			NascondiWackos();

			Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, cameraEndPos, 7.2f * Time.deltaTime);

			// The camera only starts turning toward its end rotation once it has moved past z =
			// -14.
			if(Camera.main.transform.position.z > -14f){
				Camera.main.transform.rotation = Quaternion.RotateTowards(Camera.main.transform.rotation, cameraEndRot, 15 * Time.deltaTime);
			}
		}

		if(ruotaWackos){
			RuotaWackos();
		}
	}

	private void PlaySottoFondi(){
		// Resets to 0.4 each time, undoing the halving done by StopSottoFondi; Play is skipped if
		// the track is already running so a reset does not restart it.
		musica.volume = 0.4f;
		
		if (!musicEffect) {
			musica.volume = 0;
		}

		if(!musica.isPlaying){
			musica.Play();
		}
	}

	//atrimentie' volume della musica e del suono di sottofondo
	private void StopSottoFondi(){
		// Each call halves the current volume, so repeated calls compound: 0.4, then 0.2, then
		// 0.1.
		musica.volume = musica.volume/2;
	}
	
	//stoppa l'eventuale actionLoop
	private void StopSuonoZController(){
		audio.loop = false;
		audio.Stop();
	}
	
	//Gestione dei tempi nella funzione di update
	private void GestioneTempo(){
		//Se wacko riceve colpi fa uscire le stelle por wackos bloccato
		if(timeWackosBloccatoUpdate >= 0f){
			// BloccaWackos loads this countdown; while it is above zero the character ignores
			// input and does not move.
			timeWackosBloccatoUpdate -= Time.deltaTime;
		}
		// flagMuovi is only set by the first laser tick, so the countdown and input both wait
		// until about 3 seconds after ResetLevel.
		if (flagMuovi) {
			tempo -= Time.deltaTime;
			guiScript.SetTimer(tempo);
			
			if (tempo <= 0) {
				// YouLose ignores repeat calls once start is false, so reaching zero on several
				// frames is harmless.
				YouLose();
			}
			
			if (timeWackosBloccatoUpdate <= 0f) {
				if (Time.timeScale != 0) {
					if (flagInput) {
						InputWackos();
					}
				}
				// While puoiSaltare is true the character moves toward its target cell; otherwise
				// Salta runs the rise-and-fall hop.
				if(puoiSaltare){	
					MuoviWackos();
				}
				else{
					Salta();
				}
			}
		}
	}
	
	private void InputWackos(){
		moduloO = 0f;
		moduloV = 0f;
		bool starting = false;
		bool ending = false;
		Vector3 position = Vector3.zero;

		// Mouse and first touch share one path; press starts a drag and release ends it, and
		// movingTrail keeps the trail following the pointer in between.
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
			// Start dragging
			starting = true;
			movingTrail = true;
		} else if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)) {
			// Release
			ending = true;
			movingTrail = false;
		}
		
		if (starting || ending || movingTrail) {
			if (Input.touchCount > 0) {
				position = Input.GetTouch(0).position;
			} else {
				position = Input.mousePosition;
			}
		}
		
		if (movingTrail) {
			ray = Camera.main.ScreenPointToRay (position);
			// The trail object is placed one unit along the pointer ray, just in front of the
			// camera.
			trailFinger.position = ray.GetPoint (1);
		}
		
		// Swipe points are only captured while the character is not already moving toward a cell.
		if (starting && !muovi) {
			starters = Coordinate();
		}
		if (ending && !muovi) {
			enders = Coordinate();
			
			SwipeVerticale();
			SwipeOrizzontale();
			
			moduloV = Mathf.Abs(swipeVerticale);
			moduloO = Mathf.Abs(swipeOrizzontale);
            
            // The dominant axis wins and a tie goes to vertical. Swipe values are fractions of
            // screen height, so swipeMin is resolution independent; for example start y 0.6 and
            // end y 0.3 give +0.3, which, if at least swipeMin, moves one row up the index (toward
            // -z).
            if (moduloV >= moduloO) {
				if (moduloV >= swipeMin) {
					GestioneMovimento(false, (int) Mathf.Sign(swipeVerticale));
					InizioSaltoWackos();
				}
			}
			else {
				if (moduloO >= swipeMin) {
					GestioneMovimento(true, (int) Mathf.Sign(swipeOrizzontale));
					InizioSaltoWackos();
				}
			}
		}
	}
	
	private void InizioSaltoWackos() {
		// Input stays off until MuoviWackos sees the character arrive, so one swipe yields exactly
		// one move.
		flagInput = false;
		animatorWackos.SetTrigger("InizioSalto");
		PlaySuoniZController(suonoSwipe);
	}
	
	private void MeccanicaTelecamera(){
		// Once the interval is up, a new free cell is drawn in the same frame, retrying until
		// PosizioneCasualeSullaMatriceTelecamera succeeds, so at least one other cell must be
		// free.
		if (Time.time >= proxSpostamentoTelecamera) {
			
			flagSceltaFatta = false;
			while (!flagSceltaFatta) {
				PosizioneCasualeSullaMatriceTelecamera ();
			}
			
			projectorObiettivoCamera.enabled = false;
		}
		
		if (flagSceltaFatta) {
			SpostaTelecamera();
		}
		
		// The player is caught only when the projector is on, the target has come down to the
		// focus height and the character is within 0.3 units of the chosen cell on the ground
		// plane.
		if (obiettivoCamera.transform.position.y <= dimObiettivoFuoco && projectorObiettivoCamera.enabled) {
			
			Vector3 wackosXZ = new Vector3(wackos.transform.position.x, 0, wackos.transform.position.z);
			Vector3 obiettivoCameraXZ = new Vector3(matrice[sceltaRigaTelecamera, sceltaColonnaTelecamera].transform.position.x, 
			                              0, matrice[sceltaRigaTelecamera, sceltaColonnaTelecamera].transform.position.z);
			
			if (Vector3.Distance(wackosXZ, obiettivoCameraXZ)< 0.3f) {
				YouLose();
			}
		}

	}
	
	private void MeccanicaPiastrellePressione() {		
		// lampeggio is true after ResetLevel and only the first laser tick clears it, so this runs
		// once per level: the tiles placed at reset vanish and the floor panel appears.
		if (!lampeggio) {
			for (int i = 0; i < nTasti; i++) {
				arrayTasti [i].renderer.enabled = false;
			}
			
			tappetoGUI.gameObject.SetActive(true);
			
			StartCoroutine(SpegniGuiTappeto());
			
			lampeggio = true;
		}
	}
	
	private void MeccanicaLaser() {
		// Each tick fires the next pooled laser from a random row, launched from one unit outside
		// the left edge (posLaser 0) or the right edge (posLaser 1), half a unit below the cell.
		if (Time.time > proxLaser) {
			proxLaser = Time.time + cadenzaLaser;
			
			// primaVolta3 is set by ResetLevel, making the first laser tick also the moment the
			// tiles get hidden.
			if(primaVolta3){
				lampeggio = false;
				primaVolta3 = false;
			}
			
			flagMuovi = true;
			arrayLaser [contLaser].rigidbody.velocity = Vector3.zero;
			int posLaser = Random.Range(0, 2);
			arrayLaser[contLaser].transform.eulerAngles = new Vector3(90,0,0);
			
			int rigaLaser = Random.Range(0, riga);
			Vector3  partenza;
			
			if (posLaser == 0) {
				partenza = new Vector3(matrice[rigaLaser, 0].transform.position.x - 1, matrice[rigaLaser, 0].transform.position.y - 0.5f, matrice[rigaLaser, 0].transform.position.z);
			} else {
				partenza = new Vector3(matrice[rigaLaser, colonna - 1].transform.position.x + 1, matrice[rigaLaser, colonna- 1].transform.position.y - 0.5f, matrice[rigaLaser, colonna - 1].transform.position.z);
			}
			
			InizializzaLaser(partenza, posLaser);
			contLaser ++;
			// With six lasers in the pool, the seventh shot reuses the first object wherever it
			// is.
			if (contLaser == arrayLaser.Length) {
				contLaser = 0;
			}
		}
	}
	
	private void InizializzaLaser(Vector3 partenza, int posLaser) {
		arrayLaser [contLaser].transform.position = partenza;
		// Velocity is zeroed by the caller first, so this impulse alone decides the short upward
		// pop before MuoviLaser takes over.
		arrayLaser [contLaser].rigidbody.AddForce(Vector3.up * (velLaser - 1), ForceMode.Impulse);
		StartCoroutine(MuoviLaser(posLaser, arrayLaser [contLaser]));
	}
	
	private IEnumerator MuoviLaser(int posLaser, GameObject laserLanciato) {
		yield return new WaitForSeconds(0.5f);

		// After 0.5 s the pop is cancelled and a sideways impulse sends the laser across its row;
		// with rotation (90,0,0) local right is world +x, so posLaser 0 gets +velLaser along x
		// from the left edge and posLaser 1 gets -velLaser from the right.
		laserLanciato.rigidbody.velocity = Vector3.zero;
		if (posLaser == 0) {
			laserLanciato.rigidbody.AddRelativeForce(-1 * Vector3.right * (-velLaser), ForceMode.Impulse);
		} else {
			laserLanciato.rigidbody.AddRelativeForce(-1 * Vector3.right * (velLaser), ForceMode.Impulse);
		}
	}
	
	private IEnumerator SpegniGuiTappeto(){
		// The gesture hint stops after 0.3 s and the floor panel hides 2 s later.
		yield return new WaitForSeconds(0.3f);
		gestMovimento.animation.Stop();
		gestMovimento.SetActive(false);
		yield return new WaitForSeconds(2f);
		tappetoGUI.gameObject.SetActive(false);
	}
	
	private void MeccanicaSpugna() {
		if (Time.time > proxSpugna) {
			proxSpugna = Time.time + cadenzaSpugna;
			flagSpugna = true;
			
			// Only while the character is not blocked does a new sponge get picked and aimed at
			// its current cell; otherwise the previous index and target are kept.
			if(timeWackosBloccatoUpdate <= 0f){
				bloccato = false;
				contSpugna++;
				
				if(contSpugna == arraySpugna.Length){
					contSpugna = 0;
				}
				
				TrovaTarget();
				targetSpugna = new Vector3(matrice[rigaSpugna,colonnaSpugna].transform.position.x, 0, matrice[rigaSpugna,colonnaSpugna].transform.position.z);
			}
			
			// SmoothDamp treats this as the starting velocity, giving the throw its upward arc.
			velocitySpugna = Vector3.up * costParabola;
			animatorBambino.SetTrigger("triggerTiroSpugna");
			// The sponge rides on the launch point until CambiaPadreSpugna releases it 0.35 s
			// later; only then may LanciaSpugna move it.
			primaVolta2 = false;
			StartCoroutine(CambiaPadreSpugna());
			arraySpugna[contSpugna].transform.parent = posizioneLancio.transform;
		}		
		
		if(flagSpugna && !bloccato && primaVolta2){		
			LanciaSpugna();
		}
	}
	
	//Meccanica con carte      
	private void MeccanicaCarta() {
		
		if (Time.time > proxCarta) {
			PlaySuoniZController(bambinoRide);
			proxCarta = Time.time + cadenzaCarta;
			flagCarta = true;
			
			bloccato2 = false;
			contCarta ++;
			if(contCarta == arrayCarta.Length) {
				contCarta = 0;
			}
			
			TrovaColonna();
			// Upward start speed grows with distance from the right edge; for example with
			// costParabola 60, colonna 7 and column 2 it is 40 * 5 / 2.5 = 80.
			velocityCarta = Vector3.up * (costParabola - 20) * (colonna - colonnaCarta)/2.5f;
			
			// Columns 0 to 3 aim at row 3 slightly below the cell (0.5, or 0.7 for columns 0 and
			// 1) with the sponge throw animation; other columns aim at row 0 at cell height. Row 3
			// requires riga of at least 4.
			if(colonnaCarta <= 3){
				animatorBambino.SetTrigger("triggerTiroSpugna");
				rigaCarta = 3;
				
				yColp = matrice[rigaCarta, colonnaCarta].transform.position.y - 0.5f;
				if (colonnaCarta <= 1) {
					yColp = matrice[rigaCarta, colonnaCarta].transform.position.y - 0.7f;
				}
			}
			else{
				animatorBambino.SetTrigger("triggerTiroCarta");
				rigaCarta = 0;
				
				yColp = matrice[rigaCarta, colonnaCarta].transform.position.y;
			}
			
			targetCarta = new Vector3(matrice[rigaCarta,colonnaCarta].transform.position.x, yColp, matrice[rigaCarta,colonnaCarta].transform.position.z);
			// Same hand-off as the sponge: the roll follows the launch point for 0.45 s before
			// LanciaCarta moves it.
			primaVolta = false;
			StartCoroutine(CambiaPadreCarta());
			arrayCarta[contCarta].transform.parent = posizioneLancio.transform;
		}
		if(flagCarta && !bloccato2 && primaVolta){
			LanciaCarta();
		}
	}
	
	private IEnumerator CambiaPadreCarta(){
		//protrebbe da sola lanciare l'associazione
		yield return new WaitForSeconds(0.45f);
		primaVolta = true;
		// Uses contCarta as it is when the wait ends, so the roll released is whichever pool entry
		// is current then.
		arrayCarta[contCarta].transform.parent = contenitoreCartaIgienica.transform;
		arrayCarta[contCarta].transform.eulerAngles = new Vector3(90,0,90);
	}
	
	private IEnumerator CambiaPadreSpugna(){
		yield return new WaitForSeconds(0.35f);
		primaVolta2 = true;
		arraySpugna[contSpugna].transform.parent = contenitoreSpugna.transform;
	}
	
	private void TrovaColonna(){
		// Any column from 0 to colonna - 1; the upper bound of the integer Random.Range is
		// exclusive.
		colonnaCarta = Random.Range (0, colonna);
		
		arrayCarta[contCarta].transform.position = posizioneLancio.transform.position;
		arrayCarta[contCarta].transform.eulerAngles = new Vector3(90,0,90);
	}
	
	private void Salta() {
		// The hop rises by Lerp toward altezzaSaltoWackos until within 0.1 of it, then falls at 5
		// units per second; cade keeps it falling once descent has begun, and SetCade lets other
		// code force that.
		if (wackos.transform.position.y < altezzaSaltoWackos - 0.1f && !cade) {
			wackos.transform.position = Vector3.Lerp(wackos.transform.position, new Vector3(wackos.transform.position.x, altezzaSaltoWackos, wackos.transform.position.z), Time.deltaTime * 7);
		}
		else {
			wackos.transform.position = Vector3.MoveTowards(wackos.transform.position, new Vector3(wackos.transform.position.x,yInizialeWackos, wackos.transform.position.z), 5 * Time.deltaTime);
			cade = true;
			// MoveTowards lands exactly on the target, so this equality is reached and ends the
			// hop.
			if (wackos.transform.position.y == yInizialeWackos) {
				puoiSaltare = true;
				cade = false;
			}
		}
	}
	
	private void GestioneMovimento(bool horizontal, int segno) {
		// Reset to a strong upward velocity for SmoothDamp in MuoviWackos, producing an arc
		// between cells.
		parabolaWackos = Vector3.up * 88;
		if (horizontal) {
			// A step that would leave the grid is ignored but the move still proceeds to the
			// current cell; for example column 0 with segno -1 keeps column 0.
			if (posColonnaWackos + segno >= 0 && posColonnaWackos + segno < colonna) {
				posColonnaWackos += segno;
			}
		}	
		else {
			if (posRigaWackos + segno >= 0 && posRigaWackos + segno < riga) {
				posRigaWackos += segno;
			}
		}
		wackoTargetPos = new Vector3(matrice[posRigaWackos, posColonnaWackos].transform.position.x, yInizialeWackos, matrice[posRigaWackos, posColonnaWackos].transform.position.z);
		muovi = true;
	}
	
	private void NascondiWackos() {
		if(!saltoVittoria){
			saltoVittoria = true;
		}
		// velocityVittoria starts as an upward kick from ResetLevel, so the character arcs into
		// the tub over roughly 0.7 s.
		wackos.transform.position = Vector3.SmoothDamp(wackos.transform.position, obiettivoVasca, ref velocityVittoria, 0.7f);
	}
	
	private void MuoviWackos() {
		wackos.transform.position = Vector3.SmoothDamp(wackos.transform.position, wackoTargetPos, ref parabolaWackos, 0.2f);
		
		// Arrival is within one unit; checking flagInput makes the Idle trigger and input
		// re-enable happen once per move.
		if((wackos.transform.position - wackoTargetPos).sqrMagnitude < 1f && !flagInput) {
			muovi = false;
			animatorWackos.SetTrigger("Idle");
			flagInput = true;
		}
	}
	
	//Trova la posizione in cui far atterrare la spugna
	private void TrovaTarget() {
		// The sponge targets wherever the character stands at throw time, and is reset to the
		// launch point.
		rigaSpugna = posRigaWackos;
		colonnaSpugna = posColonnaWackos;
		
		arraySpugna[contSpugna].transform.position = posizioneLancio.transform.position;
	}
	
	//Inizializza la matrice, e applica alla posizione iniziale del centro della matrice
	private void CalcolaMatrice() {
		// Cells are square: spacing is the object's width divided by colonna, minus 0.1. For width
		// 7 and 7 columns spacing is 0.9, the first column sits at centre x - 3.05 and the last at
		// centre x + 2.35.
		spostamentosuColonna = lunghezzaMatrice.transform.localScale.x / colonna - 0.10f;
		spostamentoSuRiga = spostamentosuColonna;
		posizioneInizialeColonna = lunghezzaMatrice.transform.position.x - lunghezzaMatrice.transform.localScale.x / 2 + (spostamentosuColonna / 2);
		// Row 0 starts one unit before the object's z and each later row steps toward -z by the
		// same spacing.
		posizioneInizialeRiga = lunghezzaMatrice.transform.position.z - 1;
		
		float tempZ = 0;
		float tempX = 0;
		
		for (int i = 0; i < riga; i++) {
			for (int j = 0; j < colonna; j++) {
				matrice[i,j] = Instantiate (posizione, new Vector3 (posizioneInizialeColonna + tempX, 0 , posizioneInizialeRiga - tempZ), Quaternion.identity) as GameObject;
				matrice[i,j].renderer.enabled = false;				
				matrice[i,j].transform.parent = contenitorePosizione.transform;
				
				Vector3 posLocale = matrice[i,j].transform.localPosition;
				
				// Local y is forced to 0 so every cell lies flat in the container's plane whatever
				// its height.
				matrice[i,j].transform.localPosition = new Vector3 (posLocale.x, 0, posLocale.z);
				
				tempX += spostamentosuColonna;
			}
			tempX = 0;
			tempZ += spostamentoSuRiga;
		}
		
	}
	
	private Vector3 Coordinate(){
		if(Input.touchCount > 0){
			
			// Both axes are divided by screen height, so equal horizontal and vertical finger
			// travel give equal values regardless of aspect ratio.
			return new Vector3(Input.touches[0].position.x / Screen.height, Input.touches[0].position.y / Screen.height, 0f);
		}
		return new Vector3(Input.mousePosition.x / Screen.height, Input.mousePosition.y / Screen.height, 0);
	}
	
	private void SwipeOrizzontale(){
		swipeOrizzontale = enders.x - starters.x;
	}
	
	private void SwipeVerticale(){
		// Reversed subtraction: a downward swipe gives a positive value, which raises the row
		// index.
		swipeVerticale = starters.y - enders.y;
	}
	
	//Sceglie casualmente la casella inquadrata dalla telecamera
	private void PosizioneCasualeSullaMatriceTelecamera() {
		sceltaRigaTelecamera = Random.Range(0, riga);
		sceltaColonnaTelecamera = Random.Range(0, colonna);
		
		// The character's start cell is never chosen; the column is shifted one to the right
		// instead.
		if (sceltaRigaTelecamera == (riga - 1) && sceltaColonnaTelecamera == (colonna / 2)) {
			sceltaColonnaTelecamera++; //La casella puo' essere occupata solo da un wackos
		}
		
		// Only a free cell is accepted; the previously held cell is freed and the new one taken,
		// and the next move is scheduled cadenzaSpostamentoTelecamera from now.
		if (pos[sceltaRigaTelecamera, sceltaColonnaTelecamera]) {
			pos[posRigaTelecamera, posColonnaTelecamera] = true;
			pos[sceltaRigaTelecamera, sceltaColonnaTelecamera] = false;
			
			posRigaTelecamera = sceltaRigaTelecamera;
			posColonnaTelecamera = sceltaColonnaTelecamera;
			
			flagSceltaFatta = true;
			magnitudeNull = false;
			proxSpostamentoTelecamera = Time.time + cadenzaSpostamentoTelecamera;
		}
	}
	
	//Posiziona token per piastrelle pressione
	private void PosizionaTasti() {
		int tempRiga, tempColonna, count = 0;
		
		while(count != nTasti) {
			// Rows 1 to riga - 2 only, so tiles never appear in the first or last row; the loop
			// retries until nTasti free cells are found.
			tempRiga = Random.Range(1, riga - 1);
			tempColonna = Random.Range(0, colonna);
			
			if (pos[tempRiga, tempColonna]){
				pos[tempRiga, tempColonna] = false;
				// Tiles sit 0.25 below the cell so they lie just under its surface.
				Vector3 posTasto = new Vector3(matrice[tempRiga, tempColonna].transform.position.x, 
				                           matrice[tempRiga, tempColonna].transform.position.y - 0.25f,
				                           matrice[tempRiga, tempColonna].transform.position.z);
				
				arrayTasti[count].transform.position = posTasto;
				count++;
			}
		}
	}
	
	//Muove il bersaglio dal punto ATColonna della matrice verso un punto esterno ed opposto rispetto alla posizione iniziale
	private void MuoviBersaglio(bool sconfitta, Vector3 position){
		uomo.transform.position = Vector3.MoveTowards(uomo.transform.position, position, 6.5f * Time.deltaTime);
		
		// basta makes the animation trigger fire only once per level; ResetLevel sets it again.
		if ((uomo.transform.position-position).sqrMagnitude < 0.01f && basta){
			basta = false;
			if (sconfitta) {
				animatorUomo.SetTrigger("triggerSconfitta");
				animatorBambino.SetTrigger("triggerSconfitta");
			} else {
				animatorUomo.SetTrigger("triggerVittoria");
			}
		}
	}
	
	private void LanciaSpugna(){
		arraySpugna[contSpugna].transform.position = Vector3.SmoothDamp(arraySpugna[contSpugna].transform.position, targetSpugna, ref velocitySpugna, timeCadutaSpugna);
		// Landing counts within about 0.45 units; the sponge is then parked, blocked from moving,
		// and the cell shows water for one second if it is not already lit.
		if ((arraySpugna[contSpugna].transform.position - targetSpugna).sqrMagnitude < 0.2f) {
			arraySpugna[contSpugna].transform.position = new Vector3(400,0,400);		
			bloccato = true;
			PlaySuoniZController(spugnaAterra);
			// The renderer check prevents a second overlapping DisattivaRenderer on the same cell.
			if(!matrice[rigaSpugna,colonnaSpugna].renderer.enabled){
				matrice[rigaSpugna,colonnaSpugna].renderer.enabled = true;
				
				matrice[rigaSpugna,colonnaSpugna].renderer.material = water;
				
				StartCoroutine(DisattivaRenderer(rigaSpugna, colonnaSpugna));
			}
		}
	}
	
	private void LanciaCarta(){
		// Smoothing time scales with distance from the right edge; with colonna 7 and column 1 it
		// is 2 * timeSmoCarta.
		arrayCarta[contCarta].transform.position = Vector3.SmoothDamp(arrayCarta[contCarta].transform.position, targetCarta, ref velocityCarta, timeSmoCarta * (colonna - colonnaCarta)/3);
		
		// Distance is measured to the cell itself, not to targetCarta with its y offset; once
		// within one unit the roll becomes a physics object pushed toward -z and bloccato2 stops
		// further smoothing.
		if((arrayCarta[contCarta].transform.position - (matrice[rigaCarta, colonnaCarta]).transform.position).sqrMagnitude < 1f){
			bloccato2 = true;
			arrayCarta[contCarta].rigidbody.isKinematic = false;
			arrayCarta[contCarta].rigidbody.velocity = Vector3.zero;
			arrayCarta[contCarta].rigidbody.AddForce(-1 * Vector3.forward * velCarta, ForceMode.Impulse);
			
			PlaySuoniZController(suonoCarta);
		}
	}
	
	//disattiva laser e tasti
	private void Pool(){
		for(int i = 0; i < arrayLaser.Length; i++){
			arrayLaser[i].rigidbody.velocity = Vector3.zero;
			arrayLaser[i].transform.position = new Vector3(300,0,300);
			arrayLaser[i].particleSystem.Stop();
		}
		
		for(int i = 0; i < arrayTasti.Length; i++){
			arrayTasti[i].transform.position = new Vector3(200,0,200);
			arrayTasti[i].renderer.enabled = true;
		}
	}
	
	private void PoolCartaSpugna(){
		for(int i = 0; i < arrayCarta.Length; i++){
			// Rolls thrown into physics are made kinematic again and stripped of trigger status
			// before parking, restoring their pre-throw state.
			if(!arrayCarta[i].rigidbody.isKinematic){
				arrayCarta[i].rigidbody.velocity = Vector3.zero;
				arrayCarta[i].rigidbody.isKinematic = true;
			}
			
			arrayCarta[i].collider.isTrigger = false;
			
			arrayCarta[i].transform.position = new Vector3(500,0,500);
		}
		for(int i = 0; i < arraySpugna.Length; i++){
			arraySpugna[i].transform.position = new Vector3(400,0,400);
		}
	}
	
	//Setta i parametri in base al livello del gioco
	private void SetParamentri () {
		// Countdown defaults to 40 s and is cut to 30 s from level 4; NextLevel caps livello at 6,
		// so every reachable level has a bonus.
		contoAllaRovescia = 40f;
		
		switch(livello){
		case 1:
			bonusLivelloSuperato = 1000;
			break;
		case 2:
			bonusLivelloSuperato = 1400;
			break;
		case 3:
			bonusLivelloSuperato = 1800;
			break;
		case 4:
			bonusLivelloSuperato = 2200;
			break;
		case 5:
			bonusLivelloSuperato = 2600;
			break;
		case 6:
			bonusLivelloSuperato = 3000;
			break;
		}
		
		// Level 1 has no sponges; from level 3 lasers fire twice as often, and level 5 and above
		// share one setup.
		if (livello == 1) {
			nTasti = 2; 
			cadenzaLaser = 8f;
			attivaTelecamera = true;
			attivaSpugna = false;
			attivaCarta = true;
		}
		if (livello == 2) {
			nTasti = 2;
			cadenzaLaser = 8f;
			attivaTelecamera = true;
			attivaSpugna = true;
			attivaCarta = true;
		}
		if (livello == 3) {
			nTasti = 3;
			cadenzaLaser = 4f;
			attivaTelecamera = true;
			attivaSpugna = true;
			attivaCarta = true;
		}
		if (livello == 4) {
			contoAllaRovescia = 30f;
			nTasti = 4;
			cadenzaLaser = 4f;
			attivaTelecamera = true;
			attivaSpugna = true;
			attivaCarta = true;
		}
		if (livello >= 5) {
			contoAllaRovescia = 30f;
			nTasti = 5;
			cadenzaLaser = 4f;
			attivaTelecamera = true;
			attivaSpugna = true;
			attivaCarta = true;
		}
	}
	
	private void SpostaTelecamera () {
		if (!flagAccendiTelecamera) {
			
			Quaternion quat;
			
			// The pivot turns at 30 degrees per second; only when it exactly faces the chosen cell
			// does the lowering phase start, once per choice thanks to magnitudeNull.
			Vector3 rel = matrice[sceltaRigaTelecamera, sceltaColonnaTelecamera].transform.position - pivotTelecamera.transform.position;
			quat = Quaternion.LookRotation (rel);
			
			pivotTelecamera.transform.rotation = Quaternion.RotateTowards (pivotTelecamera.transform.rotation, quat, Time.deltaTime * 30);
			
			if (pivotTelecamera.transform.rotation == quat && !magnitudeNull) {
				magnitudeNull = true;
				flagAccendiTelecamera = true;
				targetAccendiTelecamera = new Vector3(obiettivoCamera.transform.position.x ,dimObiettivoFuoco, obiettivoCamera.transform.position.z);
				projectorObiettivoCamera.enabled = true;
				
				PlaySuoniZController(suonoTelecamera);
			}
		}
		// Independently of the turn, the target flies to above the cell at the blurred height at
		// 80 units per second and stops once within about 0.32 units.
		if(!flagAccendiTelecamera2){
			Vector3 verso = new Vector3 (matrice[sceltaRigaTelecamera, sceltaColonnaTelecamera].transform.position.x, dimObiettivoSfocato, 
			                matrice[sceltaRigaTelecamera, sceltaColonnaTelecamera].transform.position.z);	
			
			obiettivoCamera.transform.position = Vector3.MoveTowards (obiettivoCamera.transform.position, verso, Time.deltaTime * 80);
			if ((obiettivoCamera.transform.position - verso).sqrMagnitude <= 0.1) {
				flagAccendiTelecamera2 = true;
			}
		}
	}
	
	private void AccendiTelecamera() {		
		// Lowers the target to the focus height at 7 units per second; when reached, the next move
		// is delayed by tempoTelecameraAccesa and flagAccendiTelecamera2 is cleared at that new
		// time so the next choice can move the target again.
		obiettivoCamera.transform.position = Vector3.MoveTowards(obiettivoCamera.transform.position,
		                                                         targetAccendiTelecamera, 7.0f * Time.deltaTime);
		
		if (obiettivoCamera.transform.position.y <= dimObiettivoFuoco && flagAccendiTelecamera) {
			proxSpostamentoTelecamera = proxSpostamentoTelecamera + tempoTelecameraAccesa;
			flagAccendiTelecamera = false;
			StartCoroutine(FalseFlagAccendiTelecamera2());
		}
	}

	private void RuotaWackos(){
		// Turns only the yaw toward 180 degrees at 140 degrees per second; x and z rotation are
		// forced to 0.
		wackos.transform.eulerAngles = new Vector3(0,Mathf.MoveTowardsAngle(wackos.transform.eulerAngles.y, 180f, Time.deltaTime * 140),0f);
	}
	
	private IEnumerator FalseFlagAccendiTelecamera2(){		
		// A wait that works out negative ends on the next frame.
		yield return new WaitForSeconds (proxSpostamentoTelecamera - Time.time);
		flagAccendiTelecamera2 = false;
	}
	
	private IEnumerator DisattivaRenderer(int rigaCella, int colonnaCella){
		yield return new WaitForSeconds(1f);
		matrice[rigaCella,colonnaCella].renderer.enabled = false;
	}


	public void SetCade(bool cade){
		this.cade = cade;
	}
	
	public void BloccaWackos() {
		// Restarts the freeze countdown checked in GestioneTempo and MeccanicaSpugna.
		timeWackosBloccatoUpdate = timeWackosBloccato;
	}
	
	public void BloccaLancio(bool bloccato){
		this.bloccato = bloccato;
	}
	
	public void SuoniWackos(AudioClip suono) {
		wackos.audio.clip = suono;
		wackos.audio.Play();
	}

	public void PosizionaWackosInizioLivello(){
		// Start cell is the last row, middle column; for 7 columns that is column 3.
		wackos.transform.position = new Vector3(matrice[riga - 1, colonna / 2].transform.position.x, yInizialeWackos, matrice[riga - 1, colonna / 2].transform.position.z);
		wackos.transform.eulerAngles = Vector3.zero;
		posRigaWackos = riga - 1;
		posColonnaWackos = colonna / 2;
		parabolaWackos = Vector3.zero;
		wackoTargetPos = new Vector3(matrice[posRigaWackos, posColonnaWackos].transform.position.x, yInizialeWackos, matrice[posRigaWackos, posColonnaWackos].transform.position.z);
		muovi = false;

		// The cage is parked far away and kept out of physics until YouLose drops it.
		gabbia.transform.position = Vector3.one * 1000;
		gabbia.rigidbody.isKinematic = true;
	}
	
	public void NextLevel() {
		// punteggioVaria tells ResetLevel to keep the newly earned score instead of reverting to
		// punteggioPrecedente.
		punteggioVaria = true;
		punteggioPrecedente = punteggio;
		
		if (livello < 6) {
			livello ++;
		}
		ResetLevel ();
	}

	public void DecrementaPunti(){
		// decrementaPunti only goes down and is zeroed per level, so it acts as a penalty in
		// YouWin.
		decrementaPunti--;
	}
	
	public void YouWin() {
		animatorWackos.ResetTrigger("InizioSalto");
		animatorWackos.SetTrigger("Idle");
		obiettivo.particleSystem.Stop();	
		animatorBambino.SetTrigger("triggerVittoria");
		meshUomo.enabled = true;
		poofEffect.Play();
		stelleFilanti.renderer.enabled = true;
		schiuma.renderer.enabled = false;
		PoolCartaSpugna();
		
		StartCoroutine(FilantiMano());
		
		tracciaPuntatore.enabled = false;
		start = false;
		punteggioPrecedente = punteggio;
		// For level 2, 12.7 s left and two penalties: 1400 + 12 * 2 + (-2 * 2 * 10) = 1384 added
		// to the score.
		punteggio = punteggio + bonusLivelloSuperato + ((int)tempo * livello) + (decrementaPunti * livello * 10);
		guiScript.SetPunti("" + punteggio);
		StartCoroutine(WaitVittoria());
	}
	
	private IEnumerator FilantiMano(){
		yield return new WaitForSeconds(5.5f);
		stelleFilanti.renderer.enabled = false;
		stelleFilantiMano.renderer.enabled = true;
		yield return new WaitForSeconds(1.3f);
		particelleStelleFilanti.particleSystem.Play();
		yield return new WaitForSeconds(0.1f);
		PlaySuoniZController(suonoSchiuma);
		yield return new WaitForSeconds(0.1f);
		PlaySuoniZController(uomoGrida);
		yield return new WaitForSeconds(0.3f);
		SuoniWackos(wackosRisata);
	}
	
	public void YouLose(){
		// The start guard makes the loss sequence run once, even if several hazards catch the
		// character.
		if(start){
			animatorWackos.ResetTrigger("InizioSalto");
			animatorWackos.SetTrigger("Idle");
			meshUomo.enabled = true;
			PoolCartaSpugna();
			wackos.collider.isTrigger = true;
			wackos.transform.position = new Vector3 (wackos.transform.position.x, yInizialeWackos, wackos.transform.position.z);
			for(int i = 0 ; i < arrayCarta.Length; i++){
				arrayCarta[i].rigidbody.isKinematic = true;
				arrayCarta[i].collider.isTrigger = true;
			}
			tracciaPuntatore.enabled = false;
			start = false;
			flagMuoviBersaglioSconfitta = true;

			// The cage is dropped from five units above the character under physics.
			gabbia.transform.position = new Vector3(wackos.transform.position.x, wackos.transform.position.y + 5, wackos.transform.position.z);
			gabbia.rigidbody.isKinematic = false;
			PlaySuoniZController(suonoGabbia);

			// A loss resets level and score, so the next ResetLevel starts from level 1.
			livello = 1;
			punteggio = 0;
			StartCoroutine(WaitSconfitta());
		}	
	}

	private IEnumerator WaitSconfitta(){
		// After 0.5 s the character turns around angry; the lose GUI and music halving follow 3 s
		// later.
		yield return new WaitForSeconds(0.5f);
		animatorWackos.ResetTrigger("Idle");
		animatorWackos.SetTrigger("Arrabiato");
		SuoniWackos(wackosPernacchia);
		ruotaWackos = true;
		yield return new WaitForSeconds(3f);
		guiScript.HaiPerso();
		StopSottoFondi();
		PlaySuoniZController(livelloPerso);
	}
	
	private IEnumerator WaitVittoria(){
		PlaySuoniZController(suonoPoof);
		// Total wait before HaiVinto is 8.2 s, covering the tub jump, camera move and target
		// walk-off that vittoria and flagMuoviBersaglioVittoria start.
		yield return new WaitForSeconds(0.5f);
		animatorWackos.ResetTrigger("Idle");
		animatorWackos.SetTrigger("Ride");
		
		SuoniWackos(wackosRisata);
		yield return new WaitForSeconds(0.2f);
		PlaySuoniZController(suonoSalto);
		ruotaWackos = true;
		vittoria = true;
		flagMuoviBersaglioVittoria = true;
		yield return new WaitForSeconds(7.5f);
		guiScript.HaiVinto();
		StopSottoFondi();
		PlaySuoniZController(livelloSuperato);
	}
	
	public void PlaySuoniZController(AudioClip suono) {
		audio.PlayOneShot(suono);
	}	
	
	public void RestartGame() {
		livello = 1;
		ResetLevel();
	}
	
	//resetta le variabili per un nuovo livello
	public void ResetLevel() {
		// Cancels every pending timer, throw and end-of-level coroutine from the previous run so
		// none fires into the new level.
		StopAllCoroutines();
		playerScript.ResetWacko();	
		guiScript.SetTimer(0);

		// velocityVittoria is the SmoothDamp velocity for the victory jump into the tub and starts with
		// an upward kick.
		velocityVittoria = Vector3.up * 45;

		basta = true;
		puoiSaltare = true;
		lampeggio = true;
		laserPrimaVolta = true;
		
		// Hides the cell lit for the previous camera position before the whole grid is cleared
		// below.
		matrice[posRigaTelecamera, posColonnaTelecamera].renderer.enabled = false;
		
		muovi = false;
		cade = false;
		primaVolta = false;
		primaVolta2 = false;
		primaVolta3 = true;
		flagSceltaFatta = false;
		magnitudeNull = false;
		flagSpugna = false;
		flagCarta = false;
		bloccato = false;
		bloccato2 = false;
		flagMuovi = false;
		attivaTelecamera = false;
		attivaSpugna = false;
		attivaCarta = false;
		flagAccendiTelecamera = false;
		flagAccendiTelecamera2 = false;
		flagMuoviBersaglioSconfitta = false;
		flagMuoviBersaglioVittoria = false;
		ruotaWackos = false;
		vittoria = false;

		decrementaPunti = 0;
		contLaser = 0;
		colonnaCarta = 0;
		contSpugna = -1; //-1 se no parte a 1, lo porta a 2
		contCarta = -1; //-1 se no parte a 1, lo porta a 2

		// Hazards restart staggered: camera after 2 s, laser and paper after 3 s, sponge after 4
		// s.
		tempoAccensioneTelecamera = cadenzaSpostamentoTelecamera / 3;
		proxSpostamentoTelecamera = Time.time + 2f;
		proxLaser = Time.time + 3f;
		proxSpugna = Time.time + 4f;
		proxCarta = Time.time + 3f;
		
		for(int i = 0 ; i < riga ; i++) {
			for(int j = 0 ;j < colonna ; j++){
				pos[i,j] = true;
				matrice[i, j].renderer.enabled = false;
			}
		}
		
		guiScript.SetLevel(livello);
		
		// Must precede the countdown assignment, since SetParamentri sets contoAllaRovescia.
		SetParamentri();
		tempo = contoAllaRovescia;
		
		// Pool parks and re-shows the tiles before PosizionaTasti places them again.
		Pool();
		PoolCartaSpugna();
		
		PosizionaWackosInizioLivello();
		
		PosizionaTasti();
		
		tracciaPuntatore.enabled = true;
		wackos.collider.isTrigger = false;
		uomo.transform.position = posUomoIniziale;
		
		// Without NextLevel having set punteggioVaria, a retry reverts the score to its value
		// before the failed level.
		if(!punteggioVaria){
			punteggio = punteggioPrecedente;
			guiScript.SetPunti(""+punteggio);
		}
		
		tappetoGUI.gameObject.SetActive(false);
		
		// Level 1 always starts from zero score and shows the movement gesture hint.
		if (livello == 1){
			guiScript.SetPunti("0");
			punteggio = 0;
			punteggioPrecedente = 0;
			
			gestMovimento.SetActive(true);
			gestMovimento.animation.Play();
		}
		
		if (uomo.activeInHierarchy){
			// Triggers are only set when the animator is not already in the matching state, so a
			// reset does not replay the transition.
			if(!animatorUomo.GetCurrentAnimatorStateInfo(0).IsName("walk")){
				animatorUomo.SetTrigger("triggerInizio");
			}
		}
		if(!animatorBambino.GetCurrentAnimatorStateInfo(1).IsName("Stato0")){
			animatorBambino.SetTrigger("triggerIdle");
		}
		animatorWackos.ResetTrigger("InizioSalto");
		if(!animatorWackos.GetCurrentAnimatorStateInfo(0).IsName("Idle")){
			animatorWackos.SetTrigger("Idle");
		}
		
		meshUomo.enabled = false;
		stelleFilanti.renderer.enabled = false;
		stelleFilantiMano.renderer.enabled = false;
		particelleStelleFilanti.particleSystem.Stop();
		schiuma.renderer.enabled = true;
		obiettivo.particleSystem.Play();
		
		
		saltoVittoria = false;
		flagInput = true;
		start = true;
		punteggioVaria = false;

		// Restores the pose saved in Start, undoing the victory camera move.
		Camera.main.transform.position = cameraStartPos;
		Camera.main.transform.rotation = cameraStartRot;

		PlaySottoFondi();
		StopSuonoZController();
	}
}
