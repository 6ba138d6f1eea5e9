/*
 * Runs a stealth round in which, while gm.inizia is set, a character plays random idle animations
 * and now and then turns around, and the level ends if the player's movement reading passes
 * gm.tolleranzaAcc while she is in the GiraLentamente state. Each frame Update calls
 * MeccanicaFurtivita, which counts down three timers, checks for a catch and calls
 * GestioneProbabilita, whose chance p rises with time and decides when AttivaFurtivita shows the
 * question mark. The question-mark countdown then triggers the turn, a rest timer sends her back
 * to idle, and the camera eases in and out along the way. Start caches the sibling
 * GameControllerGioco2 and the animators; Restart resets timers, flags and animators and
 * re-enables the catch check one second later through WaitThree.
 */
using UnityEngine;
using System.Collections;

public class GameController2Gioco2 : MonoBehaviour {
	
	public GameObject fon;
	
	public GameObject fonConAnimator;
	
	public GameObject lavatrice;
	
	public GameObject spazzolino_orig;
	
	public GameObject spazzolino_mano;
	
	[HideInInspector]
	public Animator animatorRagazza;
	
	[HideInInspector]
	public Animator animatorPhon;
	
	[HideInInspector]
	public Animator animatorSpazzolino;
	
	public GameObject puntoInterrogativo;
	
	public Camera mainCamera;
	
	public float speedVelFon;
	
	public float dimensioneXZColliderBeccuccioFon;
	
	/// <summary>
	/// Seconds from the question mark appearing until triggerGiraLentamente, and also how long the
	/// camera pushes in after she returns to idle.
	/// </summary>
	public int tempoPrimaDiVoltarsi;
	
	/// <summary>
	/// Seconds she stays turned, counted from the first frame RagazzaRuotata is true, before
	/// triggerRitornaIdle is sent.
	/// </summary>
	public int tempoPrimaDiRiposo;
	
	public int probIniziale;
	   
	public int incrementoProb;
		
	/// <summary>
	/// Percent chance per roll; Random.Range(1,100) on ints yields 1 to 99, so a p of 99 or more
	/// always succeeds and 0 never does.
	/// </summary>
	public int p;
	  
	private BoxCollider colliderBeccuccioFon;
	  
	private GameControllerGioco2 gm; 
	
	private Vector3 cachedPosition; 
	
	private Quaternion cachedRotation; 
	
	private float rateo;   
	
	private float proxCalc; 
	
	private float tempoMovimento;
	
	private float scegliIdle;
	
	private float timeCameraAvanti;
	
	private float timePrimaDiVoltarsi;
	
	private float timePrimaDiRiposo;
	
	private int cont;
	
	private int tempoPrecedente;
	
	/// <summary>
	/// Set when a turn is started; the first turned frame clears it and arms the rest timer.
	/// </summary>
	private bool flagTesta;
	
	private bool flagCoroutine;
	  
	/// <summary>
	/// True once the rest timer has expired and been handled, so triggerRitornaIdle is sent only
	/// once per turn.
	/// </summary>
	private bool flagTimePrimaDiRiposo;
	  
	/// <summary>
	/// Allows one turn per cycle; cleared when a turn starts and set again when she returns to
	/// idle.
	/// </summary>
	private bool flagRiattivaFurt;
	
	private bool controlloAttivo;
	
	
	
	// Use this for initialization
	void Start () {
		
		colliderBeccuccioFon = fon.GetComponent<BoxCollider>();	

		
		gm = GetComponent<GameControllerGioco2>();
		
		
		cachedPosition = mainCamera.transform.position;
		cachedRotation = mainCamera.transform.rotation;
		
		
		// Half speed until SetParametri applies speedVelFon.
		fon.animation["animation_phon"].speed = 0.5f;
		
		// The washing machine animation stays frozen until Restart sets its speed to 1.
		lavatrice.animation["anim_lavatrice_simo"].speed = 0;
		
		
		
		
		animatorRagazza=gm.ragazza.GetComponent<Animator>();
		animatorPhon=fonConAnimator.GetComponent<Animator>();
		
		spazzolino_mano.renderer.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(gm.inizia){
			
			MeccanicaFurtivita();
			
			if(Time.time > scegliIdle)
			{
				
				if(!RagazzaRuotata() && !flagCoroutine){
					
					
					
					// New idle animations start only while gm.timeRiferimento - gm.myTime is above
					// 10; Random.Range(6,7) on ints always returns 6, so picks are 6 seconds
					// apart.
					if((gm.timeRiferimento-gm.myTime)>10f){
						CambiaIdle();
						scegliIdle = Time.time + Random.Range(6,7);
					}else
					{
						animatorRagazza.ResetTrigger("triggerGuardaAttorno");
					}
				}
				
				
			}
			
		}else{
			puntoInterrogativo.SetActive(false);	
		}
		
	}
	
