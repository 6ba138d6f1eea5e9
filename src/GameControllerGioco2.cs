/*
 * Runs a Unity minigame: the player tilts the device, or uses the Horizontal axis, to tip a box so
 * pooled powder objects drop out of it, and taps sparks that light up at random intervals. Start
 * builds a pool of 40 powder objects, turns off every spark, reads the music and sound settings
 * and starts the background sounds. ResetLevel, reached through RestartGame or NextLevel, has
 * Livello push the level's values in through SetParametri, resets powder and sparks and sets
 * inizia. While inizia is true, Update drives the timer, input, the box and the sparks. A timeout,
 * a spark countdown running out, or the counters raised by Riempi and Fuori end the level via
 * FineLivello and start a win or game-over coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameControllerGioco2 : MonoBehaviour
{

    guiController guiScript;

    /// <summary>
    /// Each spark needs a collider and a particle system; particleScintilla holds their particle
    /// systems at the same indices.
    /// </summary>
    public GameObject[] scintille;
    public GameObject ragazza;
    public GameObject talco;
    public GameObject scatola;
    public GameObject wackos;
    public GameObject talcoCapelli;
    public GameObject talcoSuiCapelli;
    public GameObject gestAcc;
    public GameObject gestTap;	// il gesture tap
    public AudioClip ragazzaRide;
    public AudioClip suonoScintilla;
    public AudioClip suonoLavatrice;
    public AudioClip suonoPhon;
    public AudioClip wackosRisata;
    public AudioClip wackosArrabbiato;
    public AudioClip livelloSuperato;
    public AudioClip livelloPerso;
    public AudioClip ragazzaSospettosa;
    public AudioClip ragazzaSpaventata;


	/// <summary>
	/// Seconds to wait before the next spark; it is rerolled with the int Random.Range, so it falls
	/// in [frequenzaMin, frequenzaMax) and never equals frequenzaMax.
	/// </summary>
	public int frequenza;
	public int frequenzaMin;
	public int frequenzaMax;
	public int tapSpegnimentoScintilla;
	public int contoAllaRovesciaScintilla;
    /// <summary>
    /// Target count for riempito: at timeout, a value from limiteTalcoDentro to limiteTalcoDentro +
    /// to wins. It also sets the scale of the progress bar in Start.
    /// </summary>
    public int limiteTalcoDentro;
    public int limiteTalcoFuori;
	public int tempoGioco;
    [HideInInspector]													     
    public int livello;


	/// <summary>
	/// Margin above limiteTalcoDentro; Riempi calls Sconfitta once riempito goes past
	/// limiteTalcoDentro + to.
	/// </summary>
	public float to;
	/// <summary>
	/// Dead zone for movimento: inside ±tolleranzaAcc the box turns back upright and drops nothing.
	/// The value is also the starting delay between drops in GeneraTalco.
	/// </summary>
	public float tolleranzaAcc;
	[HideInInspector]
	public float myTime;
	[HideInInspector]
	public float timeRiferimento; 
	public bool usaAccelerometro;
	[HideInInspector]
	public bool inizia;	// Per  far partire il gioco
	public int punteggio;	
	public int punteggioTot;
    
	[HideInInspector]
	public Vector3 pullTalco;
	
	[HideInInspector]	
	public Animator animatorWackos;	
	
	/// <summary>
	/// Ring buffer of pooled powder objects; contTalco is the next one to release and wraps through
	/// VerificaTalco. Once all 40 are used, the oldest is reused even if it is still falling.
	/// </summary>
	private GameObject[] talchi;
	private ParticleSystem[] particleScintilla;	// è una per ogni scintilla
 	private AudioSource[] suoniPrincipali;
	
    private GameObject contenitoreTalco;
    private GameObject tocca;   // tutorial del tap
    private GameObject inclina; // tutorial dell'accelerometro

	private GameController2Gioco2 gm2;
	private Livello livelloGioco;
    private RaycastHit other;
    private Ray rayInput;
    
    private Vector3 angoloScatolo, posScatolaSx, posScatolaDx, posCuboBarra;
    private Vector3 dimBarraCuboIniziale;
    
    private Contatore contatoreScintilla;

    /// <summary>
    /// riempito and talcoFuori are reset in ResetTalco. parametroPunteggio arrives from Livello
    /// through SetParametri and scales both score formulas.
    /// </summary>
    private int scintillaScelta, tapEseguiti, contTalco, punteggioPrecedente, punteggioScintilla,riempito, talcoFuori, parametroPunteggio;
    
    /// <summary>
    /// avantiScintilla true means no spark is lit and the next may light. siSporge records whether
    /// Wackos was last sent to SiSporge, so each trigger fires once per change of tilt.
    /// </summary>
    private bool avantiScintilla, nessunMovimento, flagLimitaTempo,punteggioVaria,phonInMano,scintilleAccese,musicEffect,soundEffect, flagGestAcc, tapPrimaVolta, siSporge;
    
    private float rateo, nextTalco, nextAcc, movimento,rapportoBarra,timerTalco;

	void Start ()
	{
        usaAccelerometro = true;
        guiScript = GameObject.Find("GUI").GetComponent<guiController>();
        tocca = GameObject.Find("PrefabTocca");
        inclina = GameObject.Find("PrefabInclina");
        tocca.SetActive(false);
        inclina.SetActive(false);
        particleScintilla = new ParticleSystem[scintille.Length];
		for (int i = 0;i < scintille.Length;i++)
			{
				scintille[i].collider.enabled = false;
				particleScintilla[i] = scintille[i].particleSystem;
				particleScintilla[i].enableEmission = false;				
			}
        // Converts a count into a bar percentage: with limiteTalcoDentro 50, each unit adds 2, and
        // the bar reads 100 at 50.
        rapportoBarra = 100f / limiteTalcoDentro;
		inizia = false;	
		contenitoreTalco = GameObject.Find("ContenitoreTalco");
		pullTalco = new Vector3 (300,0,300);
		talchi = new GameObject[40];
		for (int i = 0; i < talchi.Length; i++)
			{
				talchi[i] = Instantiate(talco,pullTalco,Quaternion.identity) as GameObject;				
				talchi[i].rigidbody.isKinematic = true; 			
				talchi[i].transform.parent = contenitoreTalco.transform;
			}
		contTalco = 0;
		// Drop points 0.7 units to either side of the box centre, taken once from the box's
		// position at start.
		posScatolaDx = new Vector3(scatola.transform.position.x + 0.7f,scatola.transform.position.y,scatola.transform.position.z);
		posScatolaSx = new Vector3(scatola.transform.position.x - 0.7f,scatola.transform.position.y,scatola.transform.position.z);
		animatorWackos = wackos.GetComponent<Animator>();
		gm2 = GetComponent<GameController2Gioco2>();		
		livelloGioco = GetComponent<Livello>();	
		livello = 1;
		punteggioPrecedente = 0;
		punteggioScintilla = 0;
        SystemaScript s = GameObject.Find("zSystem").GetComponent<SystemaScript>();
        musicEffect = s.ppScript.GetBool("music", false);
        soundEffect = s.ppScript.GetBool("sound", false);
        // Later code relies on this order: the music setting mutes index 2, and the sound setting
        // mutes indices 0 and 1.
        suoniPrincipali = GetComponentsInChildren<AudioSource>();
	    if (!musicEffect)
            suoniPrincipali[2].volume = 0;
        if (!soundEffect)
        {
            suoniPrincipali[0].volume = 0;
            suoniPrincipali[1].volume = 0;
            gm2.lavatrice.audio.volume = 0;
            wackos.audio.volume = 0;
            audio.volume = 0;
        }
        gm2.lavatrice.audio.clip = suonoLavatrice;
        PlaySottoFondi();
        SuoniWackos(wackosRisata);
		animatorWackos.SetTrigger("Ride");
	}

	/// <summary>
	/// The camera zoom check sits outside the inizia test, so after a timed-out win it keeps
	/// zooming on each frame while the camera is still closer than z -3.8.
	/// </summary>
	void Update ()
	{
		if (inizia)
		{
			GestioneTempo();
			// Input is skipped while paused. Time.deltaTime is 0 when timeScale is 0, so the timer
			// does not advance then either.
			if (Time.timeScale != 0)
                InputGame();
			MeccanicaScatola();	
			MeccanicaScintille();			
		}
		if(myTime > timeRiferimento && riempito >= limiteTalcoDentro && riempito <= limiteTalcoDentro + to)
			if(Camera.main.transform.position.z > -3.8)
				gm2.ZoomCamera(false);
	}

    /// <summary>
    /// Waits while the girl's animator is moving toward the Phon state, then starts the dryer
    /// animation and plays its sound 0.2 s later.
    /// </summary>
    IEnumerator AspettaRagazza()
    {
        while (gm2.animatorRagazza.GetNextAnimatorStateInfo(0).IsName("Phon"))
            yield return new WaitForEndOfFrame();
        gm2.animatorPhon.SetTrigger("prendiPhon");
        yield return new WaitForSeconds(0.2f);
        PlaySuoniZController(suonoPhon, false);
    }
      
    void StopSuonoZController()
    {
        audio.loop = false;
        audio.Stop();
    }

	void StopSottoFondi()
	{
	    // Halves every background source from index 1 on and stops the washing machine; index 0 is
	    // left as it is.
	    for (int i = 1; i < suoniPrincipali.Length; i++)
	        suoniPrincipali[i].volume = (suoniPrincipali[i].volume/2);
		gm2.lavatrice.audio.Stop();
	}

	/// <summary>
	/// Each pass sets the volume to 0.4 and then zeroes the muted channels again, so PlaySottoFondi
	/// does not override the player's sound settings.
	/// </summary>
	void PlaySottoFondi()
	{
        for (int i = 1; i < suoniPrincipali.Length; i++)
        {
            suoniPrincipali[i].audio.volume = 0.4f;
            if (!soundEffect)
                DisattivaVolume(false);
            if (!musicEffect)
                DisattivaVolume(true);
            if (!suoniPrincipali[i].isPlaying)
                suoniPrincipali[i].Play();
        }
	}

    void DisattivaVolume(bool musica)
    {
        if (musica)
            suoniPrincipali[2].volume = 0;
        else
            suoniPrincipali[1].volume = 0;
    }

	void GestioneTempo()
	{
        myTime += Time.deltaTime;
        guiScript.SetTimer(timeRiferimento - myTime);
	    // With 7 seconds or less left, the teeth-brushing trigger is cleared.
	    if (timeRiferimento - myTime <= 7)
	        gm2.animatorRagazza.ResetTrigger("triggerLavaDenti");
        // On level 1 the tilt tutorial is hidden once 5 seconds have passed; flagGestAcc makes
        // this happen only once.
        if (livello == 1 && myTime >= 5 && flagGestAcc)
        {
            gestAcc.SetActive(false);
            inclina.SetActive(false);
            flagGestAcc = false;
        }
		// Timeout: a riempito inside the target window wins. Any other value sends the game back
		// to level 1 and shows game over after 4 s.
		if (myTime > timeRiferimento)
		{
			ResetScintilla();
		    guiScript.SetTimer(0);
		    gm2.animatorPhon.enabled = true;
            StartCoroutine(AspettaRagazza());
            phonInMano = true;
			gm2.animatorRagazza.ResetTrigger("triggerRitornaIdle");
			gm2.animatorRagazza.ResetTrigger("triggerGiraLentamente");
			gm2.animatorRagazza.SetTrigger("prendiPhon");
            if (riempito >= limiteTalcoDentro && riempito <= limiteTalcoDentro + to)
			{
				gm2.animatorRagazza.SetTrigger("triggerWin");
				gm2.animatorPhon.SetTrigger("triggerWin");
		        StartCoroutine(WaitForEndOfAnimation());
                guiScript.SetPunti(punteggio.ToString()); // aggiornato solo in caso di vittoria
			}
			else
			    {
                    livello = 1;
			        StartCoroutine(WaitGameOver(4.0f));
			    }
            FineLivello();			
		}		
		// Scores once, on the first frame riempito reaches the target. Example: parametroPunteggio
		// 2, 30 s left, punteggioScintilla 12 adds 1400 + 4*2*30 + 12 = 1652. A parametroPunteggio
		// outside 1 to 6 gives a base of 0.
		if (riempito >= limiteTalcoDentro && !flagLimitaTempo)
		{					
			punteggioPrecedente = punteggio;
            int puntiBase = 0;
            switch (parametroPunteggio)
            {
                case 1:
                    puntiBase = 1000;
                    break;
                case 2:   
                    puntiBase = 1400;
                    break;
                case 3:
                    puntiBase = 1800;
                    break;
                case 4:                                  
                    puntiBase = 2200;   
                    break;
                case 5:        
                    puntiBase = 2600;
                    break;
                case 6:    
                    puntiBase = 3000;
                    break;
            }		    
            punteggio = punteggio +puntiBase + 4*parametroPunteggio*(int)(timeRiferimento-myTime) + punteggioScintilla;     
			flagLimitaTempo = true;			
	        // With 15 or more seconds left, the clock is cut so the round ends 10 s after the
	        // target is met. Until then, pouring past limiteTalcoDentro + to still loses through
	        // Riempi.
	        if (timeRiferimento - myTime >= 15)
	        {
	            gm2.animatorRagazza.ResetTrigger("triggerLavaDenti");
				timeRiferimento = 10;
				myTime = 0;
			}
		}
	}

    /// <summary>
    /// phonInMano is true only on the timeout path, so the laugh clip plays only after a loss from
    /// Sconfitta.
    /// </summary>
    IEnumerator WaitGameOver(float seconds)
    {
        animatorWackos.SetTrigger("Idle");
        ResetTrigger();
        yield return new WaitForSeconds(0.6f);
        if (!phonInMano)
            PlaySuoniZController(ragazzaRide, false);
        SuoniWackos(wackosArrabbiato);
        animatorWackos.ResetTrigger("Idle");
        animatorWackos.SetTrigger("Arrabiato");
        yield return new WaitForSeconds(seconds);
        GameOver();
    }
    
    /// <summary>
    /// Plays the win sequence, which takes about 6 s from the start of the coroutine to YouWin.
    /// </summary>
    IEnumerator WaitForEndOfAnimation()
	{
        if (livello == 1)
            DisattivaTutorial();
        animatorWackos.SetTrigger("Idle");
        ResetTrigger();
        yield return new WaitForSeconds(3.5f);
        PlaySuoniZController(ragazzaSpaventata, false);
        talcoCapelli.SetActive(true);
        talcoSuiCapelli.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        SuoniWackos(wackosRisata);
        animatorWackos.ResetTrigger("Idle");
        animatorWackos.SetTrigger("Ride");
        yield return new WaitForSeconds(2);
		YouWin();
	}

	/// <summary>
	/// Setting punteggioVaria stops ResetLevel from restoring the previous score. The level is
	/// capped at 6.
	/// </summary>
	void NextLevel()
	{
        punteggioVaria = true;
		punteggioPrecedente = punteggio;
		if(livello < 6)
			livello ++;                                                                         
		ResetLevel();
	}
	
	void InputGame()
	{
        // Only a touch that has just begun, or a left mouse press, counts as a tap, so holding a
        // finger down does not repeat it.
        if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) ||
            Input.GetMouseButtonDown(0))
            {
				SpegniScintilla(); // Per capire qual'è la scintilla		
			}

		// Tilt is read from the accelerometer's x axis; Start forces usaAccelerometro true.
		if(usaAccelerometro)
			movimento = Input.acceleration.x;
		else movimento = Input.GetAxis("Horizontal");
	}

	void MeccanicaScintille()
	{
		// Lights a spark only after the wait has passed, while no spark is outstanding and the
		// chosen spark is off.
		if (Time.time > nextAcc && !scintille[scintillaScelta].collider.enabled && avantiScintilla)
		{			
			AttivaScintilla();			
            animatorWackos.ResetTrigger("Idle");
            animatorWackos.SetTrigger("Spavento");
            PlaySuoniZController(suonoScintilla, true);
            scintilleAccese = true;
        }
		// TempoScaduto returning true ends the level through Sconfitta.
		if (contatoreScintilla.TempoScaduto())
			Sconfitta();												
	}           
	
	void AttivaScintilla()
	{
        // On level 1 the first spark is always index 0, and the tap tutorial is placed on it.
        if (livello == 1 && tapPrimaVolta)
        {
            scintillaScelta = 0;
            tapPrimaVolta = false;
            gestTap.transform.position = scintille[scintillaScelta].transform.position;
            gestTap.SetActive(true);
            tocca.SetActive(true);
        }
		scintille[scintillaScelta].collider.enabled = true; 
		particleScintilla[scintillaScelta].enableEmission = true;
		contatoreScintilla.StartContatore();
		// The next interval and spark index are picked here, ahead of time. SpegniScintilla sets
		// nextAcc again from the new frequenza when the spark is put out.
		nextAcc = Time.time + frequenza; // aggiorno il tempo di attesa
		frequenza = Random.Range(frequenzaMin,frequenzaMax);
		scintillaScelta = Random.Range(0,scintille.Length);		
		avantiScintilla = false;
	}

	void SpegniScintilla()
	{
		if (Input.touchCount > 0)			
			rayInput = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);				
		else rayInput = Camera.main.ScreenPointToRay(Input.mousePosition);
		// A tap counts only while a spark is lit and the ray hits an object tagged Scintilla.
		// tapEseguiti adds up across taps until it reaches tapSpegnimentoScintilla.
		if (!avantiScintilla && Physics.Raycast(rayInput, out other) && other.transform.tag == "Scintilla")
		{	
			tapEseguiti ++;			
			if (tapEseguiti >= tapSpegnimentoScintilla)			
			{																
				// Turns off the object that was hit rather than scintillaScelta, which already
				// holds the next spark's index.
				other.collider.enabled = false;
				other.transform.particleSystem.enableEmission = false;
                if (livello == 1 && !tapPrimaVolta)
                {
                    gestTap.SetActive(false);
                    tocca.SetActive(false);
                }
				// Bonus rises with the seconds still left on the countdown: with 5 s left, secondiBonus
				// is 6 and the bonus adds 6*parametroPunteggio.
				int secondiBonus = (int)(contatoreScintilla.GetSecondi() - contatoreScintilla.TempoReale());
                secondiBonus++;
				punteggioScintilla += parametroPunteggio * secondiBonus;
				avantiScintilla = true;
				// The wait for the next spark starts when this one is put out.
				AggiornaTempoScintille();				
				contatoreScintilla.Stoppa();				
				tapEseguiti = 0;
				animatorWackos.SetTrigger("Idle");
                StopSuonoZController();
                scintilleAccese = false;
                                
			}          
			
		}
	}

	void AggiornaTempoScintille()
	{
		nextAcc = Time.time + frequenza;
	}

	void MeccanicaScatola()
	{
		DecidiQuantitaTalco();
		// Within ±tolleranzaAcc the box eases toward 90°; a left tilt eases it toward 0°, and a
		// right tilt toward 180°, each frame.
		if (movimento >= -tolleranzaAcc && movimento <= tolleranzaAcc) 
			scatola.transform.eulerAngles = new Vector3(scatola.transform.eulerAngles.x,scatola.transform.eulerAngles.y ,Mathf.Lerp(scatola.transform.eulerAngles.z,90,Time.deltaTime * 8));
		if (movimento < -tolleranzaAcc) 
			scatola.transform.eulerAngles = new Vector3(scatola.transform.eulerAngles.x,scatola.transform.eulerAngles.y ,Mathf.Lerp(scatola.transform.eulerAngles.z,0,Time.deltaTime * 8));			
		if (movimento > tolleranzaAcc) 
			scatola.transform.eulerAngles = new Vector3(scatola.transform.eulerAngles.x,scatola.transform.eulerAngles.y ,Mathf.Lerp(scatola.transform.eulerAngles.z,180,Time.deltaTime * 8));
		GeneraTalco();
	}

	/// <summary>
	/// timerTalco counts how long the tilt has been held; it goes back to zero as soon as the box
	/// is level.
	/// </summary>
	void DecidiQuantitaTalco()
	{
		if (movimento <= -tolleranzaAcc || movimento >= tolleranzaAcc)
			timerTalco += Time.deltaTime;
		else timerTalco = 0;
	}

	void GeneraTalco()
	{
		// The delay between drops shrinks the longer the tilt is held: with tolleranzaAcc 0.3, it
		// is 0.1 s after 0.2 s of tilt. Once that value reaches zero or below, it becomes 0.05 s.
		rateo = tolleranzaAcc - timerTalco;
		if(rateo <= 0) rateo = 0.05f;
		if (Time.time >= nextTalco)
		{
			if (movimento < -tolleranzaAcc) 
				PosizionaTalco(posScatolaSx);				
			if (movimento > tolleranzaAcc) 
				PosizionaTalco(posScatolaDx);								
			// While level, nextTalco is not moved forward, so the first drop comes on the first
			// frame of a new tilt.
			if(movimento >= -tolleranzaAcc && movimento <= tolleranzaAcc)
			    {
					nessunMovimento = true;					
					if(siSporge)
					{
						// Wackos is not switched away from Spavento while a spark animation is
						// playing or coming next.
						if(!animatorWackos.GetCurrentAnimatorStateInfo(0).IsName("Spavento"))
                        if(!animatorWackos.GetNextAnimatorStateInfo(0).IsName("Spavento"))				
                             animatorWackos.SetTrigger("Idle");
						siSporge = false;
					}
			    }
			else
			{
				if(!siSporge)
				{
					if(!animatorWackos.GetCurrentAnimatorStateInfo(0).IsName("Spavento"))
                        if(!animatorWackos.GetNextAnimatorStateInfo(0).IsName("Spavento"))
						{
								animatorWackos.ResetTrigger("Idle");
								animatorWackos.SetTrigger("SiSporge");
						}
						siSporge = true;
				}					
				nextTalco = Time.time + rateo;				
				nessunMovimento = false;
			}
		}
	}

	void PosizionaTalco(Vector3 pos)
	{
		talchi[contTalco].transform.position = pos;
		talchi[contTalco].rigidbody.isKinematic = false;		
		VerificaTalco();
	}
		
	/// <summary>
	/// The bar stops growing at the target. Beyond it the bar blinks, and beyond the margin the
	/// level is lost: with limiteTalcoDentro 50 and to 45, counts 51 to 95 blink and 96 loses.
	/// </summary>
	public void Riempi()
	{
		riempito ++;
        if (riempito <= limiteTalcoDentro)
            guiScript.SetBarra(riempito * rapportoBarra);
		if (riempito > limiteTalcoDentro + to)
			Sconfitta();
        if (riempito > limiteTalcoDentro)
            guiScript.StartLampeggiaBarra(600);
	}

	/// <summary>
	/// Before the target is reached, each unit that lands outside blinks the bar briefly. Reaching
	/// limiteTalcoFuori loses the level.
	/// </summary>
	public void Fuori()
	{		
		talcoFuori ++;
        if (riempito <= limiteTalcoDentro)
            guiScript.StartLampeggiaBarra(.5f);
		if(talcoFuori>= limiteTalcoFuori)
			Sconfitta();
	}

	void VerificaTalco()
	{
		contTalco ++;
		if(contTalco >= talchi.Length) 
			contTalco = 0;
	}

    /// <summary>
    /// A new Contatore is built from the current contoAllaRovesciaScintilla, so the level's values
    /// must be set before this call.
    /// </summary>
    void ResetScintilla()
    {
        StopSuonoZController();
        for (int i = 0; i < scintille.Length; i++)
        {
            scintille[i].collider.enabled = false;
            particleScintilla[i].enableEmission = false;
        }
        frequenza = Random.Range(frequenzaMin, frequenzaMax);
        scintillaScelta = Random.Range(0, scintille.Length);
        avantiScintilla = true;
        contatoreScintilla = new Contatore(contoAllaRovesciaScintilla); 
        tapEseguiti = 0;
        AggiornaTempoScintille();
    }
    
	/// <summary>
	/// Parks every powder object again and clears flagLimitaTempo so the target score can be given
	/// once more.
	/// </summary>
	void ResetTalco()
	{
		flagLimitaTempo = false;
		movimento = 0;
		for (int i = 0; i < talchi.Length; i++)
			{
				talchi[i].rigidbody.isKinematic = true;
				talchi[i].transform.position = pullTalco;
			}
		scatola.transform.eulerAngles = new Vector3(0,0,90);
		timerTalco = 0;	
		nextTalco = 0;
		rateo = 0;		
		riempito = 0;
		talcoFuori = 0;
		nessunMovimento = true;
	}

	/// <summary>
	/// livello is set back to 1 after FineLivello, so the next ResetLevel starts from level 1.
	/// </summary>
	void Sconfitta()
	{
        if (livello == 1)
            DisattivaTutorial();
		gm2.animatorRagazza.ResetTrigger("triggerRitornaIdle");
		gm2.animatorRagazza.SetTrigger("triggerGuardaAttorno");		
		gm2.animatorRagazza.SetTrigger("triggerBeccato");
        StartCoroutine(WaitGameOver(1.5f));
        FineLivello();
        livello = 1;
	}
	
	public void ResetPunteggio()
	{
		punteggio = 0;
		punteggioTot = 0;
		punteggioPrecedente = 0;
	}
	public bool GetNessunMovimento()
	{return nessunMovimento;}

	public float GetMovimento()
	{return movimento;}
    
    public void DisattivaTutorial()
    {
        gestTap.SetActive(false);
        gestAcc.SetActive(false);
        inclina.SetActive(false);
        tocca.SetActive(false);
    }

	/// <summary>
	/// to arrives as an int but is stored in the float field.
	/// </summary>
	public void SetParametri(int to,int limiteTalcoFuori,int parametroPunteggio,int contoAllaRovesciaScintilla,int frequenzaMin,int frequenzaMax, int tapSpegnimentoScintilla)
	{
		this.to = to;
		this.limiteTalcoFuori = limiteTalcoFuori;                  
		this.parametroPunteggio = parametroPunteggio;
		this.contoAllaRovesciaScintilla = contoAllaRovesciaScintilla;
		this.frequenzaMin = frequenzaMin;
		this.frequenzaMax = frequenzaMax;        
		this.tapSpegnimentoScintilla = tapSpegnimentoScintilla;
		
	}

	public void YouWin()
	{
        guiScript.HaiVinto();
        StopSottoFondi();
        PlaySuoniZController(livelloSuperato, false);
	}
	
	public void GameOver()
	{
        guiScript.HaiPerso();
        StopSottoFondi();
        PlaySuoniZController(livelloPerso, false);
	}

    public void FineLivello()
    {
        inizia = false;
    }

    public void ResetTrigger()
    {
        animatorWackos.ResetTrigger("Ride");
        animatorWackos.ResetTrigger("Spavento");
        animatorWackos.ResetTrigger("SiSporge");
    }
    
    public void SuoniWackos(AudioClip t)
    {
        wackos.audio.clip = t;
        wackos.audio.Play();
    }

    /// <summary>
    /// A looping clip replaces the clip on this object's own AudioSource, while other clips play as
    /// one-shots on top of it. When fermaScintille is true and a spark sound is looping, that loop
    /// stops first.
    /// </summary>
    public void PlaySuoniZController(AudioClip t,bool loop, bool fermaScintille)
    {
        if(scintilleAccese && fermaScintille)         
            {
                audio.Stop();
                audio.loop = false;
                scintilleAccese = false;
            }                
        if (loop)
        {
            audio.loop = true;
            audio.clip = t;
            audio.Play();
            return;
        }
        audio.PlayOneShot(t);
    }

    public void PlaySuoniZController(AudioClip t, bool loop)
    {
        PlaySuoniZController(t, loop, true);
    }

    public void RestartGame()
    {
        livello = 1;
        ResetLevel(); 
    }
	
	/// <summary>
	/// Order matters here: ScegliLivello must set the values before ResetTalco and ResetScintilla
	/// use them. If the previous level did not end with NextLevel, the score goes back to
	/// punteggioPrecedente.
	/// </summary>
	public void ResetLevel()
	{
        phonInMano = false;        
        siSporge = true;
        scintilleAccese = false;
        if (!punteggioVaria)
        {
            punteggio = punteggioPrecedente;
            guiScript.SetPunti(punteggio+string.Empty);
        }
        ResetTrigger();
        // StopAllCoroutines cancels any pending win or game-over sequence; WaitWac starts after it.
	    StopAllCoroutines();
        StartCoroutine(WaitWac());
	    livelloGioco.ScegliLivello(livello);
        guiScript.SetLevel(livello);
        DisattivaTutorial();
        flagGestAcc = false;
        tapPrimaVolta = false;
	    // Level 1 clears the score and turns the tilt and tap tutorials back on.
	    if (livello == 1)
        {
            ResetPunteggio();
            guiScript.SetPunti("0");
            inclina.SetActive(true);
            gestAcc.SetActive(true);
            flagGestAcc = true;
            tapPrimaVolta = true;
	    }
		ResetTalco();
		ResetScintilla();
	    myTime = 0;
		// Puts back the full time, which the early-finish cut in GestioneTempo may have shortened
		// to 10.
		timeRiferimento = tempoGioco;
        guiScript.SetBarra(0);
        guiScript.StopLampeggiaBarra();
        talcoCapelli.SetActive(false);
        talcoSuiCapelli.SetActive(false);
	    gm2.Restart();
        inizia = true;
        punteggioVaria = false;
        punteggioScintilla = 0;
        PlaySottoFondi();
        StopSuonoZController();
        if(!gm2.lavatrice.audio.isPlaying)
            gm2.lavatrice.audio.Play();
	}

    /// <summary>
    /// Sets Wackos' Idle trigger, then 0.1 s later sets Idle to false through SetBool.
    /// </summary>
    IEnumerator WaitWac()
    {
        animatorWackos.SetTrigger("Idle");
        yield return new WaitForSeconds(.1f);
        animatorWackos.SetBool("Idle", false);
    }
}
