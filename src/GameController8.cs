/*
 * Runs one level of a clock minigame: the player swipes up and down over an object tagged
 * "Ingranaggio" to advance a minute hand, while tapping falling glasses and, from level 2, a
 * falling drop. Start caches scene objects and builds pooled props, but nothing plays until
 * ResetLevel (called directly or through RestartGame or NextLevel) sets the level parameters and
 * turns on start. Each frame, Update routes input, launches props, checks the win count and runs
 * the countdown, then drives the hands, target, opponent and camera through boolean flags. YouWin
 * and YouLose stop play and start timed coroutines that end by calling the GUI script.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameController8 : MonoBehaviour
{

	/// <summary>
	/// Launch points for the glasses; LanciaBottiglia picks one at random, and the first glass of
	/// level 1 always uses index 1, so at least two entries are needed.
	/// </summary>
	public GameObject[] posBottiglie;
	public GameObject cuscino;
	public GameObject bicchiere1;
	public GameObject bicchiere2;
	public GameObject vasca;
	public GameObject goccia;
	public GameObject pivotOra;
	public GameObject pivotMin;
	public GameObject wackos;
	public GameObject bicchierePreso;
	public GameObject bicchiereCaduto;
	public GameObject gmParticellaGoccia;
	public GameObject bersaglio;
	public GameObject svegliaHud;
	public GameObject gestSveglia;
	public GameObject gestTap;

	public AudioSource musica;
	public AudioClip wackosRisata;
	public AudioClip wackosPernacchia;
	public AudioClip livelloSuperato;
	public AudioClip livelloPerso;
	public AudioClip suonoSveglia;
	public AudioClip ticTac;
	public AudioClip suonoBicchierePreso;
	public AudioClip suonoBicchiereCaduto;
	public AudioClip suonoCanna;
	public AudioClip gocciaCade;
	public AudioClip gocciaPresa;
	public AudioClip suonoSplash;

	Animator animatorBersaglio;
	Animator animatorWackos;
	Animation animationCanna;
	Animation animationCuscino;

	/// <summary>
	/// Minimum stroke length for one swipe direction, measured in hundredths of the screen height
	/// (see StepPressedMoved).
	/// </summary>
	public float swipMin;
	/// <summary>
	/// Completed up-and-down swipes, minus one for each automatic rewind in GestioneTempo; Update
	/// compares it with swipePerVincere to decide a win.
	/// </summary>
	public int contSwipe;

	/// <summary>
	/// Inclusive bounds, in whole seconds, for the gap between glass launches; SetParametri
	/// overwrites them on every reset.
	/// </summary>
	public int cadenzaBottigliaMin;
	public int cadenzaBottigliaMax;
	public int cadenzaGocciaMin;
	public int cadenzaGocciaMax;

	/// <summary>
	/// Rigidbody drag values that ResetLevel copies onto the drop and each pooled glass.
	/// </summary>
	public int dragGoccia;
	public int dragBottiglia;

	/// <summary>
	/// The countdown length, win target and rewind interval are recomputed by SetParametri from
	/// livello, so values set in the Inspector are replaced.
	/// </summary>
	public int contoAllaRovescia;
	public int swipePerVincere;
	public int timeLancettaMinIndietro;
	public int livello;
	public int punteggio;

	public bool usoMouse;

	[HideInInspector]
	public GameObject frammenti;

	[HideInInspector]
	public ParticleSystem particellareBicchierePreso;

	[HideInInspector]
	public ParticleSystem particellareBicchiereCaduto;

	[HideInInspector]
	public ParticleSystem particellareGoccia;

	/// <summary>
	/// Pool of six glasses reused in a cycle; contBottiglia is the index of the one most recently
	/// launched.
	/// </summary>
	GameObject[] bottiglie;
	GameObject contenitoreBottiglia;
	GameObject myCuscino;
	GameObject myGoccia;
	GameObject canna;
	GameObject sveglia;
	GameObject zzz;
	GameObject antaDx;
	GameObject antaSx;
	GameObject trascina;

	guiController guiScript;

	Quaternion cameraStartRot;
	Quaternion cameraEndRot;

	Vector3 posMouseIniziale;
	Vector3 posMouseFinale;
	Vector3 posMouseIniziale2;
	Vector3 posMouseFinale2;
	Vector3 posPullCuscino;
	Vector3 posPullBottiglia;
	Vector3 posPullGoccia;
	Vector3 posVascaIniziale;
	Vector3 posRay;
	Vector3 posGoccia;	
	Vector3 rotazioneLancetta;
	Vector3 posBersaglio;
	Vector3 angBersaglio;
	Vector3 positionBersaglioCamminata;
	Vector3 cameraStartPos;
	Vector3 cameraEndPos;
	Vector3 proxRotazione;
	Vector3 proxRotazioneOra;
	Ray ray;
	Ray ray2;
	RaycastHit hitGlobale;	

	/// <summary>
	/// Lengths of the current upward and downward strokes, as percentages of the screen height.
	/// </summary>
	float lunghezzaSwipeAvanti;
	float lunghezzaSwipeIndietro;
	float myDeltaPosition;

	float proxBottiglia;
	float proxGoccia;
	float tempoLivello;
	float gradiMinuti;
	float timeLancettaMinIndietroUsato;
	float velBersaglio;

	/// <summary>
	/// Accumulated target angle of the minute hand in degrees; it is reset to 0 at the start of
	/// each level.
	/// </summary>
	float obiettivoMinuti;
	float nextRussata;

	int contBottiglia;
	int posDiLancio;

	int cadenzaBottiglia;
	int cadenzaGoccia;

	int punteggioPrecedente;

	/// <summary>
	/// The two Inizio flags mark that the next movement in that direction must record a new start
	/// point; flagSwipeA and flagSwipeI allow upward and downward strokes to be measured.
	/// </summary>
	bool flagSwipeIndietroInizio;
	bool flagSwipeAvantiInizio;
	bool flagSwipeA;
	bool flagSwipeI;

	bool start;
	bool flagAlzaBersaglio;
	bool flagBersaglioCammina;
	bool youlose;
	bool flagTelecamera;
	bool flagTelecameraIndietro;

	bool flagMinuti;
	bool flagOra;
	
	bool ruotaWackos;

	bool punteggioVaria;

	bool musicEffect;
	bool soundEffect;

	Transform ossaUomo;
	
	bool primaBottiglia;
	bool seguiBottiglia;
	bool primaCoroutine;
	bool primaGoccia;
	bool seguiGoccia;

	void Start ()
	{
		// Parking spots far from the play area; pooled objects are moved here instead of being
		// destroyed.
		posPullCuscino = new Vector3(300f, 0f, 300f);
		posPullBottiglia = new Vector3(200f, 0f, 200f);
		posPullGoccia = new Vector3(400f, 0f, 400f);

		trascina = GameObject.Find ("PrefabTrascina");
		canna = GameObject.Find ("Canna");
		contenitoreBottiglia = GameObject.Find ("ContenitoreBottiglia");
		frammenti = GameObject.Find ("Frammenti");
		sveglia = GameObject.Find ("sveglia");
		positionBersaglioCamminata = GameObject.Find ("PositionBersaglioCamminata").transform.position;
		guiScript = GameObject.Find ("GUI").GetComponent<guiController> ();
		zzz = GameObject.Find ("zZz");
		posGoccia = GameObject.Find ("PosGoccia").transform.position;
		antaDx = GameObject.Find ("anta_dx");
		antaSx = GameObject.Find ("anta_sx");
		ossaUomo = bersaglio.transform.Find ("ossa_uomo");
		animatorBersaglio = bersaglio.GetComponent<Animator> ();
		animatorWackos = wackos.GetComponent<Animator> ();

		particellareBicchierePreso = bicchierePreso.GetComponent<ParticleSystem> ();
		particellareBicchiereCaduto = bicchiereCaduto.GetComponent<ParticleSystem> ();
		particellareGoccia = gmParticellaGoccia.GetComponent<ParticleSystem> ();

		particellareBicchierePreso.Stop ();
		particellareBicchiereCaduto.Stop ();
		particellareGoccia.Stop ();

		// One cushion and one drop are created here and moved around for the rest of the game.
		myCuscino = Instantiate (cuscino, posPullCuscino, Quaternion.identity) as GameObject;
		myGoccia = Instantiate (goccia, posPullGoccia, Quaternion.identity) as GameObject;
		animationCuscino = myCuscino.animation;
		animationCuscino ["Take 001"].speed = 0.4f;
		animationCanna = canna.animation;
		animationCanna ["Take 001"].speed = 0.5f;

		sveglia.animation ["animationSveglia"].speed = 5;
		sveglia.animation.Stop ();

		antaDx.animation["animationAntaDx"].speed = 3f;
		antaSx.animation["animationAntaSx"].speed = 3f;

		// Even indexes use bicchiere1 and odd indexes use bicchiere2, so launches alternate
		// between the two prefabs.
		bottiglie = new GameObject[6];
		for (int i = 0; i < bottiglie.Length; i++) {
			if (i % 2 == 0)
			{
				bottiglie [i] = Instantiate (bicchiere1, posPullBottiglia, Quaternion.identity) as GameObject;
			}
			else
			{
				bottiglie [i] = Instantiate (bicchiere2, posPullBottiglia, Quaternion.identity) as GameObject;
			}
			bottiglie [i].transform.parent = contenitoreBottiglia.transform;
		}

		frammenti.SetActive (false);
		svegliaHud.SetActive (false);

		posVascaIniziale = vasca.transform.position;

		posBersaglio = bersaglio.transform.position;
		angBersaglio = bersaglio.transform.eulerAngles;

		cameraStartPos = Camera.main.transform.position;
		cameraStartRot = Camera.main.transform.rotation;
		cameraEndPos = GameObject.Find ("CameraEndPos").transform.position;
		cameraEndRot = GameObject.Find ("CameraEndPos").transform.rotation;

		start = false;

		// The score and level start at their base values; start stays false until ResetLevel runs.
		livello = 1;
		punteggio = 0;
		punteggioPrecedente = 0;
		
		SystemaScript systemaScript = GameObject.Find ("zSystem").GetComponent<SystemaScript>();
		musicEffect = systemaScript.ppScript.GetBool ("music",false); 
		soundEffect = systemaScript.ppScript.GetBool ("sound",false); 

		// Stored preferences mute the music source and all effect sources (controller, opponent,
		// target) by setting their volumes to zero.
		if (!musicEffect) {
			musica.audio.volume = 0f; 
		}
		if (!soundEffect) {
			wackos.audio.volume = 0f; 
			audio.volume = 0f;
			bersaglio.audio.volume = 0f;
		}

		PlaySottoFondi();

		SuoniWackos(wackosRisata);
		
		gestSveglia.animation["animSveglia"].speed = 0.6f;
		gestSveglia.SetActive(false);

		trascina.SetActive(false);
	}

	void Update ()
	{
		if(start)
		{
			// Input is ignored while timeScale is zero; the timers below depend on Time.time and
			// deltaTime, which do not advance while it is zero.
			if(Time.timeScale != 0f)
			{
				if (usoMouse)
				{
					InputMouse ();
				}
				else
				{
					InputTouch ();
				}
			}
			 
			MeccanicaBottiglia();

			// The drop only appears from level 2 onward.
			if (livello >= 2)
			{
				MeccanicaGoccia ();
			}
			
			UomoRussa ();
			
			// The win check runs before GestioneTempo in the same frame; after a win, contSwipe is
			// no longer below swipePerVincere, so the loss check cannot also fire.
			if (contSwipe >= swipePerVincere)
			{
				YouWin ();
			}
			
			GestioneTempo ();
		}

		// While the tap tutorial is active, the hand gesture tracks the falling glass vertically;
		// the first time, SpegniTap is scheduled to hide it after 2.5 s.
		if(seguiBottiglia)
		{
			gestTap.transform.position = new Vector3(gestTap.transform.position.x, bottiglie[contBottiglia].transform.position.y, gestTap.transform.position.z);

			if(primaCoroutine)
			{
				DisattivaPrimaCoroutineTutorial();
			}
		}

		if(seguiGoccia)
		{
			gestTap.transform.position = new Vector3(gestTap.transform.position.x, myGoccia.transform.position.y, gestTap.transform.position.z);
			if(primaCoroutine)
			{
				DisattivaPrimaCoroutineTutorial();
			}
		}

		if (flagMinuti)
		{
			MoveTowardsMinuti();
		}
		
		if(flagOra)
		{
			MoveTowardsOra();
		}
		
		if(flagAlzaBersaglio)
		{
			RuotaBersaglio();
		}

		if(flagBersaglioCammina)
		{
			MuoviBersaglio();
		}
		
		if (ruotaWackos)
		{
			RuotaWackos();
		}
		
		// Lerping by a fixed fraction each frame eases the camera toward its end pose; it stops
		// once the squared distance is below 1.
		if(flagTelecamera)
		{
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraEndPos, 0.7f * Time.deltaTime);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraEndRot, 0.5f * Time.deltaTime);

			if((cameraEndPos - Camera.main.transform.position).sqrMagnitude < 1f)
			{
				flagTelecamera = false;
				svegliaHud.SetActive(false);
			}
		}

		// This move has no stop condition; it runs until ResetLevel clears the flag and snaps the
		// camera back.
		if(flagTelecameraIndietro)
		{
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, cameraStartPos, 2f * Time.deltaTime);
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, cameraStartRot, 2f * Time.deltaTime);
		}
	}

	/// <summary>
	/// LateUpdate runs after the Animator has posed the bones, so this offset overrides the
	/// animated position of the body bone for as long as the loss state lasts.
	/// </summary>
	void LateUpdate()
	{
		if (youlose)
		{
			ossaUomo.localPosition = new Vector3(0f, 0.4f, -0.16f);
		}
	}

	/// <summary>
	/// ResetLevel sets primaCoroutine to true, so this schedules SpegniTap at most once per level.
	/// </summary>
	void DisattivaPrimaCoroutineTutorial()
	{
		StartCoroutine(SpegniTap());
		primaCoroutine = false;
	}

	void UomoRussa()
	{
		// Plays the target's snoring clip every 7 seconds; ResetLevel sets the first one for 4
		// seconds after the level starts.
		if(Time.time >= nextRussata)
		{
			bersaglio.audio.Play();
			nextRussata = Time.time + 7f;
		}
	}

	void PlaySottoFondi()
	{
		musica.audio.volume = 0.4f;
		if (!musicEffect) 
		{
			musica.audio.volume = 0f;
		}
		if(!musica.isPlaying)
		{
			musica.Play();
		}
	}
	
	void StopSottoFondi()
	{
		// Halves the music volume on each call, which ducks it before the win or loss jingle.
		musica.volume = musica.volume/2;
	}

	void StopSuonoZController()
	{
		audio.loop = false;
		audio.Stop();
	}

	void GestioneTempo()
	{
		// The rewind timer restarts whenever a swipe completes; if it runs out, the minute hand
		// steps back one notch and contSwipe drops by one, but only while the hand is not at zero.
		timeLancettaMinIndietroUsato -= Time.deltaTime;
		if(timeLancettaMinIndietroUsato <= 0f)
		{
			timeLancettaMinIndietroUsato = timeLancettaMinIndietro;
			if(pivotMin.transform.localEulerAngles.z >= 0.5f)
			{
				GiraLancette(-1);
				contSwipe--;
			}
		}
		tempoLivello -= Time.deltaTime;
		guiScript.SetTimer(tempoLivello);
		
		// Running out of time below the target count ends the level as a loss.
		if(tempoLivello <= 0f && contSwipe < swipePerVincere)
		{
			guiScript.SetTimer(0f);
			YouLose();
		}
	}
	
	void MeccanicaBottiglia()
	{
		if(Time.time > proxBottiglia)
		{
			// Range on ints excludes the maximum, hence the +1; with min 5 and max 6 the next
			// glass comes after 5 or 6 seconds.
			cadenzaBottiglia = UnityEngine.Random.Range(cadenzaBottigliaMin, cadenzaBottigliaMax+1);
			proxBottiglia = Time.time + cadenzaBottiglia;
			// ResetLevel sets contBottiglia to -1, so the first launch uses index 0; after index 5
			// it wraps back to 0.
			if(contBottiglia >= bottiglie.Length - 1 )
			{
				contBottiglia = 0;
			}
			else
			{
				contBottiglia++;
			}
			LanciaBottiglia();
		}
	}
	
	void LanciaBottiglia()
	{
		posDiLancio = UnityEngine.Random.Range(0, posBottiglie.Length);

		if(primaBottiglia)
		{
			posDiLancio = 1;
		}

		bottiglie[contBottiglia].transform.position = posBottiglie[posDiLancio].transform.position;
		// The random tilt is a whole number of degrees from -50 to 49, because the int overload of
		// Range is used.
		bottiglie[contBottiglia].transform.eulerAngles = new Vector3(UnityEngine.Random.Range(-50,50), 0f, 0f );
		// Turning off kinematic lets gravity drop the glass, and enabling the collider makes it
		// hittable by the tap raycast.
		bottiglie[contBottiglia].rigidbody.isKinematic = false;
		bottiglie[contBottiglia].collider.enabled = true;

		// Mostra Gesture al primo lancio (bicchiere n.2)
		if(primaBottiglia)
		{
			gestTap.SetActive(true);
			gestTap.transform.position = bottiglie[contBottiglia].transform.position;
			primaBottiglia = false;
			seguiBottiglia = true;
		}

		PlaySuoniZController(suonoBicchierePreso);
		antaDx.animation.Play ();
		antaSx.animation.Play ();
	}
	
	void MeccanicaGoccia()
	{
		if(Time.time > proxGoccia)
		{
			cadenzaGoccia = UnityEngine.Random.Range(cadenzaGocciaMin, cadenzaGocciaMax + 1);			
			proxGoccia = Time.time + cadenzaGoccia;			

			LanciaGoccia();
		}
	}
	
	void LanciaGoccia()
	{
		// There is only one drop; each launch moves it back to PosGoccia and releases it.
		myGoccia.transform.position = posGoccia;
		myGoccia.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		myGoccia.rigidbody.isKinematic = false;
		
		// Mostra Gesture al primo lancio (goccia)
		if(primaGoccia)
		{
			gestTap.SetActive(true);
			// The tutorial gesture sits 1.5 units to the left of the drop and then follows its
			// height in Update.
			gestTap.transform.position = new Vector3(myGoccia.transform.position.x - 1.5f, myGoccia.transform.position.y, myGoccia.transform.position.z);
			primaGoccia = false;
			seguiGoccia = true;
		}
		
		PlaySuoniZController(gocciaCade);
	}
	
	void RuotaBersaglio()
	{
		// Turns the target's yaw toward 230 degrees at 35 degrees per second while
		// flagAlzaBersaglio is set.
		bersaglio.transform.eulerAngles = new Vector3(bersaglio.transform.eulerAngles.x, Mathf.MoveTowards(bersaglio.transform.eulerAngles.y, 230f, 35f * Time.deltaTime), bersaglio.transform.eulerAngles.z);
	}

	void MuoviBersaglio()
	{
		bersaglio.transform.position = Vector3.MoveTowards(bersaglio.transform.position, positionBersaglioCamminata, velBersaglio * Time.deltaTime);
	}
	
	void PullCuscino()
	{
		myCuscino.transform.position = posPullCuscino;
	}
	
	void RiposizionaPentola()
	{
		vasca.transform.position = posVascaIniziale;
	}
	
	void StepClickTouchBegan()
	{
		// A tap is resolved by raycasting from the camera through the touch or mouse pixel
		// position.
		ray = Camera.main.ScreenPointToRay(CoordinateScena());
		if(Physics.Raycast(ray, out hitGlobale))
		{
			if(hitGlobale.transform.tag == "Bicchiere")
			{
				// Stopping the coroutine started by an earlier release keeps it from pulling the
				// cushion away from under the glass just caught.
				StopCoroutine("PosInizialeCuscino");
				// The cushion is placed one unit below the tapped glass and plays its animation
				// there.
				myCuscino.transform.position = new Vector3(hitGlobale.transform.position.x, hitGlobale.transform.position.y - 1, hitGlobale.transform.position.z);
				myCuscino.animation.Play();

				particellareBicchierePreso.transform.position = hitGlobale.transform.position;
				particellareBicchierePreso.Play();
				
				PlaySuoniZController(suonoBicchierePreso);
				
				// The caught glass becomes kinematic so it stops falling, and it is sent back to
				// the pool spot for reuse.
				hitGlobale.rigidbody.isKinematic = true;
				hitGlobale.transform.position = posPullBottiglia;
				hitGlobale.transform.eulerAngles = Vector3.zero;

				// Se il Tutorial è attivo spegnilo
				if(seguiBottiglia)
				{
					gestTap.SetActive(false);
					seguiBottiglia = false;
				}
			}
			
			if(hitGlobale.transform.tag == "Goccia")
			{
				StopCoroutine("PosInizialePentola");
				// The drop is caught by moving the tub one unit below it, the same way the cushion
				// catches glasses.
				vasca.transform.position = new Vector3(hitGlobale.transform.position.x, hitGlobale.transform.position.y - 1, hitGlobale.transform.position.z);
				
				particellareGoccia.transform.position = hitGlobale.transform.position;
				particellareGoccia.Play();
				
				PlaySuoniZController(gocciaPresa);
				
				hitGlobale.rigidbody.isKinematic = true;
				hitGlobale.transform.position = posPullGoccia;
				hitGlobale.transform.eulerAngles = Vector3.zero;

				// Se il Tutorial è attivo spegnilo
				if(seguiGoccia)
				{
					gestTap.SetActive(false);
					seguiGoccia = false;
				}
			}
		}
	}

	void StepPressedMoved()
	{
		// Each stroke is measured only while the ray hits the "Ingranaggio" object; the length
		// checks below still run on frames that miss it.
		ray2 = Camera.main.ScreenPointToRay(CoordinateScena());
		
		if(Physics.Raycast(ray2, out hitGlobale))
		{
			if(hitGlobale.transform.tag == "Ingranaggio")
			{	
				// Only the sign of myDeltaPosition is used: touch gives the pixel delta, while
				// mouse input compares the normalized position with the value stored on the
				// previous call.
				if(Input.touchCount>0){
					myDeltaPosition = Input.GetTouch(0).deltaPosition.y;
					posMouseFinale = CoordinateScenaNormalizzate();
				}else{
					float tmpPosMouseFinaleY = posMouseFinale.y;
					posMouseFinale = CoordinateScenaNormalizzate();
					myDeltaPosition = posMouseFinale.y - tmpPosMouseFinaleY;
				}
				
				if(myDeltaPosition > 0f && flagSwipeA)
				{
					// At a reversal, the Inizio flag makes the current point the new stroke start
					// and re-arms the opposite direction.
					if (flagSwipeAvantiInizio)
					{
						posMouseIniziale = posMouseFinale;
						flagSwipeAvantiInizio = false;
						flagSwipeIndietroInizio = true;
					}
					
					lunghezzaSwipeAvanti = (posMouseFinale.y - posMouseIniziale.y) * 100;
				}
				
				if(myDeltaPosition < 0f && flagSwipeI)
				{	
					if (flagSwipeIndietroInizio)
					{
						posMouseIniziale = posMouseFinale;
						flagSwipeIndietroInizio = false;
						flagSwipeAvantiInizio = true;
					}
					
					lunghezzaSwipeIndietro = (posMouseIniziale.y - posMouseFinale.y) * 100;
				}
			}
		}
		
		// Once a stroke passes swipMin, that direction is locked and the other one opened, so a
		// count needs one stroke each way.
		if(lunghezzaSwipeIndietro > swipMin)
		{
			flagSwipeI = false;
			flagSwipeA = true;
		}

		if(lunghezzaSwipeAvanti > swipMin)
		{
			flagSwipeA = false;
			flagSwipeI = true;
		}
		
		// After any stroke longer than 5, the cushion and tub are parked, so the player cannot
		// swipe and catch at the same time.
		if(lunghezzaSwipeAvanti > 5f || lunghezzaSwipeIndietro > 5f)
		{
			PullCuscino();
			RiposizionaPentola();	
		}
		
		// Example with swipMin 20: dragging up a quarter of the screen gives 25, which locks
		// upward strokes; dragging down 0.21 of the screen gives 21, and both being above 20
		// counts one swipe.
		if((lunghezzaSwipeAvanti > swipMin) && (lunghezzaSwipeIndietro > swipMin))
		{
			GiraLancette(1);
			contSwipe++;
			timeLancettaMinIndietroUsato = timeLancettaMinIndietro;
			lunghezzaSwipeAvanti = 0;
			lunghezzaSwipeIndietro = 0;
			flagSwipeIndietroInizio = true;
			flagSwipeAvantiInizio = true;
			// After a count, the direction being dragged is locked again, so the next count needs
			// a fresh stroke in the opposite direction.
			if (myDeltaPosition>0f){
				flagSwipeA = false;
				flagSwipeI = true;
			}
			if (myDeltaPosition<0f){
				flagSwipeI = false;
				flagSwipeA = true;
			}
		}
	}
	
	void StepEnded()
	{
		// Releasing clears the partial strokes, so a swipe has to be finished within one press.
		lunghezzaSwipeAvanti = 0;
		lunghezzaSwipeIndietro = 0;
		flagSwipeIndietroInizio = true;
		flagSwipeAvantiInizio = true;
		flagSwipeA = true;
		flagSwipeI = true;
		
		// The tub and cushion are sent back 0.5 s after release, through coroutines that a new tap
		// on a prop can cancel by name.
		if(vasca.transform.position != posVascaIniziale)
		{
			StartCoroutine("PosInizialePentola");
		}
		
		if (myCuscino.transform.position != posPullCuscino)
		{
			StartCoroutine("PosInizialeCuscino");
		}
	}
	
	IEnumerator PosInizialeCuscino()
	{
		yield return new WaitForSeconds(0.5f);
		myCuscino.transform.position = posPullCuscino;
	}
	
	IEnumerator PosInizialePentola()
	{
		yield return new WaitForSeconds(0.5f);
		vasca.transform.position = posVascaIniziale;
	}

	void InputTouch ()
	{
		// Only the first touch is read, and each phase is routed to the same step methods used by
		// mouse input.
		if(Input.touchCount>0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				StepClickTouchBegan();
			}
		}

		if (Input.touchCount > 0) 
		{
			if (Input.GetTouch (0).phase == TouchPhase.Moved) 
			{
				StepPressedMoved ();
			}
		}

		if (Input.touchCount > 0) 
		{
			if (Input.GetTouch (0).phase == TouchPhase.Ended) 
			{
				StepEnded ();
			}
		}
	}

	void InputMouse()
	{
		if(Input.GetMouseButtonDown(0))
		{
			StepClickTouchBegan();
		}
		
		// While the button is held, StepPressedMoved runs every frame, including the frame of the
		// press.
		if (Input.GetMouseButton(0)) 
		{
			StepPressedMoved();
		}
		
		if (Input.GetMouseButtonUp(0)) 
		{
			StepEnded();
		}
	}
	
	void GiraLancette(int segno)
	{
		// The tick sound is delayed by 0.1 s through RitardaSuonoLancette.
		StartCoroutine(RitardaSuonoLancette());
		flagMinuti = true;
		// segno is +1 for a completed swipe and -1 for a rewind; the target moves by one notch of
		// gradiMinuti degrees.
		obiettivoMinuti += segno*gradiMinuti;
		proxRotazione = new Vector3(0f, 0f, obiettivoMinuti);
		
		// Animazioni del Bersaglione e della Canna
		if(segno > 0)
		{
			animationCanna.Play();
			animatorWackos.SetTrigger("TestataGavettone");
			PlaySuoniZController(suonoCanna);
		}
	}

	IEnumerator RitardaSuonoLancette()
	{
		yield return new WaitForSeconds(0.1f);
		PlaySuoniZController(ticTac);
	}

	void MoveTowardsMinuti()
	{
		// Turns the minute hand toward the target at 100 degrees per second, taking the shortest
		// way around the circle.
		pivotMin.transform.eulerAngles = new Vector3(pivotMin.transform.eulerAngles.x,pivotMin.transform.eulerAngles.y,
		                                             Mathf.MoveTowardsAngle(pivotMin.transform.eulerAngles.z, proxRotazione.z, 100f*Time.deltaTime));
		
		// When the hand reaches the target, it is snapped exactly onto it and the motion flag is
		// cleared.
		if(Mathf.Approximately(pivotMin.transform.eulerAngles.z,proxRotazione.z)){
			flagMinuti = false;
			pivotMin.transform.eulerAngles = new Vector3(pivotMin.transform.eulerAngles.x,pivotMin.transform.eulerAngles.y,proxRotazione.z);
		}
	}
	
	void MoveTowardsOra()
	{
		// The hour hand moves at 20 degrees per second and keeps following proxRotazioneOra for as
		// long as flagOra stays set.
		pivotOra.transform.eulerAngles = new Vector3(pivotOra.transform.eulerAngles.x,pivotOra.transform.eulerAngles.y,
		                                             Mathf.MoveTowardsAngle(pivotOra.transform.eulerAngles.z, proxRotazioneOra.z, 20f*Time.deltaTime));
	}
	
	Vector3 CoordinateScena()
	{
		if(Input.touchCount > 0)
		{
			// Returns pixel coordinates, as required by ScreenPointToRay.
			return new Vector3(Input.touches[0].position.x, Input.touches[0].position.y , 0f);
		}
		else
		{		
			return Input.mousePosition; 
		}
	}
	
	Vector3 CoordinateScenaNormalizzate()
	{
		if(Input.touchCount>0){
			// Returns the position as a fraction of the screen size, from 0 to 1 on each axis.
			return new Vector3(Input.touches[0].position.x/Screen.width, Input.touches[0].position.y/Screen.height , 0f);
		}else{
			return new Vector3(Input.mousePosition.x/Screen.width, Input.mousePosition.y/Screen.height , 0f);
		}
		
	}

	void YouWin()
	{		
		bersaglio.audio.Stop();
		
		// A win advances the hour hand by 30 degrees (one hour) and sets the minute target to a
		// full turn.
		proxRotazioneOra = new Vector3(0f, 0f, pivotOra.transform.eulerAngles.z + 30);
		proxRotazione = new Vector3(0f, 0f, 360);
		
		zzz.SetActive(false);
		flagOra = true;
		start = false;
		punteggioPrecedente = punteggio;
		
		int bonus=0;
		// Levels 1 to 6 give a bonus from 1000 to 3000 in steps of 400; any other level gives 0.
		switch(livello)
		{
		case 1:
			bonus = 1000;
			break;
		case 2:
			bonus = 1400;
			break;
		case 3:
			bonus = 1800;
			break;
		case 4:
			bonus = 2200;
			break;
		case 5:
			bonus = 2600;
			break;
		case 6:
			bonus = 3000;
			break;
		}
		
		// The cast applies to tempoLivello before the multiplication: with 20.7 s left on level 2
		// this adds 20*2+1400 = 1440.
		punteggio += (int)tempoLivello*livello+bonus;
		
		guiScript.SetPunti(""+punteggio);
		PulleRestartOggetti();
		StartCoroutine(RitardaSuonoSveglia());
		StartCoroutine(WaitNSecond(true));
	}
	
	IEnumerator RitardaSuonoSveglia()
	{
		// After 1.3 s the opponent laughs; 0.3 s later the alarm clock animates and its ring loops
		// on this object's source until StopSuonoZController.
		yield return new WaitForSeconds(1.3f);
		SuoniWackos(wackosRisata);
		yield return new WaitForSeconds(0.3f);
		sveglia.animation.Play();
		audio.clip = suonoSveglia;
		audio.loop = true;
		audio.Play();
	}
	
	public void YouLose()
	{
		bersaglio.audio.Stop();
		// A loss resets the level to 1 and the score to 0.
		livello = 1;
		punteggio = 0;
		start = false;
		youlose = true;
		
		PulleRestartOggetti();

		StartCoroutine(RitardaPernacchia());
		// With time still left, the loss plays the full animated sequence; when time has run out,
		// the GUI and sound react at once.
		if(tempoLivello > 0)
		{
			zzz.SetActive(false);
			StartCoroutine(WaitNSecond(false));
		}
		else
		{
			guiScript.HaiPerso();
			StopSottoFondi();
			PlaySuoniZController(livelloPerso);
		}
	}
	
	IEnumerator RitardaPernacchia()
	{
		yield return new WaitForSeconds(0.5f);
		SuoniWackos(wackosPernacchia);
	}
	
	IEnumerator WaitNSecond(bool vittoria)
	{	
		// Win timeline: 1 s, victory trigger, 0.4 s, camera moves, target turns, walks at 3.38 s
		// for 0.3 s, walks again 6 s later, and the GUI is called 4 s after that, about 15 s in
		// total. A loss reaches the GUI after 4.4 s.
		if(vittoria)
		{
			yield return new WaitForSeconds(1f);
			animatorBersaglio.SetTrigger("triggerVittoria");
		}
		else
		{
			ruotaWackos = true;
			animatorWackos.SetTrigger("Arrabiato");
			animatorBersaglio.SetTrigger("triggerSconfitta");
		}
		
		yield return new WaitForSeconds(0.4f);
		
		flagTelecamera = true;
		
		if(vittoria)
		{
			flagAlzaBersaglio = true;
			yield return new WaitForSeconds(3.38f);
			flagBersaglioCammina = true;
			yield return new WaitForSeconds(0.3f);
			flagBersaglioCammina = false;
			yield return new WaitForSeconds(6f);
			flagBersaglioCammina = true; 
			animatorWackos.SetTrigger("Ride");
			// The opponent is turned to face the scene, the camera returns, the alarm stops, and
			// the target speeds up to 5 for its exit walk.
			animatorWackos.transform.eulerAngles = new Vector3(-50f, 180f, 0f);
			flagTelecameraIndietro = true;
			StopSuonoZController();
			sveglia.animation.Stop();
			SuoniWackos(wackosRisata);
			velBersaglio = 5f;
		}
		
		yield return new WaitForSeconds(4f);
		
		StopSottoFondi();
		if(vittoria)
		{
			guiScript.HaiVinto();
			PlaySuoniZController(livelloSuperato);
		}
		else
		{
			guiScript.HaiPerso();
			PlaySuoniZController(livelloPerso);
		}
	}

	void PulleRestartOggetti()
	{
		// Parks every prop and makes each one kinematic; glass colliders are disabled so parked
		// glasses cannot be tapped.
		PullCuscino();
		RiposizionaPentola();
		for (int i = 0; i < bottiglie.Length; i++)
		{
			bottiglie[i].rigidbody.isKinematic = true;
			bottiglie[i].transform.position = posPullBottiglia;
			bottiglie[i].transform.eulerAngles = new Vector3(0f, 0f, 0f);
			bottiglie[i].collider.enabled = false;
		}
		myGoccia.rigidbody.isKinematic = true;
		myGoccia.transform.position = posPullGoccia;
		myGoccia.transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}

	void SetParametri()
	{
		// Example: level 1 gives 60 s, 12 swipes, a 7 s rewind and 5–6 s between glasses; level 4
		// gives 51 s, 32 swipes, 4 s and 4–5 s; level 6 gives 45 s, 48 swipes, 2 s and 2–3 s.
		contoAllaRovescia = 63 - livello*3;
		
		if (livello==1)
		{
			swipePerVincere = 12;
		}
		else
		{
			swipePerVincere = 8*livello;
		}
		
		timeLancettaMinIndietro = 8 - livello;
		
		if(livello > 3)
		{
			cadenzaBottigliaMax = 9 - livello;
			cadenzaBottigliaMin = 8 - livello;
		}
		else
		{
			cadenzaBottigliaMax = 7 - livello;
			cadenzaBottigliaMin = 6 - livello;
		}
	}
	
	void RuotaWackos()
	{
		// Spins the opponent's yaw toward 180 degrees at 300 degrees per second, while keeping its
		// pitch at -40.
		wackos.transform.eulerAngles = new Vector3(-40f, Mathf.MoveTowardsAngle(wackos.transform.eulerAngles.y, 180f, Time.deltaTime*300f),0f);
	}

	public void NextLevel()
	{
		// punteggioVaria tells ResetLevel to keep the current score instead of restoring the
		// previous one; the level is capped at 6.
		punteggioVaria = true;
		punteggioPrecedente = punteggio;
		
		if(livello < 6)
		{
			livello++;
		}
		
		ResetLevel();
	}
	
	public void SuoniWackos(AudioClip clip)
	{
		wackos.audio.clip = clip;
		wackos.audio.Play();
	}
	
	public void PlaySuoniZController(AudioClip clip)
	{
		// PlayOneShot lets effects overlap on this object's source without changing its clip, so a
		// looping alarm set as its clip is not replaced.
		audio.PlayOneShot(clip);
	}

	public void RestartGame()
	{
		livello = 1;
		ResetLevel();
	}

	public void ResetLevel()
	{
		// Stopping every coroutine first keeps a pending win or loss sequence from acting on the
		// new level.
		StopAllCoroutines();

		gestSveglia.SetActive(false);
		trascina.SetActive(false);
		gestTap.SetActive(false);

		primaCoroutine = true;

		// Riporta le bool dei tutorial a false
		seguiBottiglia = false;
		seguiGoccia = false;
		primaGoccia = false;
		primaBottiglia = false;

		// Level 1 shows the swipe tutorial for 2.5 s and marks the first glass for the tap
		// gesture; level 2 marks the first drop.
		if(livello == 1)
		{
			primaBottiglia = true;
			// Tutorial di Lancetta e Trascina
			gestSveglia.SetActive(true);
			trascina.SetActive(true);
			
			StartCoroutine(SpegniGestSveglia());
		}

		if(livello == 2)
		{
			primaGoccia = true;
		}
		
		zzz.SetActive(true);
		svegliaHud.SetActive(true);
		
		frammenti.SetActive(false);

		particellareBicchierePreso.Stop ();
		particellareBicchiereCaduto.Stop ();
		particellareGoccia.Stop ();
		
		sveglia.animation.Stop();
		PulleRestartOggetti();
		proxRotazione = Vector3.zero;
		proxRotazioneOra = Vector3.zero;
		obiettivoMinuti = 0;
		
		lunghezzaSwipeAvanti = 0;
		lunghezzaSwipeIndietro = 0;
		contSwipe = 0;
		myDeltaPosition = 0;
		
		// The first increment in MeccanicaBottiglia brings this to index 0; the first glass falls
		// 3 s in and the first drop 5 s in.
		contBottiglia = -1;
		proxBottiglia = Time.time + 3;
		
		proxGoccia = Time.time + 5;
		
		velBersaglio = 3.5f;
		
		nextRussata = Time.time + 4;
		
		flagMinuti = false;
		flagOra = false;
		flagAlzaBersaglio = false;
		flagBersaglioCammina = false;
		youlose = false;
		flagTelecamera = false;
		flagTelecameraIndietro = false;
		
		ruotaWackos = false;

		flagSwipeA = true;
		flagSwipeI = true;
		flagSwipeIndietroInizio = true;
		flagSwipeAvantiInizio = true;

		start = true;

		myGoccia.rigidbody.drag = dragGoccia;
		for (int i = 0; i < bottiglie.Length; i++)
		{
			bottiglie[i].rigidbody.drag = dragBottiglia;
		}
		
		SetParametri ();
		
		pivotMin.transform.localEulerAngles = Vector3.zero;
		// The hour hand starts at a random whole hour from 0 to 10 (Range excludes 11), times 30
		// degrees.
		pivotOra.transform.localEulerAngles = new Vector3(0f,0f,UnityEngine.Random.Range(0,11)*30);
		
		// This is integer division: 12 swipes give 30 degrees per notch, and 16 give 22.
		gradiMinuti = 360 / swipePerVincere;
		rotazioneLancetta = new Vector3(0f,0f,gradiMinuti);
		
		tempoLivello = contoAllaRovescia;
		timeLancettaMinIndietroUsato = timeLancettaMinIndietro;
		
		guiScript.SetTimer(tempoLivello);
		guiScript.SetLevel(livello);
		
		// A reset not reached through NextLevel restores the score saved at the last win or level
		// change; level 1 always starts from zero.
		if(!punteggioVaria)
		{
			punteggio = punteggioPrecedente;
			guiScript.SetPunti(""+punteggio);
		}
		if(livello == 1)
		{
			guiScript.SetPunti("0");
			punteggio = 0;
			punteggioPrecedente = 0;
		}
		
		StartCoroutine(WaitWac());
		
		wackos.transform.eulerAngles = Vector3.zero;
		
		// The idle trigger is set only when the target is not already in that state, and stale win
		// or loss triggers are cleared.
		if(!animatorBersaglio.GetCurrentAnimatorStateInfo(0).IsName("Sdraiato"))
		{
			animatorBersaglio.SetTrigger("triggerIdle");
		}
		animatorBersaglio.ResetTrigger("triggerVittoria");
		animatorBersaglio.ResetTrigger("triggerSconfitta");
		
		bersaglio.transform.position = posBersaglio;
		bersaglio.transform.eulerAngles = angBersaglio;
		
		Camera.main.transform.position = cameraStartPos;
		Camera.main.transform.rotation = cameraStartRot;
		
		punteggioVaria = false;
		PlaySottoFondi();
		StopSuonoZController();
	}
	
	IEnumerator WaitWac()
	{
		// Fires the opponent's "Idle" trigger, then 0.1 s later clears a bool parameter of the
		// same name.
		animatorWackos.SetTrigger("Idle");
		yield return new WaitForSeconds(0.1f);
		animatorWackos.SetBool("Idle", false);
	}

	IEnumerator SpegniGestSveglia()
	{
		// Hides the swipe tutorial and the drag hint 2.5 s after a level 1 start, unless
		// ResetLevel stops it first.
		yield return new WaitForSeconds(2.5f);

		gestSveglia.SetActive(false);
		trascina.SetActive(false);
	}

	IEnumerator SpegniTap()
	{
		// Ends the tap tutorial for both the glass and the drop 2.5 s after it is scheduled, even
		// if the player has not tapped.
		yield return new WaitForSeconds(2.5f);

		seguiBottiglia = false;
		seguiGoccia = false;
		gestTap.SetActive(false);
	}


}
