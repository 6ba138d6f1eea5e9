/*
 * Drives the augmented-reality scan screen: Awake lays out GUITextures in proportion to the
 * screen, Start reads the sound and card-ownership prefs, and Update turns taps into button
 * presses and releases. TrackedCard and UntrackedCard are called from outside when a card is seen
 * or lost. TrackedCard records the card and shows a spinner, then a skip button after three
 * seconds, and FinishedAnim opens the result box. From that box the player loads the level named
 * by liv, loads the Wackattack scene, or closes the box to scan again. Card ownership is one
 * character per card, kept in ownedArray and written back to prefs whenever a scan grants power.
 */
using UnityEngine;
using System.Collections;

public class arGUI : MonoBehaviour {

	public AudioClip click;
	public AudioClip unlockedCard;

	public Texture buttonPush;
	public Texture exitPush;

	public Texture[] icone, forze;
	public string liv;
	public bool guiAttivo;

	/// <summary>
	/// One percent of the screen width and height in pixels, so every inset below scales with the
	/// device; e.g. on an 800-pixel-high screen percHeight is 8.
	/// </summary>
	private float percWidth, percHeight;
	private Vector3 inputPos;
	private bool boolInput;

	private GUITexture guiGioca, guiInquadra, guiInquadraText, guiSfondo, guiBlu, guiIcona, guiFuoco;
	private GUITexture guiVaialgioco, guiWackattacca, guiNuovacard, guiForza;
	private GUITexture loading, guiExit, skipButton;
	private GUIText guiBravo;
	private Transform loadAnim;
	private GameObject goBoxGioca;

	private bool inputDown, inputUp;
	private Vector3 inputPosition;
	/// <summary>
	/// The button pressed on the last touch-down and its normal texture; a release acts only on the
	/// button stored here, so press and release must land on the same button.
	/// </summary>
	private GUITexture currentPush;
	private Texture currentTexture;

	private SystemaScript sysScript;
	private MultiplayerTaccheScript taccheScript;

	/// <summary>
	/// One state character per card: '0' and '1' both grant power on scan ('0' shows the unlock
	/// text), and anything else only shows the already-recharged text.
	/// </summary>
	private string ownedCards;
	private char[] ownedArray;

	private bool focusModeSet;
	public AudioSource[] allAudio;
	public int theGiuego;
	public int theGiuego2;

