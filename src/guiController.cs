using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-game GUI on the object "GUI" of every mini-game scene ("001".."010"). It shows what the game
/// controller sends (timer, points, level, bar, hints) and the start, win and lose pages, whose
/// buttons drive the controller by message. The game's best score is kept in "point_NNN" and added
/// to "point_total"; the ranking is drawn by WackoGUIAR on the same object.
/// </summary>
public class guiController : MonoBehaviour {

	public GUISkin style;
	public AudioClip click;
	public AudioClip photo;
	public GUIText[] guiCountDown = new GUIText[0];
	public List<Amico> classificaList = new List<Amico>();
	public List<Amico> classificaAmici = new List<Amico>();
	[HideInInspector]
	public GameObject tutorialGO;

	// Pagine: prima del via, in gioco, livello vinto, livello perso
	private const int INIZIO = 0, GIOCO = 1, VINTO = 2, PERSO = 3;
	private int pagina = INIZIO;

	private float tempo;
	private string punti = "0";
	private int livello = 1;
	private int errori;
	private bool mostraErrori;
	private string gavettoni;
	private float barra;
	private bool barraUsata;
	private bool barraAttiva = true;
	private float fineLampeggio;
	private bool countDown;

	private int nGioco;
	private float percWidth, percHeight;
	private GameObject zController;
	private ControllerPausa pausa;
	private ScreenshotCamera fotoCamera;
	private WackoGUIAR classifica;
	private SystemaScript sysScript;

	void Awake () {
		// La classifica resta chiusa finche' non viene chiesta
		classifica = GetComponent<WackoGUIAR>();
		if(classifica != null) classifica.enabled = false;
		// Nel gioco 001 i pannelli vinto/perso sono quelli 3D di ControllerPausa, premuti da RayButton
		pausa = GetComponent<ControllerPausa>();
	}

	void Start () {
		useGUILayout = false;
		// Le scene dei giochi si chiamano "001".."010"
		int.TryParse(Application.loadedLevelName, out nGioco);
		sysScript = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		zController = GameObject.Find("zController");
		Object[] camere = FindObjectsOfType(typeof(ScreenshotCamera));
		if(camere.Length > 0) fotoCamera = camere[0] as ScreenshotCamera;
		AccendiSpegniCountDown(false);
	}

	void OnGUI () {
		// Durante il conto alla rovescia della foto e in classifica non si disegna niente
		if(countDown || (classifica != null && classifica.enabled)) return;
		if(style != null) GUI.skin = style;
		percWidth = Screen.width * 0.01f;
		percHeight = Screen.height * 0.01f;

		if(pagina == INIZIO) {
			// Nel gioco 001 si parte dal pulsante 3D "GuiGioca"
			if(pausa == null) PaginaInizio();
			return;
		}
		Hud();
		if(pagina == VINTO) PaginaFinale("Hai vinto!", true);
		else if(pagina == PERSO) PaginaFinale("Hai perso!", false);
	}

	private void Hud () {
		float riga = percHeight * 6;
		GUI.Label(new Rect(percWidth * 3, percHeight * 2, percWidth * 30, riga), "Tempo: " + Mathf.CeilToInt(Mathf.Max(tempo, 0)));
		GUI.Label(new Rect(percWidth * 37, percHeight * 2, percWidth * 26, riga), "Livello " + livello);
		GUI.Label(new Rect(percWidth * 67, percHeight * 2, percWidth * 30, riga), "Punti: " + punti);
		if(mostraErrori) {
			GUI.Label(new Rect(percWidth * 3, percHeight * 8, percWidth * 30, riga), "Errori: " + errori);
		}
		if(gavettoni != null) {
			GUI.Label(new Rect(percWidth * 3, percHeight * 8, percWidth * 40, riga), "Gavettoni: " + gavettoni);
		}
		// Lampeggia a 5 Hz fino a fineLampeggio
		bool lampeggio = Time.time < fineLampeggio && Mathf.Repeat(Time.time, 0.2f) >= 0.1f;
		if(barraUsata && barraAttiva && !lampeggio) {
			Rect fondo = new Rect(percWidth * 10, percHeight * 90, percWidth * 80, percHeight * 4);
			GUI.Box(fondo, string.Empty);
			GUI.Box(new Rect(fondo.x, fondo.y, fondo.width * Mathf.Clamp01(barra * 0.01f), fondo.height), Mathf.RoundToInt(barra) + "%");
		}
	}

	private void PaginaInizio () {
		if(Bottone(0, "Gioca")) Messaggio("RestartGame");
		if(tutorialGO != null && Bottone(1, "Come giocare")) tutorialGO.SetActive(true);
		if(Bottone(2, "Esci")) Esci("AR_Start");
	}

	private void PaginaFinale (string titolo, bool vinto) {
		GUI.Label(new Rect(percWidth * 20, percHeight * 20, percWidth * 60, percHeight * 8), titolo);
		GUI.Label(new Rect(percWidth * 20, percHeight * 28, percWidth * 60, percHeight * 6), "Punti: " + punti);
		int riga = 0;
		if(pausa == null) {
			if(vinto && Bottone(riga++, "Livello successivo")) Messaggio("NextLevel");
			if(!vinto && Bottone(riga++, "Riprova")) Messaggio("ResetLevel");
			if(Bottone(riga++, "Ricomincia")) Messaggio("RestartGame");
		}
		if(vinto && fotoCamera != null && Bottone(riga++, "Foto")) fotoCamera.ScattaFoto();
		if(classifica != null && Bottone(riga++, "Classifica")) StartCoroutine(Classifica());
		if(Bottone(riga++, "Esci")) Esci("AR_Start");
		if(Bottone(riga++, "Menu")) Esci("Wackattack");
	}