	void CambiaIdle()
	{
		// Random.Range(0,10) gives 0 to 9, so 7 of 10 picks brush teeth and the rest look around.
		if(Random.Range(0,10) < 7)
		{
			animatorRagazza.SetTrigger("triggerLavaDenti");
			StartCoroutine(SpazzolinoLavaDenti());
		}
		
		else
			animatorRagazza.SetTrigger("triggerGuardaAttorno");
	}
	
	IEnumerator SpazzolinoLavaDenti()
	{
		// Waits until the animator is transitioning into LavaDenti; the two delays then time the
		// swap of the toothbrush into her hand and back.
		while (!animatorRagazza.GetNextAnimatorStateInfo(0).IsName("LavaDenti") || 
		       !animatorRagazza.IsInTransition(0))
			yield return new WaitForEndOfFrame();
		
		yield return new WaitForSeconds (0.91f);
		
		spazzolino_orig.renderer.enabled = false;
		spazzolino_mano.renderer.enabled = true;
		
		yield return new WaitForSeconds (3.35f);
		
		spazzolino_orig.renderer.enabled = true;
		spazzolino_mano.renderer.enabled = false;
	}
	
	IEnumerator WaitGameOver(float seconds)
	{
		//disattiva il tutorial se è attivato
		if(gm.livello==1){
						gm.DisattivaTutorial();
		}
		
		gm.animatorWackos.SetTrigger("Idle");
		gm.ResetTrigger();
		
		yield return new WaitForSeconds(0.2f);
		
		gm.PlaySuoniZController(gm.ragazzaRide, false);
		
		gm.SuoniWackos(gm.wackosArrabbiato);
		
		gm.animatorWackos.ResetTrigger("Idle");
    	gm.animatorWackos.SetTrigger("Arrabiato");
		
		yield return new WaitForSeconds(seconds);
		
		gm.GameOver();
	}
	
	

	
	void MeccanicaFurtivita()
	{
		// Each timer counts down and clamps at zero, so the checks below use <= 0 or > 0.
		timePrimaDiRiposo -= Time.deltaTime;
		
		if(timePrimaDiRiposo < 0)
			timePrimaDiRiposo = 0;
		
		timeCameraAvanti -= Time.deltaTime;
		if(timeCameraAvanti < 0)
			timeCameraAvanti = 0;
		
		
		timePrimaDiVoltarsi -= Time.deltaTime;
        if(timePrimaDiVoltarsi < 0)
			timePrimaDiVoltarsi = 0;

        if(RagazzaRuotata())
        {
			// Caught: while she is turned, a movement reading outside plus or minus
			// gm.tolleranzaAcc (with 0.2, a reading of 0.25 or -0.3, but not 0.1) starts the
			// game-over sequence and sets level 1.
			if(CadeTalco())
			{
				
				animatorRagazza.ResetTrigger("triggerRitornaIdle");
				animatorRagazza.SetTrigger("triggerBeccato");
				
				StartCoroutine(WaitGameOver(1.5f));
				
				gm.FineLivello();
				gm.livello = 1;
				
			}
			
			if(flagTesta)
			{
				timePrimaDiRiposo = tempoPrimaDiRiposo;
				flagTesta = false;
				flagTimePrimaDiRiposo = false;
			}
            
        }

        if(timeCameraAvanti > 0)
            ZoomCamera(true);

        // Runs once per turn when the rest timer runs out: returns her to idle unless she is
        // heading into Phon, reopens the turn gate and starts the camera push for
        // tempoPrimaDiVoltarsi seconds.
        if(timePrimaDiRiposo <= 0 && !flagTimePrimaDiRiposo)
        {
			if(!animatorRagazza.GetNextAnimatorStateInfo(0).IsName("Phon"))
            	animatorRagazza.SetTrigger("triggerRitornaIdle");
				
			flagRiattivaFurt = true;
			flagTimePrimaDiRiposo = true;
			timeCameraAvanti = tempoPrimaDiVoltarsi;
		}

        // While the question mark shows, the camera eases back; when the countdown reaches zero
        // she turns and the mark hides.
        if (puntoInterrogativo.activeInHierarchy)
        {
            ZoomCamera(false);

            if (timePrimaDiVoltarsi <= 0)
            {
                animatorRagazza.SetTrigger("triggerGiraLentamente");
                puntoInterrogativo.SetActive(false);
				
            }
        }



        if(!gm.GetNessunMovimento() && gm.timeRiferimento-gm.myTime>4f)
            GestioneProbabilita();


    }
	
