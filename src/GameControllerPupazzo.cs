/*
 * Runs one level of a two-phase spring-and-box game, with a shared countdown and score that carry
 * across levels. In phase 1, each DeformaMolla call raises ridimensionaMolla, Update eases the
 * spring's y-scale toward origin minus that amount, and RipristinaMolla relaxes it once input
 * pauses. When the monster flag is set and the scale reaches a fixed threshold,
 * CambiaFaaseGioco(2) moves the camera and starts phase 2. There GestioneTap counts taps toward
 * nTapScatola and, on a timer, demands a directional swipe; each missed or wrong swipe adds an
 * error through IncrementaErrori. SetLivello rebuilds every level from base values captured in
 * Start, and only RestartGame sets giocoAttivo, so Update does nothing before it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Several public fields (tempoPartita, nSwipeT, nTapScatola, timeRateArrow,
/// timeRateRipristinaMolla) are read once in Start as base values and then overwritten for each
/// level by SetLivello, so editing them at runtime only affects the current level.
/// </summary>
public class GameControllerPupazzo : MonoBehaviour 
{
	public Animator wackoAnimator;

	//camera
	public Camera CameraPrincipale;
	Vector3 posizCameraStart;
	Quaternion rotCameraStart;
	Quaternion tmpcamera;
	public GameObject posizioneCameraTap;
	public GameObject posizioneCameraAnim;
	/// <summary>
	/// The phase-2 camera pose is copied out of posizioneCameraTap in Start, so moving that object
	/// afterwards does not change where MuoviCamera goes.
	/// </summary>
	Vector3 posizCameraStartTap;
	Quaternion rotCameraStartTap;
	/// <summary>
	/// Set by CambiaFaaseGioco and cleared by MuoviCamera once the phase-2 pose is reached; while
	/// it is true, Update calls MuoviCamera and skips GestioneTap.
	/// </summary>
	bool spostaCamera=false;

	public int livello;
	/// <summary>
	/// Snapshot of the inspector time; each level sets tempoPartita to base minus a tenth of base
	/// per level, e.g. base 60 at level 3 gives 60-18=42 seconds.
	/// </summary>
	float tempoPartitaBase;
	public float tempoPartita;
	public float tempoLivello;
	int punteggioPartita=0;
	/// <summary>
	/// Score saved by LivelloSuperato; ResetLevel restores it, so points added during a failed
	/// attempt (such as PuntiSwipeLivello) are dropped on retry.
	/// </summary>
	int puntiLivelloOld=0;
	public int maxErroriPartita;
	/// <summary>
	/// Counted up from 0 by IncrementaErrori; reaching maxErroriPartita loses the level, and still
	/// being 0 at LivelloSuperato earns puntiFineLivello.
	/// </summary>
	int erroriPartita;

	//mostro
	public GameObject mostro;

	//molla
	public GameObject molla;
	public ControllerMolla controllerMolla;
	public GameObject mouseController;
	/// <summary>
	/// Compression amount rather than a scale: Update targets a y-scale of dimensioneMollaOrigine
	/// minus this, DeformaMolla raises it, RipristinaMolla lowers it, and ACMostro compares it with
	/// minChiudimostro.
	/// </summary>
	public float ridimensionaMolla;
	float dimensioneMollaOrigine;
	float posizioneMollaOrigine;
	float tempDimensioneMolla;
	float tempPosizioneMolla;
	public GameObject posizioneMouse;

	public int nGameAttivo;
	float nSwipeTBase;
	public float nSwipeT;
	/// <summary>
	/// nSizeSezione and nSwipeSezione are read with the same index in DeformaMolla, so
	/// nSwipeSezione must have at least as many entries as nSizeSezione.
	/// </summary>
	public int[] nSwipeSezione;//numero swipe per sezioni da 0,5 a1
	public float[] nSizeSezione;//dimensioni sezioni array 0.4 0.5
	public bool animazFerma;
	public bool attivaMolla;
	public float timeRateRipristinaMolla;
	/// <summary>
	/// Time.time deadline pushed forward by every DeformaMolla call; once it passes, Update calls
	/// RipristinaMolla on every frame until input resumes.
	/// </summary>
	public float timeRipristinoMolla;
	float timeRateRipristinaMollaBase;
	public bool ripristinaMolla;

	public float nextStopAnimaMolla;

	public float stepMollaUp;
	public float stepMollaDown;

	public float timeRatePosizone;
	float timePosizione;
	/// <summary>
	/// Seconds between arrows; SetLivello shortens it by a tenth of its base per level, so level 10
	/// brings it to zero.
	/// </summary>
	public float timeRateArrow;
	float timeRateArrowBase;
	/// <summary>
	/// Time.time at which the next arrow appears in phase 2; the alert is shown 0.7 s before it.
	/// </summary>
	float timeArrow;
	public float timeSaltoWacko;

	/// <summary>
	/// Index shared by vetPosizioniWacko and arrow, so both arrays must list the positions in the
	/// same order.
	/// </summary>
	int posizioneRandom;

	Vector3 tempPosizione;
	Vector3 tempPosizione2;
	/// <summary>
	/// saltoWacko marks an arrow waiting for a swipe; ripristinaWacko marks Wacko returning to the
	/// rest position afterwards.
	/// </summary>
	bool saltoWacko;
	bool ripristinaWacko;

	public int nTapScatola;
	int nTapScatolaBase;
	int countTap;
	bool swipeCorretto;


	/// <summary>
	/// The last entry is the rest position used by SaltoWackoScatola and the return move; each
	/// other entry is a swipe target whose tag picks the required direction and the box animation.
	/// </summary>
	public GameObject[] vetPosizioniWacko;
	public GameObject vecchia;
	Animator animVecchia;

	public GameObject wacko;
	Vector3 posizioneStartWacko;
	public GameObject posizioneWackoStart;
	public GameObject posizioneVittoriaWacko;
	public GameObject posizioneWackoLanciato;
    public GameObject[] arrow;
    //array sfera nord, sfera sud, sfera est ,sfera ovest

    public GameObject gestTop;
    public GameObject gestDown;
    public GameObject alertArrow;
    /// <summary>
    /// While true, a release counts as a tap rather than a swipe; GestioneTap clears it 0.7 s
    /// before the next arrow.
    /// </summary>
    bool alertArrowAttivo = false;
    public GameObject arrowTap;

    int nextRandomPosizione;
    float temptime;

    float posInizialeYDown;
    float posInizialeYTop;
    float percentualeScreen;
    float percentualeScreenW;

    bool rendTop;

	public bool inputuMouse;

	public bool firstPlay;

	/// <summary>
	/// Compared with ridimensionaMolla, not with the scale: an origin scale of 1.0 gives
	/// 1.0-0.12=0.88 of compression before the monster starts entering the box.
	/// </summary>
	float minChiudimostro;


	public GameObject manovella;
	public GameObject riferimentoManovella;
	public GameObject coperchioScatola;
	public GameObject coperchioScatolaAnimazioni;
	Quaternion rotazioneCoperchioOrig;
	Vector3 posizioneCoperchioOrig;

	bool giocoAttivo;
	bool animMostro;
	/// <summary>
	/// Set on a win and also on a loss (timeout or too many errors); it only stops the countdown,
	/// while gameover tells a loss apart.
	/// </summary>
	bool vittoria;
	bool gameover;

	bool rotazioneManovellaContrario;

	bool musicEffect,soundEffect;

	guiController guiC;

	public GameObject particleVittoria;

	int nswipeContati;
	/// <summary>
	/// Bar percent per tap: with 20 required taps each adds 5, so the bar reads 100 at the 20th
	/// tap.
	/// </summary>
	float rapportoTap;

	float ritardoSwipeErrato;

	public bool attivaDeformaMolla;

	/// <summary>
	/// Offsets from the crank reference captured in Start, so WackoSegueManovella keeps Wacko at
	/// the same relative height and depth while the crank turns.
	/// </summary>
	public float shifYWacko;
	public float shiftZWacko;

	public float timeVelGest;

	public int puntiTap;
	public int puntiSwipe;
	public int puntiFineLivello;
	int PuntiSwipeLivello;

#region variabili per audio
	public AudioClip audioManovella;
	public AudioClip audioVinto;
	public AudioClip audioPerso;
	public AudioClip audioArrabiato;
	public AudioClip audioRisata;
	public AudioClip audioBoing;
	public AudioClip audioRisataMostro;

	public AudioClip audioSwipe;
	public AudioClip audioTap;

	public AudioClip audioBoxMostro;
	public AudioClip audioVecchia;



	AudioSource audioLivello;
	float volumeMusicaStart;

	public GameObject musicaLivello;
#endregion



/// <summary>
/// Captures base values and start poses that SetLivello and the coroutines rely on, so it must run
/// before any level is set.
/// </summary>
void Start ()
{
	posInizialeYTop=gestTop.transform.position.y;
	posInizialeYDown=gestDown.transform.position.y;

	// Read before the mute check below, so volumeMusicaStart keeps the authored volume unless
	// music is off.
	volumeMusicaStart=musicaLivello.audio.volume;

	// Looks up the object by its exact name; if no such object exists, the GetComponent call
	// throws.
	SystemaScript tempSys=GameObject.Find("zSystem").GetComponent<SystemaScript>();

	// Both preferences are read with false as the fallback passed in.
	musicEffect=tempSys.ppScript.GetBool("music",false);
	soundEffect=tempSys.ppScript.GetBool("sound",false);

	if(musicEffect==false)
	{
		volumeMusicaStart=0;
		musicaLivello.audio.volume=0;
	}

	if(soundEffect==false)
	{
		// This is the same AudioSource stored in audioLivello below, so muting it silences every
		// PlayOneShot effect in this class.
		audio.volume=0;
	}

	musicaLivello.audio.Play();

	shifYWacko=wacko.transform.position.y-riferimentoManovella.transform.position.y;
	shiftZWacko=wacko.transform.position.z-riferimentoManovella.transform.position.z;

	particleVittoria.particleSystem.Stop();

	posizCameraStartTap=posizioneCameraTap.transform.position;
	rotCameraStartTap=posizioneCameraTap.transform.rotation;
	tmpcamera=CameraPrincipale.transform.rotation;

	posizCameraStart=CameraPrincipale.transform.position;
	rotCameraStart=CameraPrincipale.transform.rotation;

	controllerMolla=GameObject.Find("Molla").GetComponent<ControllerMolla>();

	guiC=GameObject.Find("GUI").GetComponent<guiController>();
	
	tempPosizioneMolla=molla.transform.position.y;
	posizioneMollaOrigine=molla.transform.position.y;
	
	puntiLivelloOld=0;

	animVecchia=vecchia.GetComponent<Animator>();
	// This is integer arithmetic, giving 20% of the screen in pixels with the height truncated to
	// whole hundreds. Heights of 800 and 850 both give 8*20=160. A swipe must travel more than
	// half of this, 80 px. Horizontal swipes use the same share of the width.
	percentualeScreen=Screen.height/100*20;
	percentualeScreenW=Screen.width/100*20;

	tempoPartitaBase=tempoPartita;

	nSwipeTBase=nSwipeT;

	nTapScatolaBase=nTapScatola;

	timeRateArrowBase=timeRateArrow;
	
	dimensioneMollaOrigine=molla.transform.localScale.y;
	tempDimensioneMolla=dimensioneMollaOrigine;
	
	// Twelve percent below the origin scale; see minChiudimostro.
	minChiudimostro=dimensioneMollaOrigine-((dimensioneMollaOrigine/100)*12);
	
	rotazioneCoperchioOrig=coperchioScatola.transform.rotation;
	posizioneCoperchioOrig=coperchioScatola.transform.position;

	timeRateRipristinaMollaBase=timeRateRipristinaMolla;
	
	posizioneStartWacko=wacko.transform.position;

	punteggioPartita=0;

	// Stays false until RestartGame, so Update is idle after Start.
	giocoAttivo=false;

	wackoAnimator.SetTrigger("ManovellaLoop");

	audioLivello=audio;
}

/// <summary>
/// Full restart from level 1 with zero score; the only path here that sets giocoAttivo.
/// </summary>
public void RestartGame()
{
	mostro.animation.CrossFade("IdleMostro",0.2f);

	livello=1;
	puntiLivelloOld=0;
	punteggioPartita=0;
	giocoAttivo=true;

	SetLivello();
}

/// <summary>
/// Retries the current level; StopAllCoroutines first cancels any pending win or loss sequence, so
/// it cannot fire into the rebuilt level.
/// </summary>
public void ResetLevel()
{
	punteggioPartita=puntiLivelloOld;
	StopAllCoroutines();
	SetLivello();
}

public void NextLevel()
{
	StopAllCoroutines();
	livello++;
	SetLivello();
}

/// <summary>
/// Slides the top hint down at timeVelGest units per second; within 1 unit of the lower start
/// height it swaps the visible hint and snaps back, alternating with MoveGestDown in a loop.
/// </summary>
void MoveGestTop()
{
	gestTop.transform.position = new Vector3(gestTop.transform.position.x, Mathf.MoveTowards(gestTop.transform.position.y, posInizialeYDown, timeVelGest*Time.deltaTime), gestTop.transform.position.z);
    if (gestTop.transform.position.y <= posInizialeYDown+1)
    {
        gestTop.renderer.enabled=false;
        gestDown.renderer.enabled=true;
        rendTop=false;
        gestTop.transform.position = new Vector3(gestTop.transform.position.x,posInizialeYTop,gestTop.transform.position.z);
    }
}

void MoveGestDown()
{
	gestDown.transform.position = new Vector3(gestDown.transform.position.x, Mathf.MoveTowards(gestDown.transform.position.y, posInizialeYTop, timeVelGest*Time.deltaTime), gestDown.transform.position.z);
    if (gestDown.transform.position.y >= posInizialeYTop-1)
    {
        gestTop.renderer.enabled=true;
        gestDown.renderer.enabled=false;
        rendTop=true;
        gestDown.transform.position = new Vector3(gestDown.transform.position.x,posInizialeYDown,gestDown.transform.position.z);
    }
}

/// <summary>
/// Each frame runs the camera move, then phase-1 spring logic, then phase-2 input, then the
/// countdown, all only while giocoAttivo is set.
/// </summary>
void Update ()
{
	if(giocoAttivo)
	{
		if(spostaCamera)
		{
			MuoviCamera();
		}

		if(nGameAttivo==1)
		{
            if (rendTop)
            {
                MoveGestTop();
            }
            else
            {
                MoveGestDown();
            }

			if(Time.time>=timeRipristinoMolla)
			{
				RipristinaMolla();
			}
			
			// A lerp factor of 5*deltaTime eases the scale toward its target, about 8% of the gap
			// per frame at 60 fps, rather than setting it directly.
			molla.transform.localScale=new Vector3(molla.transform.localScale.x,Mathf.Lerp(molla.transform.localScale.y,(dimensioneMollaOrigine-ridimensionaMolla),5*Time.deltaTime),molla.transform.localScale.z);

			// DeformaMolla only compresses after this has run once in phase 1; SetVariabili clears
			// it for each level.
			attivaDeformaMolla=true;

			if(animMostro)
			{
				// Phase 2 needs both the monster flag set by ACMostro and the spring scale at or
				// below this fixed threshold.
				if(molla.transform.localScale.y<=-0.32f)
				{
                    gestTop.renderer.enabled=false;
                    gestDown.renderer.enabled=false;

                    CambiaFaaseGioco(2);
				}
			}
		}
		
		// Input is ignored while the camera is still moving into the phase-2 pose.
		if(nGameAttivo==2 && spostaCamera==false && vittoria==false && gameover==false)
		{
			//controllo gesture per gioco 2
			GestioneTap();
		}
		else if(gameover==true)
		{
			DisattivaArrow();
		}

		if(vittoria==false)
		{
			tempoPartita-=Time.deltaTime;

			// Setting vittoria before GameOver stops this block, so the timeout path runs only
			// once.
			if(tempoPartita<=0)
			{
				vittoria=true;
				GameOver();
			}

			guiC.SetTimer(tempoPartita);
		}

	}
}

/// <summary>
/// Resets per-level flags and the hint positions. SetLivello calls it before recomputing
/// timeRateRipristinaMolla, so this first deadline uses the rate still held from the previous call.
/// </summary>
public void SetVariabili()
{
	spostaCamera=false;

	attivaDeformaMolla=false;

	ripristinaMolla=false;
	timeRipristinoMolla=Time.time+timeRateRipristinaMolla;
	animazFerma=true;

	animMostro=false;

	rotazioneManovellaContrario=false;

	vittoria=false;
	gameover=false;

	nswipeContati=0;

	nextStopAnimaMolla=0;
	countTap=0;

	nGameAttivo=1;

    gestTop.transform.position=new Vector3(gestTop.transform.position.x,posInizialeYTop,gestTop.transform.position.z);
    gestDown.transform.position=new Vector3(gestDown.transform.position.x,posInizialeYDown,gestDown.transform.position.z);
    gestTop.renderer.enabled=true;
    gestDown.renderer.enabled=false;
    rendTop=true;
    
    arrowTap.SetActive(false);

    particleVittoria.particleSystem.Stop();
}

public void SetVariabiliGameTap()
{
	posizioneRandom=0;

	erroriPartita=maxErroriPartita;
	countTap=0;
    alertArrowAttivo = false;

    saltoWacko=false;
	ripristinaWacko=false;

	swipeCorretto=false;

	timePosizione=Time.time+timeRatePosizone;

	timeArrow=Time.time+timeRateArrow;
}

/// <summary>
/// Waiting for the end of the frame lets the clip started this frame take effect before the idle
/// clip is queued after it.
/// </summary>
IEnumerator StoppaMostro()
{
	yield return new WaitForEndOfFrame();
	
	mostro.animation.PlayQueued("IdleMostro");
}

IEnumerator StoppaMolla()
{
	yield return new WaitForEndOfFrame();
	molla.animation.Play("MollaFerma");
	yield return new WaitForEndOfFrame();
}

/// <summary>
/// Rebuilds the level: resets the camera, lid and spring, scales difficulty by livello and enters
/// phase 1.
/// </summary>
public void SetLivello()
{
	guiC.SetPunti(punteggioPartita+string.Empty);

	nGameAttivo=1;
	SetVariabili();
	
	wackoAnimator.SetTrigger("Idle");

	wacko.transform.position=posizioneWackoStart.transform.position;

	CameraPrincipale.transform.position=posizCameraStart;
	CameraPrincipale.transform.rotation=rotCameraStart;
	
	coperchioScatola.transform.rotation=rotazioneCoperchioOrig;
	
	// The first call skips the reverse monster animation and only sets the flag; later calls play
	// it.
	if(firstPlay)
	{
		AnimEntraScatola(1);
	}
	else
	{
		firstPlay=true;
	}
	
	StartCoroutine(StoppaMostro());

	ridimensionaMolla=0;

	// StoppaMolla runs at the end of the frame, after the Stop below, so the spring settles on
	// MollaFerma.
	StartCoroutine(StoppaMolla());
	molla.animation.Stop();
	molla.gameObject.SetActive(true);
	molla.transform.localScale=new Vector3(molla.transform.localScale.x,dimensioneMollaOrigine,molla.transform.localScale.z);
	
	// Grows by 1.65 times the base per level: base 10 at level 2 gives 10+33=43.
	nSwipeT=nSwipeTBase+((nSwipeTBase/10f)*16.5f*livello);

	// nTapScatolaBase/10 is integer division: base 15 at level 2 gives 15+1*16.5*2=48, while any
	// base below 10 gives 0 and never grows.
	nTapScatola=Mathf.FloorToInt(nTapScatolaBase+((nTapScatolaBase/10)*16.5f*livello));
	
	PuntiSwipeLivello=puntiSwipe*livello;

	timeRateArrow=timeRateArrowBase-((timeRateArrowBase/10f)*livello);

	tempoPartita=tempoPartitaBase-((tempoPartitaBase/10f)*livello);
	tempoLivello=tempoPartita;

	erroriPartita=0;

	timeRateRipristinaMolla=timeRateRipristinaMollaBase-((timeRateRipristinaMollaBase/10f)*livello);

	rapportoTap=100f/nTapScatola;

	guiC.SetBarra(0);

    alertArrow.SetActive(false);

	StartCoroutine(AnimBoccaApertaWacko());
	
	guiC.SetLevel(livello);
	
	// Sets spostaCamera; in phase 1 MuoviCamera pins the camera to the start pose every frame.
	CambiaFaaseGioco(1);
}

IEnumerator AnimBoccaApertaWacko()
{
	yield return new WaitForEndOfFrame();
	wackoAnimator.SetTrigger("Idle");
	yield return new WaitForSeconds(0.1f);
	wackoAnimator.SetTrigger("ManovellaLoop");
	wackoAnimator.SetBool("Idle", false);
}

//funzione incrementa errori
public void IncrementaErrori(int errore)
{
	erroriPartita=erroriPartita+errore;

	if(erroriPartita>=maxErroriPartita)
	{
		vittoria=true;

		StartCoroutine(RipristinaCoperchio());

		StartCoroutine(EsceMolla());
        StartCoroutine(FaiVolareWacko());

		animVecchia.SetTrigger("Piange");

        arrow[posizioneRandom].SetActive(false);

        StartCoroutine(GameOverPost());
	}
}

/// <summary>
/// Sets gameover at once so Update stops calling GestioneTap, then waits 3.5 s before showing the
/// loss.
/// </summary>
IEnumerator GameOverPost()
{
	gameover=true;

	DisattivaArrow();

    StartCoroutine(AudioLivelloPerso());
    yield return new WaitForSeconds(3.5f);
	
	GameOver();
}

public void GameOver()
{
	gameover=true;

	DisattivaArrow();

	guiC.HaiPerso();
}

//funzione gioco winvitttoria sfida termianta
IEnumerator Vittoria()
{
	vittoria=true;

	DisattivaArrow();

	tempoPartita=0;
	guiC.SetTimer(tempoPartita);

	StartCoroutine(CameraPosFinale());

	yield return new WaitForSeconds(0.1f);

	// A starting velocity with a large y gives SmoothDamp an upward arc before Wacko settles on
	// the target.
	Vector3 velocity=new Vector3(2, 25,1);
	float smoothTime = 0.5F;

	DisattivaArrow();

	do
	{
		wacko.transform.position=Vector3.SmoothDamp(wacko.transform.position,posizioneVittoriaWacko.transform.position,ref velocity,smoothTime);

        yield return new WaitForEndOfFrame();
	}while((wacko.transform.position-posizioneVittoriaWacko.transform.position).magnitude>0.05f);

	wacko.transform.position=posizioneVittoriaWacko.transform.position;

	yield return new WaitForSeconds(0.1f);

	AudioRisata();

	wackoAnimator.SetTrigger("Ride");
	AnimEntraScatola(5);

	yield return new WaitForSeconds(0.1f);
    
	StartCoroutine(StoppaMostro());
	StartCoroutine(RipristinaCoperchio());
	particleVittoria.particleSystem.Play();

	animVecchia.SetTrigger("Arrabiato");

	yield return new WaitForSeconds(0.1f);
    
    mostro.animation["EntraScatola"].speed=2;//accelerlta animazione entra scatola
    mostro.animation.Play("IdleMostro");

	StartCoroutine(EsceMolla());

	yield return new WaitForSeconds(2.9f);

	animVecchia.SetTrigger("MandaFuori");
	audioLivello.PlayOneShot(audioVecchia);

    yield return new WaitForSeconds(1.3f);

    StartCoroutine(AudioLivelloVinto());
    yield return new WaitForSeconds(1f);

    LivelloSuperato();

	guiC.HaiVinto();
}

/// <summary>
/// Adds the no-error bonus and then puntiTap times the required tap count, e.g. 10 points times 48
/// taps gives 480, and saves the total for ResetLevel.
/// </summary>
public void LivelloSuperato()
{
	if(erroriPartita==0)
	{
		punteggioPartita=punteggioPartita+puntiFineLivello;
	}
	
	punteggioPartita=punteggioPartita+(puntiTap*nTapScatola);
	
	puntiLivelloOld=punteggioPartita;

    guiC.SetPunti(punteggioPartita+string.Empty);

	DisattivaArrow();
}

//gestione tap eround per scatola a sorpresa
public void GestioneTap()
{
		if(countTap>=nTapScatola)
		{
            arrowTap.SetActive(false);
        
			StartCoroutine(StopCoperchio());

			StartCoroutine(Vittoria());
		}

        // While an arrow is pending and the alert is cleared, a release is judged as a swipe;
        // otherwise it counts as a tap.
        if (saltoWacko && !alertArrowAttivo)
        {
            DirezioneSwipe();
        }
		else if(Input.GetMouseButtonUp(0) || Input.touchCount>0 && Input.GetTouch(0).phase==TouchPhase.Ended)
        {
			countTap++;
			audio.PlayOneShot(audioTap);

			guiC.SetBarra(countTap*rapportoTap);
		}

        float swipeTollerance=0.7f;
        // From 0.7 s before the next arrow, the alert shows, the tap hint hides, and errors are
        // suppressed for 0.5 s through ritardoSwipeErrato.
        if ((Time.time+swipeTollerance)>timeArrow && alertArrowAttivo)
        {
            alertArrow.SetActive(true);
            alertArrowAttivo = false;
            arrowTap.SetActive(false);
            ritardoSwipeErrato = Time.time + 0.5f;
        }

		// Picks a target, shows its arrow and starts the matching lid animation; the swipe window
		// closes timeRatePosizone+2 s from now.
		if(Time.time>timeArrow && saltoWacko==false)
		{

			posizioneRandom=Random.Range(0,vetPosizioniWacko.Length-1);

            //random non vuole mai lultimo oppure tutti gli arrow si disattivano nell equenza delle tre posizioni in ordine

            alertArrow.SetActive(false);
            DisattivaArrow();
			arrow[posizioneRandom].SetActive(true);

			StartCoroutine(ForzaCoperchio(posizioneRandom));

			timePosizione=Time.time+timeRatePosizone;

			swipeCorretto=false;

			saltoWacko=true;
			ripristinaWacko=false;
		}
        else if (ripristinaWacko==true)
        {
            wacko.transform.position=Vector3.Lerp(wacko.transform.position,vetPosizioniWacko[vetPosizioniWacko.Length-1].transform.position,5*Time.deltaTime);//5
            
            alertArrowAttivo = true;

			coperchioScatolaAnimazioni.animation.Play("AnimScatolaInTap");
        }

		// DirezioneSwipe sets timePosizione to now on each judged release, so after a correct
		// swipe Wacko starts moving on the next frame.
		if(Time.time>timePosizione && saltoWacko==true && swipeCorretto==true)
		{
			wacko.transform.position=Vector3.Lerp(wacko.transform.position,vetPosizioniWacko[posizioneRandom].transform.position,10*Time.deltaTime);//10
            
            DisattivaArrow();
            arrowTap.SetActive(true);

            alertArrowAttivo = true;
		}

		// With no correct swipe 2 s after timePosizione, the arrow is dropped and one error is
		// added; a wrong swipe resets timePosizione and so restarts these 2 s.
		if(Time.time>(timePosizione+2) && saltoWacko==true && swipeCorretto==false)
		{
			swipeCorretto=false;

			arrow[posizioneRandom].SetActive(false);
			
			saltoWacko=false;

            if (Time.time > ritardoSwipeErrato)
                IncrementaErrori(1);
		}

        // Unity's Vector3 == allows only a tiny tolerance, so the lerp toward the target has to
        // converge that closely before the next arrow is scheduled.
        if(wacko.transform.position==vetPosizioniWacko[posizioneRandom].transform.position)
		{
			swipeCorretto=false;

			arrow[posizioneRandom].SetActive(false);

            ripristinaWacko=true;
            // The next arrow waits 1.1 to 1.9 times the rate, e.g. a rate of 2 s gives 2.2 to 3.8
            // s.
            timeArrow = Time.time + timeRateArrow * Random.Range(1.1f,1.9f);
            saltoWacko=false;
		}
}

/// <summary>
/// Records the press position, then on a release at least 0.3 s after the arrow appeared compares
/// it with the release position against the target's tag.
/// </summary>
public void DirezioneSwipe()
{
	if(inputuMouse)
	{
		if(Input.GetMouseButtonDown(0))
		{
			tempPosizione=Input.mousePosition;
		}
	}
	else
	{
		if(Input.touchCount>0)
		{
			if(Input.GetTouch(0).phase==TouchPhase.Began)
			{
				tempPosizione=Input.GetTouch(0).position;
			}
		}
	}

	if(Input.GetMouseButtonUp(0) || Input.touchCount>0 && Input.GetTouch(0).phase==TouchPhase.Ended)
	{
        if (Time.time > timeArrow+0.3f)
        {
			if(inputuMouse)
			{
				tempPosizione2=Input.mousePosition;
			}
			else
			{
				// A touch in the Ended phase is still counted in touchCount, so its final position
				// can be read here.
				if(Input.touchCount>0)
				{
					tempPosizione2=Input.GetTouch(0).position;
				}
			}

			swipeCorretto=false;
			
			// Screen y grows upward, so the first vertical case needs a downward drag and the
			// first horizontal case a leftward one. With a height of 800 the vertical drag must
			// exceed 80 px, e.g. 500 to 400 passes. Tag strings here and in ForzaCoperchio must
			// match the scene tags exactly as written.
			switch(vetPosizioniWacko[posizioneRandom].tag)
			{
				case "VericalePositivo":
					if(tempPosizione.y>tempPosizione2.y && (tempPosizione.y-tempPosizione2.y)>percentualeScreen/2)
					{
						swipeCorretto=true;
					}
					else
					{
						swipeCorretto=false;
					}
					break;
				case "VerticaleNegativo":
					if(tempPosizione.y<tempPosizione2.y && (tempPosizione2.y-tempPosizione.y)>percentualeScreen/2)
					{
						swipeCorretto=true;
					}
					else
					{
						swipeCorretto=false;
					}
					break;
				case "OrizzontalePositivo":
					if(tempPosizione.x>tempPosizione2.x && (tempPosizione.x-tempPosizione2.x)>percentualeScreenW/2)
					{
						swipeCorretto=true;
					}
					else
					{
						swipeCorretto=false;
					}
					break;
				case "OrizzontaleNegativo":
					if(tempPosizione.x<tempPosizione2.x && (tempPosizione2.x-tempPosizione.x)>percentualeScreenW/2)
					{
						swipeCorretto=true;
					}
					else
					{
						swipeCorretto=false;
					}
					break;
				default:
					swipeCorretto=false;
					break;
			}

			if(swipeCorretto==false)
			{
                if (Time.time > ritardoSwipeErrato)
                {
				    IncrementaErrori(1);
			    }
            }
            else
            {
				audio.PlayOneShot(audioBoxMostro);
				audio.PlayOneShot(audioSwipe);

                StartCoroutine(StopCoperchio());
            }

            timePosizione=Time.time;
		}
	}
}

/// <summary>
/// Plays the crank clip backwards from 0.33 s and makes Wacko follow; clearing the flag after 0.33
/// s limits RipristinaMolla to one reverse spin per 0.33 s.
/// </summary>
IEnumerator AnimManovellacontrario()
{
	audio.PlayOneShot(audioManovella);

	manovella.animation["AnimManovellaGiro"].speed=-1;
	manovella.animation["AnimManovellaGiro"].time=0.33f;
	manovella.animation.Play();

    StartCoroutine(WackoSegueManovella());

	yield return new WaitForSeconds(0.33f);

	rotazioneManovellaContrario = false;
}

/// <summary>
/// Runs on every idle frame, lowering compression by stepMollaUp each time. It can go below zero,
/// which lifts the target above the origin until the scale reaches it and is clamped, with
/// compression reset to 0.
/// </summary>
void RipristinaMolla()
{
    ridimensionaMolla -= stepMollaUp;

    if (molla.transform.localScale.y >= dimensioneMollaOrigine)
    {
        molla.transform.localScale = new Vector3(molla.transform.localScale.x, dimensioneMollaOrigine, molla.transform.localScale.z);
        ridimensionaMolla = 0;

        manovella.animation["AnimManovellaGiro"].speed = 1;
        manovella.animation["AnimManovellaGiro"].time = 0;
        manovella.animation.Stop();
    }

    if(rotazioneManovellaContrario==false)
    {
        rotazioneManovellaContrario=true;
        StartCoroutine(AnimManovellacontrario());
    }


	ACMostro();
}

/// <summary>
/// Each call checks every section separately: where the current absolute scale is within
/// nSizeSezione[i] of the origin, it adds stepMollaDown/(nSwipeSezione[i]*nSwipeT), e.g.
/// 1/(2*43)≈0.0116. A scale inside several sections adds several steps in one call.
/// </summary>
public void DeformaMolla()
{
	if(attivaDeformaMolla==true)
	{
		for(int i=0;i<nSizeSezione.Length;i++)
		{
			if(Mathf.Abs(molla.transform.localScale.y)<=(nSizeSezione[i]*dimensioneMollaOrigine))
			{
				//porzione espandibile
				ridimensionaMolla+=(stepMollaDown/(nSwipeSezione[i]*nSwipeT));

                manovella.animation["AnimManovellaGiro"].speed = 1;

                audio.PlayOneShot(audioManovella);
				manovella.animation.Play();

                StartCoroutine(WackoSegueManovella());
				
				nswipeContati++;
			}
		}
	}
	ACMostro();

	// Every call pushes back the idle relax, even when no section applied.
	timeRipristinoMolla=Time.time+timeRateRipristinaMolla;

	if(molla.transform.localScale.y>=dimensioneMollaOrigine)
	{
		molla.transform.localScale=new Vector3(molla.transform.localScale.x,dimensioneMollaOrigine,molla.transform.localScale.z);
	}
}

/// <summary>
/// Pins Wacko's height and depth to the crank reference for 0.5 s; overlapping calls each run their
/// own loop.
/// </summary>
IEnumerator WackoSegueManovella()
{
    float timeTmp = Time.time;

    do
    {
        wacko.transform.position = new Vector3(wacko.transform.position.x, riferimentoManovella.transform.position.y + shifYWacko, riferimentoManovella.transform.position.z + shiftZWacko);
	
        yield return new WaitForEndOfFrame();
    }while(timeTmp+0.5f>Time.time);
}

/// <summary>
/// The animMostro flag acts as a latch: crossing minChiudimostro upward starts EntraScatola once at
/// speed 3, and falling back below plays it in reverse and queues idle.
/// </summary>
void ACMostro()
{
	if(ridimensionaMolla>=minChiudimostro)
	{
		if(animMostro==false)
		{

			animMostro=true;

            mostro.animation["EntraScatola"].time = 0;
            mostro.animation["EntraScatola"].speed = 3;
            mostro.animation.CrossFade("EntraScatola");
		}
	}
	else
	{
		if(animMostro==true)
		{
			animMostro=false;
		
			AnimEntraScatola(1);

			StartCoroutine(StoppaMostro());
		}
	}
}

/// <summary>
/// Phase 2 adds puntiSwipe times livello to the score. StopAllCoroutines cancels pending crank and
/// follow coroutines before the lid and jump start, so anything started before it here would be
/// lost.
/// </summary>
public void CambiaFaaseGioco(int nFaseGame)
{
	nGameAttivo=nFaseGame;

	if(nFaseGame==2)
	{
        guiC.AttivaBarra();

		punteggioPartita=punteggioPartita+PuntiSwipeLivello;
		guiC.SetPunti(punteggioPartita+string.Empty);

        attivaMolla = false;

        StopAllCoroutines();
        StartCoroutine(RuotaCoperchio());

		wackoAnimator.SetTrigger("Idle");

		StartCoroutine(SaltoWackoScatola());

		timeArrow=Time.time+timeRateArrow;

        alertArrowAttivo = true;


		wackoAnimator.SetBool("ManovellaLoop",false);
		wackoAnimator.SetTrigger("Idle");

		audio.PlayOneShot(audioBoxMostro);

		coperchioScatolaAnimazioni.animation.Play("AnimScatolaInTap");
	}
    else if(nFaseGame==1)
    {
        guiC.DisattivaBarra();
	}

	timeArrow=Time.time+timeRateArrow;
	timePosizione=Time.time+timeRatePosizone;

	spostaCamera=true;
}

/// <summary>
/// Slerps the lid toward a fixed rotation each frame and stops once the Euler angle difference
/// falls under 0.1.
/// </summary>
IEnumerator RuotaCoperchio()
{
	Quaternion rotcoper=Quaternion.Euler(108,180,0);

	do
	{
		coperchioScatola.transform.rotation=Quaternion.Slerp(coperchioScatola.transform.rotation,rotcoper,10*Time.deltaTime);
		yield return new WaitForEndOfFrame();
	}while((coperchioScatola.transform.rotation.eulerAngles-rotcoper.eulerAngles).magnitude>0.1f);
}

IEnumerator RipristinaCoperchio()
{
	Quaternion rotcoper=rotazioneCoperchioOrig;
	
	do
	{
		coperchioScatola.transform.rotation=Quaternion.Slerp(coperchioScatola.transform.rotation,rotcoper,10*Time.deltaTime);
		yield return new WaitForEndOfFrame();
	}while((coperchioScatola.transform.rotation.eulerAngles-rotcoper.eulerAngles).magnitude>0.1f);
}

/// <summary>
/// SmoothDamp from an upward starting velocity lifts Wacko into the rest position, then snaps it
/// exactly within 0.05 units.
/// </summary>
IEnumerator SaltoWackoScatola()
{
	Vector3 velocity=new Vector3(1,30,1);
	float smoothTime = 0.5F;
	
	do
	{
		wacko.transform.position=Vector3.SmoothDamp(wacko.transform.position,vetPosizioniWacko[vetPosizioniWacko.Length-1].transform.position,ref velocity,smoothTime);
		yield return new WaitForEndOfFrame();
	}while((wacko.transform.position-vetPosizioniWacko[vetPosizioniWacko.Length-1].transform.position).magnitude>0.05f);

	wacko.transform.position=vetPosizioniWacko[vetPosizioniWacko.Length-1].transform.position;
}

/// <summary>
/// In phase 2 it eases the camera in; within 0.1 units it stops moving and shows the tap hint,
/// which lets Update start calling GestioneTap.
/// </summary>
public void MuoviCamera()
{
	if(nGameAttivo==1)
	{
		CameraPrincipale.transform.position=posizCameraStart;
		CameraPrincipale.transform.rotation=rotCameraStart;
	}

	if(nGameAttivo==2)
	{
		CameraPrincipale.transform.position=Vector3.Lerp(CameraPrincipale.transform.position,posizCameraStartTap,5*Time.deltaTime);
		CameraPrincipale.transform.rotation=Quaternion.Slerp(CameraPrincipale.transform.rotation,rotCameraStartTap,10*Time.deltaTime);

		if((CameraPrincipale.transform.position-posizCameraStartTap).magnitude<0.1f)
		{
			spostaCamera=false;

			arrowTap.SetActive(true);
		}
	}
}

IEnumerator CameraPosFinale()
{
	do
	{
		CameraPrincipale.transform.position=Vector3.Lerp(CameraPrincipale.transform.position,posizioneCameraAnim.transform.position,5*Time.deltaTime);
		CameraPrincipale.transform.rotation=Quaternion.Slerp(CameraPrincipale.transform.rotation,posizioneCameraAnim.transform.rotation,10*Time.deltaTime);
		yield return new WaitForEndOfFrame();
	}while((CameraPrincipale.transform.position-posizioneCameraAnim.transform.position).magnitude>0.1f);
}

/// <summary>
/// Resets the camera to the start pose on the next frame, then throws Wacko to the launch point
/// using a looser 0.2-unit stop before snapping it there.
/// </summary>
IEnumerator FaiVolareWacko()
{
	DisattivaArrow();

	yield return new WaitForEndOfFrame();

    CameraPrincipale.transform.position = posizCameraStart;
    CameraPrincipale.transform.rotation = rotCameraStart;

	Vector3 velocity=new Vector3(1, 13,1);
	float smoothTime = 1F;

	do
	{
		wacko.transform.position=Vector3.SmoothDamp(wacko.transform.position,posizioneWackoLanciato.transform.position,ref velocity,smoothTime);
		yield return new WaitForEndOfFrame();
	}while((wacko.transform.position-posizioneWackoLanciato.transform.position).magnitude>0.2f);

	wacko.transform.position=posizioneWackoLanciato.transform.position;
	wackoAnimator.SetTrigger("Arrabiato");

	DisattivaArrow();
}

/// <summary>
/// Regrows the spring toward its origin scale until within 0.1, then plays the laugh sounds and the
/// bounce clip.
/// </summary>
IEnumerator EsceMolla()
{
    yield return new WaitForEndOfFrame();
    audio.PlayOneShot(audioBoing);

	do
	{
		molla.transform.localScale=Vector3.Lerp(molla.transform.localScale,new Vector3(molla.transform.localScale.x,dimensioneMollaOrigine,molla.transform.localScale.z),10*Time.deltaTime);
		yield return new WaitForEndOfFrame();
	}while(molla.transform.localScale.y<=(dimensioneMollaOrigine-0.1f));
    audio.PlayOneShot(audioRisataMostro);
	AudioRisata();

	yield return new WaitForEndOfFrame();

	molla.animation.Play("Molleggia");


}

/// <summary>
/// Plays EntraScatola backwards from its end at the given speed: 1 when leaving normally, 5 during
/// the win sequence.
/// </summary>
void AnimEntraScatola(float speed)
{
    mostro.animation["EntraScatola"].time = mostro.animation["EntraScatola"].length;
    mostro.animation["EntraScatola"].speed = -speed;
    mostro.animation.Play("EntraScatola");
}

/// <summary>
/// The float parameter is cast back to an index; a tag not listed leaves the lid animation stopped.
/// </summary>
IEnumerator ForzaCoperchio(float posizioneRandom)
{
	coperchioScatolaAnimazioni.animation.Stop();
	yield return new WaitForEndOfFrame();
	switch(vetPosizioniWacko[(int) posizioneRandom].tag)
	{
		case "VericalePositivo":
			coperchioScatolaAnimazioni.animation.Play("AnimScatolaNord");
			break;
		case "VerticaleNegativo":
			coperchioScatolaAnimazioni.animation.Play("AnimScatolaSud");
			break;
		case "OrizzontalePositivo":
			coperchioScatolaAnimazioni.animation.Play("AnimScatolaEst");
			break;
		case "OrizzontaleNegativo":
			coperchioScatolaAnimazioni.animation.Play("AnimScatolaOvest");
			break;
	}
}

/// <summary>
/// Stops, plays and stops again on separate frames so the lid ends on the AnimScatolaFerma pose.
/// </summary>
IEnumerator StopCoperchio()
{
	yield return new WaitForEndOfFrame();
    coperchioScatolaAnimazioni.animation.Stop();
	yield return new WaitForEndOfFrame();
	coperchioScatolaAnimazioni.animation.Play("AnimScatolaFerma");
	yield return new WaitForEndOfFrame();
	coperchioScatolaAnimazioni.animation.Stop();
	yield return new WaitForEndOfFrame();
}

void DisattivaArrow()
{
	for(int i=0;i<arrow.Length;i++)
	{
		arrow[i].SetActive(false);
	}

    alertArrow.SetActive(false);

    arrowTap.SetActive(false);
}

/// <summary>
/// Halves the music volume while the jingle plays, then restores the volume read on entry.
/// </summary>
IEnumerator AudioLivelloVinto()
{
	float volumeAlto=musicaLivello.audio.volume;
	float volumeBasso=((musicaLivello.audio.volume)/2);
	
	musicaLivello.audio.volume=volumeBasso;

	audioLivello.PlayOneShot(audioVinto);
	yield return new WaitForSeconds(audioVinto.length);
	
	musicaLivello.audio.volume=volumeAlto;

	yield return new WaitForSeconds(0.1f);
}

IEnumerator AudioLivelloPerso()
{
	float volumeAlto=musicaLivello.audio.volume;
	float volumeBasso=(musicaLivello.audio.volume/2);
	
	musicaLivello.audio.volume=volumeBasso;

	audioLivello.PlayOneShot(audioArrabiato);
	audioLivello.PlayOneShot(audioPerso);
	yield return new WaitForSeconds(audioPerso.length);
	
	musicaLivello.audio.volume=volumeAlto;

	yield return new WaitForSeconds(0.1f);
}

public void AudioRisata()
{
	audioLivello.PlayOneShot(audioRisata);
}

public void AudioArrabiato()
{
	audioLivello.PlayOneShot(audioArrabiato);
}

}