	private bool Bottone (int riga, string testo) {
		if(GUI.Button(new Rect(percWidth * 20, percHeight * (36 + riga * 9.5f), percWidth * 60, percHeight * 8), testo)) {
			audio.PlayOneShot(click);
			return true;
		}
		return false;
	}

	// RestartGame, NextLevel e ResetLevel del controller del gioco (alcuni sono privati)
	private void Messaggio (string metodo) {
		pagina = GIOCO;
		zController.SendMessage(metodo);
	}

	private void Esci (string scena) {
		Time.timeScale = 1f;
		Application.LoadLevel(scena);
	}

	// Tiene il record del gioco in point_NNN; point_total somma i record e i punti del multiplayer
	private void SalvaPunti () {
		int p;
		if(nGioco < 1 || !int.TryParse(punti, out p)) return;
		string chiave = "point_" + nGioco.ToString().PadLeft(3, '0');
		int record = sysScript.ppScript.GetInt(chiave, false);
		if(p > record) {
			sysScript.ppScript.SetInt(chiave, p, false, false);
			sysScript.ppScript.SetInt("point_total", sysScript.ppScript.GetInt("point_total", false) + p - record, true, false);
		}
	}

	private IEnumerator Classifica () {
		NetworkGalvalixBased nkagn = sysScript.nkagn;
		classificaList.Clear();
		classificaAmici.Clear();
		classifica.enabled = true;
		nkagn.isLoading = true;
		yield return StartCoroutine(nkagn.CheckConnection(false));
		if(nkagn.isConnected) yield return StartCoroutine(CaricaClassifica(classificaList, false));
		if(nkagn.isConnected) yield return StartCoroutine(CaricaClassifica(classificaAmici, true));
		if(!nkagn.isConnected) {
			classifica.popupMessage[0] = "Connessione persa.";
			classifica.popupMessage[1] = "ok";
			classifica.showPopup = true;
		}
		nkagn.isLoading = false;
	}

	private IEnumerator CaricaClassifica (List<Amico> lista, bool amici) {
		NetworkGalvalixBased nkagn = sysScript.nkagn;
		yield return StartCoroutine(nkagn.LeaderBoard(nGioco, amici));
		if(!nkagn.isConnected || nkagn.leaderBoard == null) yield break;
		for(int i = 0; i < nkagn.leaderBoard.GetLength(0); i++) {
			if(nkagn.leaderBoard[i,2].ToString() != "null") {
				lista.Add(new Amico("1", nkagn.leaderBoard[i,0], Avatar(nkagn.leaderBoard[i,1].ToString()), nkagn.leaderBoard[i,2], nkagn.leaderBoard[i,3]));
			}
		}
	}

	private int Avatar (string avatarS) {
		int avatar;
		if(avatarS.Length <= 2 && int.TryParse(avatarS, out avatar) && avatar >= 0 && avatar < classifica.avatar.Length) return avatar;
		return 0;
	}

	public void SetTimer (float t) {
		tempo = t;
	}

	public void SetPunti (string p) {
		punti = p;
	}

	// Ogni controller lo chiama quando avvia un livello
	public void SetLevel (int l) {
		livello = l;
		pagina = GIOCO;
	}

	public void SetErrori (int e) {
		errori = e;
		mostraErrori = true;
	}

	// Colpi a segno su colpi per vincere, per esempio "2/5"
	public void SetGavettone (string g) {
		gavettoni = g;
	}

	// Percentuale 0..100; la barra compare dalla prima chiamata
	public void SetBarra (float b) {
		barra = b;
		barraUsata = true;
	}

	public void AttivaBarra () {
		barraAttiva = true;
	}

	public void DisattivaBarra () {
		barraAttiva = false;
	}

	public void StartLampeggiaBarra (float secondi) {
		fineLampeggio = Time.time + secondi;
	}

	public void StopLampeggiaBarra () {
		fineLampeggio = 0;
	}

	public void HaiVinto () {
		pagina = VINTO;
		SalvaPunti();
		if(pausa != null) pausa.HaiVinto();
	}

	public void HaiPerso () {
		pagina = PERSO;
		SalvaPunti();
		if(pausa != null) pausa.HaiPerso();
	}

	public void AccendiSpegniCountDown (bool acceso) {
		countDown = acceso;
		foreach(GUIText g in guiCountDown) {
			g.enabled = acceso;
		}
	}

	// Come in arGUI: il primo GUIText figlio e' il testo, i due seguenti le ombre a (1,1) e (-1,-1)
	public void ShadowText (GUITexture button, Vector2 pos, float size) {
		GUIText[] texts = button.GetComponentsInChildren<GUIText>();
		Vector2[] scarti = { Vector2.zero, new Vector2(1, 1), new Vector2(-1, -1) };
		for(int i = 0; i < texts.Length && i < scarti.Length; i++) {
			texts[i].pixelOffset = pos + scarti[i];
			texts[i].fontSize = Mathf.FloorToInt(size);
		}
	}
}
