/*
 * Runs one level of a tap-to-shoot game: a released tap aims a shot at the tapped object, a
 * projectile flies there from the ShootPoint, and the targetRandomMover clones on the floor grid
 * report hits back through pointer, Toglipointer and the targetTokenColla and targetTokenPiume
 * counters. A level has two phases split by step. When targetTokenColla equals
 * numberTarget[level-1], step turns on, and when targetTokenPiume reaches the same count the level
 * is won. The countdown reaching zero, or a target setting end, ends it otherwise. Update does
 * nothing while start is false; ResetLevel sets it, and RestartGame and NextLevel both reach
 * ResetLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class seCondShooter : MonoBehaviour
{
	public GameObject gameObjectMusicaLivello;
	public Transform moTarget;
	public Transform moTargetColla;
	public Transform moTargetPiume;
	/// <summary>
	/// Seconds allowed for the current level; timer counts down from it, and InizLevel lowers it by
	/// a tenth each level.
	/// </summary>
	public float timeLimit;
	public float time;
	public float timepassed;
	public bool shoot;
	public GameObject[] targetPrefab;
	/// <summary>
	/// Pool of target clones built once by InizializatePrefab and sized by the last entry of
	/// numberTarget; each level switches on a prefix of it.
	/// </summary>
	private GameObject[] arrayPrefab;
	public Vector3 defCurVel;
	public int level = 1;
	public int points;
	public int middlePoints;
	public float timeLaunch = 2f;
	/// <summary>
	/// Targets per level, indexed by level-1; level never goes past numberTarget.Length, and no
	/// entry may exceed the last one, which sizes the pool.
	/// </summary>
	public int[] numberTarget = new int[5];
	public int shotCo;
	public int shotPi;
	/// <summary>
	/// Score banked when the current level began; ResetLevel rolls points back to it, so a retried
	/// level starts from the same score.
	/// </summary>
	private int pointsOldLevel;
	public int pointsinc;
	public bool step;
	public bool end;
	public bool angry;
	public bool start;
	public int targetTokenColla;
	public int targetTokenPiume;
	public int[] speedIncrement = new int[5];
	public Animator wackoAnimator;
	public Transform wacko;
	public Transform wackofriend;
	public Transform wackofriendSecchio;
	public Transform testaWacko;
	public Transform secchioFriend;
	private Vector3 dimLancio;
	public AudioClip glue;
	public AudioClip piume;
	public AudioClip risata;
	public AudioClip audioVinto;
	public AudioClip audioPerso;
	public AudioClip audioArrabiato;
	private AudioSource audioLivello;
	/// <summary>
	/// Per-level values copied into each target's angryRandom by SetMover.
	/// </summary>
	public int[] angryRand = new int[5];
	private Vector3 curVel;
	private Vector3 shotTarget;
	private Vector3 startPos;
	private floorGrid floor;
	private bool once;
	/// <summary>
	/// wfriendbool is true while AnimaFriend runs and wshootok once the projectile is placed and
	/// flying, so animatorMine starts the launch animation only once per shot.
	/// </summary>
	private bool wfriendbool;
	private bool wshootok;
	private string pointsstr;
	private float endTime;
	private float piumetime;
	/// <summary>
	/// Seconds since the last accepted release; ShootingWell needs at least 0.5 before it takes
	/// another.
	/// </summary>
	private float rateOfFire;
	private Rect recta;
	public Camera cam;
	public bool prefabInizializzati;
	public GameObject goCombo;
	/// <summary>
	/// comboFirstHit and comboNum track the hits of the current shot; each accepted release resets
	/// them.
	/// </summary>
	private bool comboFirstHit;
	private int comboNum;
	private TextMesh txtCombo;
	private ArrayList arrayBool;
	/// <summary>
	/// timeMax is the per-level limit that shrinks each level; timeOrig keeps the first limit for
	/// RestartGame.
	/// </summary>
	private float timeMax;
	private float timeOrig;
	public bool livelloSbloccato;
	/// <summary>
	/// Keeps AttivaShoot to one start per level; ResetLevel clears it together with canShoot.
	/// </summary>
	private bool inOff;
	private bool canShoot;
	private guiController guiScript;
	private GUITexture collaGUI;
	private GUITexture piumeGUI;
	private bool showColla;
	private bool showPiume;
	/// <summary>
	/// Set by whichever of TimeHaiVinto or TimeHaiPerso runs first in a level, so every later start
	/// of either does nothing until ResetLevel clears it.
	/// </summary>
	private bool ingameover;
	private bool musicEffect;
	private bool soundEffect;
	private GameObject tap;
	private GameObject tocca;
	private int puntiFineLivello;
	
	/// <summary>
	/// Finds the scene objects this script talks to, applies the music and sound settings and sizes
	/// the phase banners; it does not set start, so play waits for ResetLevel.
	/// </summary>
	void Start ()
	{
		tap = GameObject.Find("Tap");
		tocca = GameObject.Find("PrefabTocca");
		tap.SetActive(false);
		tocca.SetActive(false);
		
		SystemaScript syScri = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		musicEffect = syScri.ppScript.GetBool("music", false);
		soundEffect = syScri.ppScript.GetBool("sound", false);
		audioLivello = gameObjectMusicaLivello.GetComponent<AudioSource>();
		if(!musicEffect){
			audioLivello.audio.volume = 0;
		}
		if(!soundEffect){
			wacko.audio.volume = 0;
			this.audio.volume = 0;
		}
		wacko.audio.Play();
		audioLivello.Play();
		
		StartCoroutine(StopFriends());
		timeOrig = timeLimit;
		timeMax = timeLimit;
		
		// Launch scale, put back by AnimaFriend after animatorMine shrinks the projectile to zero.
		dimLancio = moTarget.localScale;
		floor = GameObject.Find("Floor").GetComponent<floorGrid>();
		startPos = GameObject.Find("ShootPoint").transform.position;
		guiScript = GameObject.Find("GUI").GetComponent<guiController>();
		txtCombo = goCombo.GetComponent<TextMesh>();
		txtCombo.text = string.Empty;
		prefabInizializzati = false;
		collaGUI = this.transform.Find("GuiColla").guiTexture;
		piumeGUI = this.transform.Find("GuiPiume").guiTexture;
		
		guiScript.ShadowText(collaGUI, new Vector2(0,0), Screen.width * 0.1f);
		guiScript.ShadowText(piumeGUI, new Vector2(0,0), Screen.width * 0.1f);
		// The inset is centred on the texture and scales with screen width: at 1000 px wide it is
		// 800 by 400, starting at (-400, -200).
		Rect inset = new Rect(-Screen.width * 0.4f, -Screen.width * 0.2f, Screen.width * 0.8f, Screen.width * 0.4f);
		piumeGUI.pixelInset = inset;
		collaGUI.pixelInset = inset;
		collaGUI.gameObject.SetActive(false);
		piumeGUI.gameObject.SetActive(false);
		pointsOldLevel = 0;
		puntiFineLivello = 200;
	}
	
	/// <summary>
	/// Collects the indices of cells whose gridbool is false, then builds the whole pool at once,
	/// each clone of a random prefab on a distinct free cell at its prefab's own height, parented
	/// here and left inactive. There must be at least as many free cells as clones, since a pick
	/// from an empty list indexes past its end.
	/// </summary>
	void InizializatePrefab()
	{
		arrayBool = new ArrayList();
		for(int i = 0; i < floor.gridbool.Length; i++){
			if(!floor.gridbool[i]){
				arrayBool.Add(i);
			}
		}
		arrayPrefab = new GameObject[numberTarget[numberTarget.Length-1]];
		// A copy, so arrayBool keeps every free cell for SetLevel to draw from again.
		ArrayList libere = new ArrayList(arrayBool);
		for(int i = 0; i < numberTarget[numberTarget.Length-1]; i++){
			int posArrayBool = RandomGenTarget(libere);
			int posArrayTarget = UnityEngine.Random.Range(0, targetPrefab.Length);
			GameObject cloneRandom = Instantiate(targetPrefab[posArrayTarget], new Vector3(floor.grid[posArrayBool].transform.position.x, targetPrefab[posArrayTarget].transform.position.y, floor.grid[posArrayBool].transform.position.z), Quaternion.identity) as GameObject;
			cloneRandom.transform.parent = this.transform;
			arrayPrefab[i] = cloneRandom;
			arrayPrefab[i].SetActive(false);
		}
		prefabInizializzati = true;
	}
	
	/// <summary>
	/// Starts over from level 1 with zero points and the first time limit.
	/// </summary>
	public void RestartGame()
	{
		AzzeraValoriStart();
		ResetLevel();
	}
	
	void AzzeraValoriStart()
	{
		timeMax = timeOrig;
		timeLimit = timeMax;
		pointsOldLevel = 0;
		points = 0;
		pointsstr = points.ToString();
		guiScript.SetPunti(pointsstr);
		level = 1;
	}
	
	IEnumerator ResetAnimatoWacko()
	{
		yield return new WaitForEndOfFrame();
		wackoAnimator.SetTrigger("Idle");
		yield return new WaitForSeconds(0.3f);
		wackoAnimator.SetBool("Idle", false);
	}
	
	/// <summary>
	/// Restarts the current level: the score rolls back to pointsOldLevel, SetLevel places the
	/// targets again, and the per-level flags are cleared so Update restarts the shoot delay,
	/// banners and end checks.
	/// </summary>
	public void ResetLevel()
	{
		points = pointsOldLevel;
	
		StartCoroutine(ResetAnimatoWacko());
		tap.SetActive(false);
		tocca.SetActive(false);
		guiScript.SetLevel(level);
		ingameover = false;
		
		livelloSbloccato = false;
		time = 0f;
		SetLevel();
		step = false;
		start = true;
		end = false;
		once = false;
		inOff = false;
		showColla = false;
		showPiume = false;
		canShoot = false;
		ingameover = false;
		
		targetTokenColla = 0;
		targetTokenPiume = 0;
		timepassed = 0f;

		pointsstr = points.ToString();
		guiScript.SetPunti(pointsstr);
		time = 0f;
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Parks the projectile hidden at startPos with its collider off and places the targets; the
	/// pool is built on the first call.
	/// </summary>
	public void SetLevel()
	{
		timepassed = 0f;
		moTarget.position = startPos;
		moTarget.gameObject.SetActive(false);
		moTarget.collider.enabled = false;
		moTargetColla.renderer.enabled = false;
		moTargetPiume.gameObject.SetActive(false);
		pointsstr = points.ToString();
		
		if(!prefabInizializzati){
			InizializatePrefab();
		}
	
		for(int i = 0; i < arrayPrefab.Length; i++){
			arrayPrefab[i].SetActive(false);
			arrayPrefab[i].GetComponent<targetRandomMover>().enabled = false;
		}
		
		// Only the first numberTarget[level-1] clones are switched on; the rest stay inactive for
		// this level, each on a free cell of its own.
		ArrayList libere = new ArrayList(arrayBool);
		for(int i = 0; i < numberTarget[level-1]; i++){
			arrayPrefab[i].SetActive(true);
			int posArrayBool = RandomGenTarget(libere);
			arrayPrefab[i].transform.position = new Vector3(floor.grid[posArrayBool].transform.position.x, arrayPrefab[i].transform.position.y, floor.grid[posArrayBool].transform.position.z);
			arrayPrefab[i].GetComponent<targetRandomMover>().enabled = true;
			arrayPrefab[i].GetComponent<targetRandomMover>().SetMover();
			
			arrayPrefab[i].GetComponent<targetRandomMover>().ResetStatus();
		}
		
		// Clears the SmoothDamp velocity so the next shot does not carry motion from an earlier
		// one.
		curVel = defCurVel;
	}
	
	void Update ()
	{
		if(start){
			if(!inOff){
				inOff = true;
				// Taps are ignored for the first 0.3 s of each level, until AttivaShoot sets
				// canShoot.
				StartCoroutine(AttivaShoot());
			}
			ManageGui();
			timepassed += Time.deltaTime;
			rateOfFire += Time.deltaTime;
			
			ShootingWell();
			
			if(shoot){
				animatorMine();
			}
			
			// The phase changes only when all of this level's targets are in targetTokenColla at
			// the same moment; a target leaves that count when its timed state runs out, so the
			// hits must fall within overlapping windows.
			if(!step && targetTokenColla == numberTarget[level-1]){
				step = true;
				piumetime = time;
			} else if(step && targetTokenPiume == numberTarget[level-1] && !once){
				once = true;
				end = true;
			}
			
			// ManageGui ran earlier this frame, so an end raised by the timer or by a target has
			// already started TimeHaiPerso or TimeHaiVinto there and the ingameover guard makes
			// this start do nothing; it takes effect only when end was set just above.
			if(end){
				StartCoroutine(TimeHaiVinto());
			}
		}
	}
	
	/// <summary>
	/// Runs each frame while shoot is set: starts the launch animation once, shows the phase's
	/// projectile look and sound, flies the projectile, and clears the shot when it arrives.
	/// </summary>
	void animatorMine()
	{
		if(!wfriendbool && !wshootok){
			wfriendbool = true;
			moTarget.localScale = Vector3.zero;
			StartCoroutine(AnimaFriend());
		}
		if(!step){
			if(!this.audio.isPlaying){
				this.audio.clip = glue;
				this.audio.Play();
			}
			moTargetColla.renderer.enabled = true;
		} else {
			if(!this.audio.isPlaying){
				this.audio.clip = piume;
				this.audio.Play();
			}
			moTargetPiume.gameObject.SetActive(true);
		}
		
		if(wshootok){
			// The smoothing time is proportional to the remaining distance: with timeLaunch 2, 60
			// units away gives 4 s and 15 units away gives 1 s.
			moTarget.position = Vector3.SmoothDamp(moTarget.position, shotTarget, ref curVel, timeLaunch * Vector3.Distance(moTarget.position, shotTarget) / 30f);
		}
		// The collider turns on only within about 4.5 units (squared distance 20), so targets are
		// hit near the landing spot and not along the flight; within 0.5 units (squared 0.25) the
		// shot is over and everything goes back to startPos.
		if((shotTarget - moTarget.position).sqrMagnitude < 20f){
			moTarget.collider.enabled = true;
			if((shotTarget - moTarget.position).sqrMagnitude < 0.25f){
				shoot = false;
				wshootok = false;
				moTarget.position = startPos;
				curVel = defCurVel;
				moTarget.collider.enabled = false;
				moTarget.gameObject.SetActive(false);
				moTargetColla.renderer.enabled = false;
				moTargetPiume.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Plays the friends' animations, triggers Testata 0.3 s later, and after another 0.1 s places
	/// the projectile at testaWacko and releases it by setting wshootok.
	/// </summary>
	IEnumerator AnimaFriend()
	{
		yield return new WaitForEndOfFrame();
		wackofriend.animation.Play("Take 001");
		wackofriendSecchio.animation.Play("Take 001");
		yield return new WaitForSeconds(0.3f);
		wackoAnimator.SetTrigger("Testata");
		yield return new WaitForSeconds(0.1f);
		moTarget.localScale = dimLancio;
		moTarget.position = testaWacko.position;
		wshootok = true;
		moTarget.gameObject.SetActive(true);
		wfriendbool = false;
	}

	/// <summary>
	/// The target is taken only when no shot is in flight, so a tap during a flight does not
	/// redirect it; shotCo or shotPi still counts every call, by phase.
	/// </summary>
	public void PositionTheTarget(Vector3 target)
	{
		if(!shoot){
			shotTarget = target;
		}
		shoot = true;
		if(!step){
			shotCo++;
		} else {
			shotPi++;
		}
	}

	/// <summary>
	/// Picks a uniformly random entry of freeCells and returns the grid index stored there.
	/// </summary>
	int RandomGenTarget(ArrayList freeCells)
	{
		int pos = UnityEngine.Random.Range(0, freeCells.Count);
		
		int posArray = (int) freeCells[pos];
		// The chosen cell leaves the list, so a later pick from it takes another.
		freeCells.RemoveAt(pos);
		
		return posArray;
	}
	
	/// <summary>
	/// Returns whole seconds left, rounded up: timeLimit 30 with timepassed 12.3 gives 18. Once end
	/// is set, the value freezes at endTime, the last count taken before it; a count of 0 sets end
	/// itself.
	/// </summary>
	float timer()
	{
		if(start){
			time = timeLimit;
			
			if(!end){
				time = Mathf.Ceil(timeLimit - timepassed);
				endTime = time;
			}
			time = endTime;
			
			if(time <= 0){
				end = true;
				return 0f;
			}
			return time;
		}
		return 0f;
	}
	
	/// <summary>
	/// Called by a target on a scoring hit. In the first phase the first hit of a shot restarts
	/// ComboCounter by name, which the string form of StopCoroutine needs; later hits of the same
	/// shot only raise comboNum.
	/// </summary>
	public void pointer()
	{
		points += pointsinc;
		pointsstr = points.ToString();
		guiScript.SetPunti(pointsstr);
		
		comboNum++;
		
		if(!comboFirstHit && !step){
			comboFirstHit = true;
			txtCombo.text = string.Empty;
			goCombo.particleSystem.enableEmission = false;
			StopCoroutine("ComboCounter");
			StartCoroutine("ComboCounter");
		}
	}
	
	/// <summary>
	/// Takes back one hit's points; a target calls it when its first-phase state wears off.
	/// </summary>
	public void Toglipointer()
	{
		points -= pointsinc;
		pointsstr = points.ToString();
		guiScript.SetPunti(pointsstr);	
	}
	
	/// <summary>
	/// Waits 0.1 s to gather the other hits of the same shot; with N above 1 it shows the combo at
	/// the shot spot and lowers timepassed by N, so three hits put three seconds back on the clock.
	/// </summary>
	IEnumerator ComboCounter()
	{
		yield return new WaitForSeconds(0.1f);
		if(comboNum > 1){
			goCombo.particleSystem.enableEmission = true;
			txtCombo.text = "Combo + " + comboNum + "s";
			goCombo.transform.position = new Vector3(shotTarget.x,goCombo.transform.position.y,shotTarget.z);
			timepassed -= comboNum;
			yield return new WaitForSeconds(1f);
			goCombo.particleSystem.enableEmission = false;
			txtCombo.text = string.Empty;
		}
	}
	
	void ShootingWell()
	{
		if(canShoot){

			// Fires on release of the first touch or of the left mouse button.
			if(((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))){
				
				// An accepted release resets the cooldown and the combo counters even when the ray
				// hits nothing.
				if(rateOfFire >= 0.5f){
					rateOfFire = 0f;
					comboNum = 0;
					comboFirstHit = false;
					Ray ray;
					if(Input.touchCount > 0){
						ray = cam.ScreenPointToRay(Input.GetTouch(0).position);
					}  else {
						ray = cam.ScreenPointToRay(Input.mousePosition);
					}

					RaycastHit hit;
					if(Physics.Raycast(ray, out hit, Mathf.Infinity) && !end){
						// Objects tagged gui are skipped, and the shot aims at the hit object's
						// position, not the exact point the ray struck.
						if(hit.transform.tag != "gui")
							PositionTheTarget(hit.transform.position);
					}
				}
			}
		}
	}
	
	public void shootSound()
	{
		wacko.audio.Play();
	}
	
	void ManageGui()
	{
		float time = timer();
		guiScript.SetTimer(time);
		if(!showColla && !step) {
			showColla = true;
			StartCoroutine(OnOffGui(collaGUI.gameObject, 0.5f, 2f));
		} else if(!showPiume && step){
			showPiume = true;
			StartCoroutine(OnOffGui(piumeGUI.gameObject, 0.5f, 2f));
		}
		
		// time is the frozen count here: a win needs time left and every target counted in the
		// second phase; anything else, including the timer reaching 0, is a loss.
		if(end){
			if(time != 0 && targetTokenPiume == numberTarget[level-1]){
				StartCoroutine(TimeHaiVinto());
			} else {
				StartCoroutine(TimeHaiPerso());
			}
		}
	}
	
	IEnumerator TimeHaiPerso()
	{
		if(!ingameover){
			ingameover = true;
			wackoAnimator.SetTrigger("Arrabiato");
			StartCoroutine(AudioLivelloPerso());
			yield return new WaitForSeconds(2f);
			guiScript.HaiPerso();
		}
	}
	
	IEnumerator TimeHaiVinto()
	{
		if(!ingameover){
			ingameover = true;
			wackoAnimator.SetTrigger("Ride");
			StartCoroutine(AudioLivelloVinto());
			yield return new WaitForSeconds(2f);
			guiScript.HaiVinto();
			livelloSbloccato = true;
		}
	}
	
	/// <summary>
	/// Banks the score plus the end-of-level bonus, so a retry of the next level returns to it;
	/// level stops at numberTarget.Length, after which the last level repeats with less time.
	/// </summary>
	public void NextLevel()
	{
		points = points + puntiFineLivello;
		pointsOldLevel = points;
		if(level < numberTarget.Length){
			level++;
		}
		InizLevel();
	}
	
	void InizLevel()
	{
		guiScript.SetLevel(level);
		// Each level keeps 90% of the previous limit: 30 s becomes 27 s, then 24.3 s.
		timeMax = timeMax - timeMax/10f;
		timeLimit = timeMax;
		SetLevel();
		ResetLevel();
	}
	
	/// <summary>
	/// Shows the banner after tempoon seconds for tempooff seconds; on level 1 the tap hints then
	/// show for 2.5 s.
	/// </summary>
	IEnumerator OnOffGui(GameObject guiGO, float tempoon, float tempooff)
	{
		yield return new WaitForSeconds(tempoon);
		guiGO.SetActive(true);
		yield return new WaitForSeconds(tempooff);
		if(level == 1){
			tap.SetActive(true);
			tocca.SetActive(true);
		}
		guiGO.SetActive(false);
		yield return new WaitForSeconds(2.5f);
		if(level == 1){
			tap.SetActive(false);
			tocca.SetActive(false);
		}
	}
	
	IEnumerator AttivaShoot()
	{
		yield return new WaitForSeconds(0.3f);
		canShoot = true;
	}
	
	IEnumerator StopFriends()
	{
		yield return new WaitForSeconds(0.3f);
		wackofriend.animation.Stop();
		wackofriendSecchio.animation.Stop();
	}
	
	/// <summary>
	/// The music drops to a third while the win clip plays, then returns to its earlier volume.
	/// </summary>
	IEnumerator AudioLivelloVinto()
	{
		float volumeAlto = audioLivello.volume;
		float volumeBasso = audioLivello.volume/3f;
		audioLivello.volume = volumeBasso;
		audio.PlayOneShot(audioVinto);
		yield return new WaitForSeconds(audioVinto.length);
		audioLivello.volume = volumeAlto;
		yield return new WaitForSeconds(0.1f);
	}
	
	/// <summary>
	/// The loss and angry clips start together; the music stays at a third for the length of the
	/// loss clip.
	/// </summary>
	IEnumerator AudioLivelloPerso()
	{
		float volumeAlto = audioLivello.volume;
		float volumeBasso = audioLivello.volume/3f;
		audio.PlayOneShot(audioPerso);
		audioLivello.volume = volumeBasso;
		audio.PlayOneShot(audioArrabiato);
		yield return new WaitForSeconds(audioPerso.length);
		audioLivello.volume = volumeAlto;
		yield return new WaitForSeconds(0.1f);
	}
}