	// Use this for initialization
	void Awake () {
		// Preleva le variabili di Sistema
		GameObject zSystem = GameObject.Find("zSystem");
		sysScript = zSystem.GetComponent<SystemaScript>();
		taccheScript = zSystem.GetComponent<MultiplayerTaccheScript>();

		// Calcola percentuali di placement
		percWidth = Screen.width * 0.01f;
		percHeight = Screen.height * 0.01f;

		// Assegna animazione caricamento
		loadAnim = GameObject.Find("LoadAnim").transform;
		// Viewport point near the bottom-right corner; the z of 16 is the distance in front of
		// LoadCamera where the spinner is placed.
		Vector3 inQuadra = new Vector3(0.85f, 0.08f, 16);
		loadAnim.position = GameObject.Find("LoadCamera").camera.ViewportToWorldPoint(inQuadra);

		// Assegna i GUI lasciati in giro
		guiInquadra = transform.Find("GuiInquadra").guiTexture;
		guiInquadraText = transform.Find("GuiInquadraText").guiTexture;
		loading = transform.Find("Loading").guiTexture;
		guiExit = transform.Find("ExitButton").guiTexture;
		guiFuoco = transform.Find("GuiFuoco").guiTexture;
		skipButton = GameObject.Find("SkipButton").guiTexture;

		// Setta i pixelInset dei GUITexture lasciati in giro
		guiExit.pixelInset = new Rect(-percWidth*15, -percWidth*15, percWidth*10, percWidth*10);
		guiInquadra.pixelInset = new Rect(-percWidth * 45, -percWidth * 60, percWidth * 90, percWidth * 120);
		guiInquadraText.pixelInset = new Rect(-percWidth * 34f, percWidth * 34, percWidth * 68, percWidth * 17);
		guiFuoco.pixelInset = new Rect(-percWidth * 36, percWidth * -55, percWidth * 72, percWidth * 9);
		// The loading image is a square whose side equals the screen height, centred on its
		// anchor.
		loading.pixelInset = new Rect(-Screen.height*0.5f,-Screen.height*0.5f, Screen.height, Screen.height);
		float skipSize = percHeight*12f;
		skipButton.pixelInset = new Rect(-skipSize*0.5f, -skipSize*0.5f, skipSize, skipSize);

		// Assegna i GUI all'interno del box gioca
		goBoxGioca = transform.Find("GuiBoxGioca").gameObject;
		guiSfondo = goBoxGioca.transform.Find("GuiSfondo").guiTexture;
		guiBlu = goBoxGioca.transform.Find("GuiBlu").guiTexture;
		guiIcona = goBoxGioca.transform.Find("GuiIcona").guiTexture;
		guiBravo = goBoxGioca.transform.Find("GuiBravo").guiText;
		guiForza = goBoxGioca.transform.Find("GuiForza").guiTexture;
		guiVaialgioco = goBoxGioca.transform.Find("GuiVaialgioco").guiTexture;
		guiWackattacca = goBoxGioca.transform.Find("GuiWackattacca").guiTexture;
		guiNuovacard = goBoxGioca.transform.Find("GuiInquadraNuovaCard").guiTexture;

		// Setta i pixelInset all'interno del boxGioca
		guiSfondo.pixelInset = new Rect(-percHeight * 37.5f, -percHeight * 50, percHeight * 75, percHeight * 100);
		guiBlu.pixelInset = new Rect(-percHeight * 22.5f, -percHeight * 22.5f, percHeight * 45, percHeight * 45);
		guiIcona.pixelInset = new Rect(-percHeight * 35, 0f, percHeight * 70, percHeight * 35);
		guiForza.pixelInset = new Rect(percHeight * 12.5f, percHeight * 0.5f, percHeight * 5, percHeight * 5);
		// The three result buttons are 35% of the screen height wide and a quarter of that tall,
		// stacked listInter apart; at 800 px high that is 280 by 70, spaced 100 px.
		float buttonWid = percHeight * 35;
		float listInter = percHeight * 12.5f;
		guiVaialgioco.pixelInset = new Rect(-buttonWid * 0.5f, -buttonWid * 0.125f + listInter, buttonWid, buttonWid * 0.25f);
		guiWackattacca.pixelInset = new Rect(-buttonWid * 0.5f, -buttonWid * 0.125f, buttonWid, buttonWid * 0.25f);
		guiNuovacard.pixelInset = new Rect(-buttonWid * 0.5f, -buttonWid * 0.125f - listInter, buttonWid, buttonWid * 0.25f);
		
		// Imposta le ombre ai diversi GUI
		ShadowText(null, new Vector2(0f,percHeight*35), percHeight*5f, guiBravo);
		ShadowText(guiVaialgioco, new Vector2(0f,listInter), percHeight*4.5f);
		ShadowText(guiWackattacca, new Vector2(0f,0f), percHeight*3.75f);
		ShadowText(guiNuovacard, new Vector2(0f,-listInter), percHeight*3.75f);

		// Disabilita tutti gli elementi non necessari
		loading.enabled = false;
		goBoxGioca.SetActive(false);
		loadAnim.gameObject.SetActive(false);
		guiAttivo = false;
		skipButton.enabled = false;

		// Raccoglie tutti gli audiosource in gioco
		allAudio = Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
	}

	void Start() {
		// If continuous autofocus is accepted, the focus hint stays hidden; otherwise Update
		// requests a focus on taps instead.
		focusModeSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
		if(focusModeSet) {
			guiFuoco.enabled = false;
		}
		if(!focusModeSet) {
			Debug.Log("Failed to set focus mode (unsupported mode).");
		}

		// With the sound pref off, each collected source is muted by zeroing its volume rather
		// than being stopped.
		if(!sysScript.ppScript.GetBool("sound", false)) {
			for(int i = 0; i < allAudio.Length; i++) {
				allAudio[i].volume = 0f;
			}
		}

		ownedCards = sysScript.ppScript.GetString("owned_cards", false);

		// Controlla se il mazzo è vuoto (prima partita), nel caso ne creo uno
		if(string.IsNullOrEmpty(ownedCards)) {
			for(int i = 0; i < 40; i++) {
				ownedCards += "0";
			}
		}
		ownedArray = ownedCards.ToCharArray();
	}