	void GestioneProbabilita()
	{

	    cont++;

        // The first call after Restart seeds p from probIniziale.
        if(cont == 1)
            p = probIniziale;

        // At most one roll every rateo seconds and none while the mark shows; proxCalc advances
        // even when the roll fails. With p at 20, 20 of the 99 possible values succeed.
        if(Time.time >= proxCalc && !puntoInterrogativo.activeInHierarchy)
        {
                if(Random.Range(1,100) <= p && flagRiattivaFurt)
                {
                    flagRiattivaFurt = false;
                    flagTesta = true; 
                    AttivaFurtivita();
                }

            proxCalc = Time.time + rateo;
		}

        CalcolaProbabilita();

	}
	
	void AttivaFurtivita()
	{
	  // If she is brushing teeth or fixing hair, the mark waits for that animation through the
	  // coroutine; otherwise it appears at once.
	  if(animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("LavaDenti") ||
	     animatorRagazza.GetNextAnimatorStateInfo(0).IsName("LavaDenti"))
      {
			animatorRagazza.ResetTrigger("triggerLavaDenti");
	        StartCoroutine(WaitForEndOfAnimation());
	  }
	  else if(animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("SistemaCapelli") ||
	    animatorRagazza.GetNextAnimatorStateInfo(0).IsName("SistemaCapelli")){
	      	StartCoroutine(WaitForEndOfAnimation());
	  	}
		else{
			AppartePuntoInterrogativo();
		}
	}
	
	IEnumerator WaitForEndOfAnimation()
	{
		// attiva turns true once the animator is seen in a transition; the loop then ends as soon
		// as neither the current nor the next state is LavaDenti. Meanwhile flagCoroutine blocks
		// new idle picks in Update.
		bool attiva = false;
		flagCoroutine = true;
				
	    while(!attiva || (animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("LavaDenti") ||
                    animatorRagazza.GetNextAnimatorStateInfo(0).IsName("LavaDenti")))
	    {
	        yield return new WaitForEndOfFrame();
			
			if(animatorRagazza.IsInTransition(0))
				attiva = true;
	    }
				
	    AppartePuntoInterrogativo();
		
		flagCoroutine = false;
	}
	
	void AppartePuntoInterrogativo()
	{   
        timePrimaDiVoltarsi = tempoPrimaDiVoltarsi;

        gm.PlaySuoniZController(gm.ragazzaSospettosa, false, false);

        puntoInterrogativo.SetActive(true);
	}
	
	void CalcolaProbabilita()
	{
	    // p grows by incrementoProb each time tempoMovimento crosses a whole second; Restart
	    // resets p, timer and cont.
	    tempoPrecedente = (int)tempoMovimento;
        tempoMovimento+=Time.deltaTime;

        // Example: with incrementoProb 5, tempoMovimento going from 2.98 to 3.01 changes the whole
        // part from 2 to 3, so p rises by 5 once.
        if((int)tempoMovimento != tempoPrecedente)
        {
            p += incrementoProb;
        }
	}
	
	public void ZoomCamera(bool zoom)
	{
		float z = 0;
		
		// A Lerp factor of 7 * Time.deltaTime moves z by 0.3 times that factor per frame, about
		// 0.035 at 60 frames per second; true pushes forward along local z, false pulls back.
		if(zoom)
			z = Mathf.Lerp(mainCamera.transform.localPosition.z, 
				            mainCamera.transform.localPosition.z + 0.3f, 7 * Time.deltaTime);
		else
			z = Mathf.Lerp(mainCamera.transform.localPosition.z, 
				            mainCamera.transform.localPosition.z - 0.3f, 7 * Time.deltaTime);
						
			mainCamera.transform.localPosition= new Vector3(mainCamera.transform.localPosition.x, 
												mainCamera.transform.localPosition.y, z);
	}
	