	void Update () {
		// Fai girare l'animazione
		if(loadAnim.gameObject.activeInHierarchy) loadAnim.Rotate(-Vector3.forward * 5);

		// Controlla se il tasto è toccato
		if(Input.GetMouseButtonDown(0))	{
			inputDown = true;
			inputPosition = Input.mousePosition;
		} else if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began)	{
				inputDown = true;
				inputPosition = Input.GetTouch(0).position;
			} else {
				inputDown = false;
			}
		} else {
			inputDown = false;
		}

		// Se il tasto è spinto
		if(inputDown)	{
			// Without continuous focus, a tap while the result box is closed asks the camera for a
			// single autofocus.
			if(!focusModeSet && !guiAttivo) CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
			// The result-box buttons react only while the box is open, the exit button only while
			// it is closed.
			if(guiAttivo && guiVaialgioco.HitTest(inputPosition)) 		PushButton(guiVaialgioco, buttonPush);
			if(guiAttivo && guiWackattacca.HitTest(inputPosition)) 		PushButton(guiWackattacca, buttonPush);
			if(guiAttivo && guiNuovacard.HitTest(inputPosition)) 		PushButton(guiNuovacard, buttonPush);
			if(!guiAttivo && guiExit.HitTest(inputPosition)) 			PushButton(guiExit, exitPush);
		}

		// Controlla se il tasto è rilasciato
		if(Input.GetMouseButtonUp(0))	{
			inputUp = true;
			inputPosition = Input.mousePosition;
		} else if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				inputUp = true;
				inputPosition = Input.GetTouch(0).position;
			} else {
				inputUp = false;
			}
		} else {
			inputUp = false;
		}
		
		// Se il tasto è rilasciato
		if(inputUp) {
			// liv stays empty until TrackedCard sets it, so this button cannot load a level before
			// a card is seen.
			if(guiAttivo && guiVaialgioco.HitTest(inputPosition) && currentPush == guiVaialgioco && !string.IsNullOrEmpty(liv)) {
				// Time.timeScale goes back to 1 because LoadScene waits with WaitForSeconds, which
				// runs on scaled time and would not finish at zero.
				Time.timeScale = 1f;
				loading.enabled = true;
				GoogleAnalytics.Client.SendEventHit("Game", "Played", liv, 200);
				StartCoroutine(LoadScene(liv));
			}
			if(guiAttivo && guiWackattacca.HitTest(inputPosition) && currentPush == guiWackattacca) {
				Time.timeScale = 1f;
				sysScript.ppScript.SetBool("wackAttackPage", true, true, true);
				loading.enabled = true;
				StartCoroutine(LoadScene("Wackattack"));
			}
			if(guiAttivo && guiNuovacard.HitTest(inputPosition) && currentPush == guiNuovacard) {
				goBoxGioca.SetActive(false);
				guiAttivo = false;
			}
			if(!guiAttivo && guiExit.HitTest(inputPosition) && currentPush == guiExit) {
				loading.enabled = true;
				StartCoroutine(LoadScene("Wackattack"));
			}
			// The skip button needs no matching press; any release over it while it is shown opens
			// the result box.
			if(skipButton.enabled && skipButton.HitTest(inputPosition)) {
				FinishedAnim();
			}
			// Runs on every release, so a press dragged off its button still gets its normal
			// texture back.
			ReleaseButton();
		}
	}

	private void PushButton(GUITexture button, Texture pushed) {
		audio.PlayOneShot(click);
		currentPush = button;
		currentTexture = button.texture;
		button.texture = pushed;
	}

	private void ReleaseButton() {
		if(currentPush != null) {
			currentPush.texture = currentTexture;
			currentPush = null;
			currentTexture = null;
		}
	}

	/// <summary>
	/// nGioco is a 1-based game number and forza starts at 2; e.g. nGioco 7, forza 3 uses icone[6],
	/// forze[1] and liv "007".
	/// </summary>
	public void TrackedCard(int nGioco, int forza) {
		theGiuego2 = nGioco;
		// The framing guide is hidden below, so the spinner and skip timer start only on the first
		// detection after UntrackedCard, not on repeat calls.
		if(guiInquadra.enabled) {
			loadAnim.gameObject.SetActive(true);
			StartCoroutine("SkipAnimation");
		}
		NewCardCollector(nGioco, forza);
		guiFuoco.enabled = false;
		guiInquadra.enabled = guiInquadraText.enabled = guiExit.enabled = false;
		guiIcona.texture = icone[nGioco - 1];
		guiForza.texture = forze[forza-2];
		liv = nGioco.ToString().PadLeft(3, '0');
		GoogleAnalytics.Client.SendEventHit("ScanCard", "Scanned", nGioco+":"+forza, 100);
	}

	private IEnumerator SkipAnimation() {
		yield return new WaitForSeconds(3f);
		loadAnim.gameObject.SetActive(false);
		skipButton.enabled = true;
	}
	
	/// <summary>
	/// The guiAttivo check lets this run once per opened box; ShadowText is reapplied because
	/// NewCardCollector changed guiBravo.text and its copies need the new text.
	/// </summary>
	public void FinishedAnim() {
		if(!guiAttivo) {
			guiAttivo = true;
			goBoxGioca.SetActive(true);
			ShadowText(null, new Vector2(0f,percHeight*35), percHeight*5f, guiBravo);
			audio.PlayOneShot(unlockedCard);
			HideLoading();
		}
	}
	
	private void HideLoading() {
		// A string-named StopCoroutine only stops coroutines started by the same string, which is
		// why TrackedCard starts SkipAnimation by name.
		StopCoroutine("SkipAnimation");
		skipButton.enabled = false;
		loadAnim.gameObject.SetActive(false);
	}

	/// <summary>
	/// Brings back the framing guide and exit button, and the focus hint only when continuous focus
	/// failed; an open result box stays open.
	/// </summary>
	public void UntrackedCard() {
		guiInquadra.enabled = guiInquadraText.enabled = guiExit.enabled = true;
		if(!focusModeSet) {
			guiFuoco.enabled = true;
		}
		HideLoading();
	}
	
	// Funziona se text è il primo messo e pixelOffset a (0,0) è al centro
	// Altrimenti la formula va rivista
	private void ShadowText(GUITexture button, Vector2 pos, float size, GUIText mainText = null) {
		GUIText[] texts;
		// Se non cè button è un messaggio al pubblico, quindi la ricerca è diversa
		if(button != null) texts = button.GetComponentsInChildren<GUIText>();
		else texts = mainText.GetComponentsInChildren<GUIText>();
		// Se c'è mainText è il messaggio del pubblico
		if(mainText == guiBravo) {
			foreach(GUIText text in texts) {
				text.text = mainText.text;
			}
		}
		// Button labels need three texts, offset by (1,1) and (-1,-1); the message needs five,
		// offset 2 px in each direction; all sizes are floored to whole points.
		texts[0].pixelOffset = pos;
		if(button != null) {
			texts[1].pixelOffset = pos + new Vector2(1,1);
			texts[2].pixelOffset = pos + new Vector2(-1,-1);
			texts[0].fontSize = texts[1].fontSize = texts[2].fontSize = Mathf.FloorToInt(size);
		} else {
			texts[1].pixelOffset = pos + new Vector2(0,2);
			texts[2].pixelOffset = pos + new Vector2(0,-2);
			texts[3].pixelOffset = pos + new Vector2(-2,0);
			texts[4].pixelOffset = pos + new Vector2(2,0);
			texts[0].fontSize = texts[1].fontSize = texts[2].fontSize = texts[3].fontSize = texts[4].fontSize = Mathf.FloorToInt(size);
		}
	}

	///// Card Collector System /////
	private void NewCardCollector(int nGame, int frz) {
		Debug.Log("C:0");
		// Four strengths per game, strengths starting at 2; e.g. nGame 3, frz 4 gives 2*4 + 2 =
		// 10.
		int numCarta = (nGame-1)*4 + (frz-2);
		Debug.Log("C:1");
		// This default text stays for any state other than '0' or '1', where no power is added.
		guiBravo.text = "Per oggi hai già ricaricato:";
		Debug.Log("C:2");
		if (ownedArray[numCarta] == '0' || ownedArray[numCarta] == '1') {
			Debug.Log("C:3");
			guiBravo.text = "Bravo! Hai ricaricato:";
			if(ownedArray[numCarta] == '0') {
				Debug.Log("C:4");
				guiBravo.text = "Bravo! Hai sbloccato:";
			}

			Debug.Log("C:5");
			// The strength is added to the game's maximum and to the saved power value, keyed e.g.
			// "power_007" for game 7.
			taccheScript.maxes[nGame-1] += frz;

			Debug.Log("C:6");
			string itemString = "power_" + nGame.ToString().PadLeft(3, '0');
			Debug.Log("C:7");
			int value = sysScript.ppScript.GetInt(itemString, false);
			Debug.Log("C:8");
			sysScript.ppScript.SetInt(itemString, value+frz, false, false);

			Debug.Log("C:9");
			// Marking '2' makes a rescan show the already-recharged text; the string is rebuilt
			// from the array and saved.
			ownedArray[numCarta] = '2';
			Debug.Log("C:10");
			ownedCards = new string(ownedArray);

			Debug.Log("C:11");
			sysScript.ppScript.SetString("owned_cards", ownedCards, true, false);
			Debug.Log("C:12");
		}
	}
	
	/// <summary>
	/// The AR camera is disabled and garbage is collected, then the wait of three times the last
	/// frame's duration gives a few frames before the scene loads.
	/// </summary>
	IEnumerator LoadScene(string scene)	{
		GameObject.Find("ARCamera").GetComponent<Camera>().enabled = false;
		System.GC.Collect();
		yield return new WaitForSeconds(Time.deltaTime * 3);
		Application.LoadLevel(scene);
	}
}