	bool RagazzaRuotata()
	{
		// controlloAttivo is false for one second after Restart, so a leftover turned pose cannot cause an
		// instant catch.
		if(controlloAttivo)
			return animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("GiraLentamente");
		else
			return false;
	}

	bool CadeTalco()
	{
		return gm.GetMovimento() < -gm.tolleranzaAcc || gm.GetMovimento() > gm.tolleranzaAcc;
	}
	
	public void SetParametri(int probIniziale, int incrementoProb, 
	                         float speedVelFon, float dimensioneColliderBeccuccioFon)
	{
		this.probIniziale = probIniziale;
		this.incrementoProb = incrementoProb;
		this.speedVelFon=speedVelFon;
		
		fon.animation["animation_phon"].speed = this.speedVelFon;

		dimensioneXZColliderBeccuccioFon = dimensioneColliderBeccuccioFon;
		// The box is flattened to 0.01 on y; only x and z follow the parameter.
		colliderBeccuccioFon.size = new Vector3(dimensioneXZColliderBeccuccioFon,
                                                    0.01f,dimensioneXZColliderBeccuccioFon);
	}
	
	//istruzioni da eseguire per ripristinare il gioco
    public void Restart()
    {
		// Stopping coroutines cancels a pending game over, toothbrush swap or WaitThree, so the
		// toothbrush meshes are restored right after.
		StopAllCoroutines();
		
		spazzolino_orig.renderer.enabled = true;
		spazzolino_mano.renderer.enabled = false;
		
	    timeCameraAvanti = 0;
        timePrimaDiVoltarsi = 0;
		timePrimaDiRiposo = 0;
		
	    p = 0;
        tempoMovimento = 0;
        cont = 0;
        rateo = 0.3f;
        proxCalc = 0;
		
	    // First idle pick two seconds after restarting; the camera below is returned to the pose
	    // cached in Start to undo zoom drift.
	    scegliIdle = Time.time + 2;
		
        mainCamera.transform.position = cachedPosition;
        mainCamera.transform.rotation = cachedRotation;
		
		flagTesta = true;
		flagTimePrimaDiRiposo = true;
		
		flagRiattivaFurt = true;

        puntoInterrogativo.SetActive(false);
		
	    flagCoroutine = false;
		
		lavatrice.animation["anim_lavatrice_simo"].speed = 1;
	
		//ragazza

		animatorRagazza.ResetTrigger("triggerBeccato");
		animatorRagazza.ResetTrigger("triggerLavaDenti");
		animatorRagazza.ResetTrigger("triggerWin");

		animatorRagazza.ResetTrigger("prendiPhon");
	   
		//phon
		animatorPhon.enabled = true;
		animatorPhon.ResetTrigger("triggerWin");
		animatorPhon.ResetTrigger("prendiPhon");
		
		// Sends her back to idle unless she is already in GuardaAttorno or SistemaCapelli, and
		// forces it when she is in or heading to Beccato or heading to Phon.
		if(!animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("GuardaAttorno"))
		{
			if(!animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("SistemaCapelli"))
		    	animatorRagazza.SetTrigger("triggerRitornaIdle");
		}
		
		if(animatorRagazza.GetCurrentAnimatorStateInfo(0).IsName("Beccato") 
			|| animatorRagazza.GetNextAnimatorStateInfo(0).IsName("Beccato")
			|| animatorRagazza.GetNextAnimatorStateInfo(0).IsName("Phon"))
		{
			animatorRagazza.SetTrigger("triggerRitornaIdle");
		}
	

		if(!animatorPhon.GetCurrentAnimatorStateInfo(0).IsName("PosIniziale"))
			animatorPhon.SetTrigger("triggerRitornaIdle");
	
		controlloAttivo=false;
		StartCoroutine(WaitThree());
		
    }
	
	/// <summary>
	/// Half a second lets the phon animator act on its reset trigger before it is disabled; the
	/// catch check comes back another half second later.
	/// </summary>
	IEnumerator WaitThree() {
		
		yield return new WaitForSeconds(0.5f);
		
		animatorPhon.enabled = false;
		
		yield return new WaitForSeconds(0.5f);
	
	
		controlloAttivo=true;
	}

}
