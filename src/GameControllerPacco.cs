using UnityEngine;
using System.Collections;

public class GameControllerPacco : MonoBehaviour {
	
	public GameObject scenaGioco; //prefab padre dell'ambiente di gioco, per attivare e disattivare clonando i material solo per la scena attuale
	public GameObject cameraPrincipale;
	public GameObject posizioneCameraGioco;
	public GameObject[] posizioneCameraPrimario;
	public GameObject centroNuvolette;
	private int tempPosizioneCamera;
	private bool muoviCamera;
	
	public ControlelrMousePacco controlelrMousePacco;
	public GameObject ArrowSwipeDx; //Swipe per inviare il wacko a destra
	public GameObject ArrowSwipeSx; //Swipe per inviare il wacko a sinistra
	public GameObject ArrowHold;	//Tap and hold per inquadrare il wacko
	public GameObject ArrowHoldDx;
	public GameObject ArrowHoldSx;
	public TextMesh tempo; 			//Tempo rimanente per aggiornare il label
	public float tempoLivello;		//Durata del livello
	public TextMesh txtPuntiLivello;
	
	//Wacko
	public GameObject wacko;		//GameObject padre del wacko, con tutte le componenti di movimento
	private Animator wackoAnimator;	//Referenza all'animator del wacko, per farlo muovere
	public Transform wackoEspostoDx;//Punto destro in cui e' esposto il wacko
	public Transform wackoEspostoSx;//Punto sinistro in cui e' esposto il wacko
	public Transform wackoNascostoDx;//Punto destro in cui e' nascosto il wacko
	public Transform wackoNascostoSx;//Punto sinistro in cui e' nascosto il wacko
	public Transform wackoNascostoCentro;//Punto sinistro in cui e' nascosto il wacko
	private Transform arrivoWacko;	//Usata dalla lerp per spostare il wacko, viene cambiata volta per volta
	private byte posizioneWacko;	//Logica di direzione in cui e' esposto il wacko --> 0 = Sx, 1 = Dx
	
	//Bersaglio Primario
	public PaccoBomba paccoBomba;		//Referenza alla classe gestione pacco bomba, per poter nascondere il tap and hold
	public GameObject esplosione;		//Prefab di sprite per l'esplosione
	public Renderer indicatoreEsplosione;	//Renderer che mostra l'indicatore di scampo per eludere l'esplosione
	private bool indicatoreAttivo;
	private Quaternion rotazioneWackoStart;
	public bool forzaArrivoPacco;		//Puo capitare che il bersaglio giri in tondo cercando il pacco, questo bool forza ogni tanto il bersaglio ad avvicinarsi di piu al pacco
	
	//Bersagli generali
	public GameObject[] entrateBersagli;//Punto in cui saranno instanziati i bersagli, questi saranno mossi per raggiungere la posizione di ingresso
	public GameObject padreBersagli;	//GameObject padre dei bersagli, per tenerli nell'editor piu organizzati
	public GameObject bersaglioPrimario;//Bersaglio principale, cioe il personaggio da indicare con il tap and hold
	private Animator bersaglioPrimarioAnimator; //Animator del bersaglio principale
	public GameObject[] bersaglioSecondario;	//Bersagli secondari, quelli che quando toccati incrementano il punteggio
	private Animator[] bersaglioSecondarioAnimator;	//Animator dei secondari
	public GameObject bersaglioErrato;			//Bersaglio di malus, quelli che quando toccati tolgono punti al punteggio
	private Animator bersaglioErratoAnimator;	//Animator degli arrabbiati
	public GameObject semaforo;			//GameObject del semaforo, dove c'e' il trigger per controllare il timer di scomparsa del wacko
	public GameObject puntoInterrogativo;	//Effetto visivo per mostare che il wacko e' stato notato
	public GameObject puntoEsclamativo;	//Effetto visivo per mostare che la scenata e' iniziata
	private bool guardaIntrono;			//Logica per essere sicuri di animare un solo punto di guarda intorno alla volta
	public float timeRateScoperto;	//Tollerazione di tempo che ci possono stare a scoprire il wacko, il gesto protrattu troppo a lungo fara scattare la scenata al bersaglio primario
	private float timeScoperto;		//Timer effettivo usato per far scattare la scenata
	private bool scopriWacko;		//Logica per segnalare la scoperta del wacko
	
	//Muretti laterali per controllo affezione se i bersagli sbattono il muso
	public GameObject murettoSx;
	public GameObject murettoDx;
	
	//Variabili libere
	public int nBersagliSecondari;	//Amount di bersagli secondari
	public int nBersagliErrati;		//Amount di bersagli erratici
	private GameObject[] vetBersagliSecondari;	//Vettore di appoggio che viene riempito con il lenght su nBersagliSecondari
	private int maxBersagliSecondariLivello;	//Amount massimo di bersagli che possono uscire, ovvero nBersagliSecondari + 1 (perche il primo elemento e' sempre 0)
	private GameObject[] vetBersagliErrati;		//Vettore di appoggio che viene riempito con il lenght su nBersagliErrati
	private int maxBersagliErratiLivello;		//Amount massimo di bersagli che possono uscire, ovvero nBersagliErrati + 1 (perche il primo elemento e' sempre 0)
	private Vector3[] vetArriviSecondari;		//Quando viene attivato un icona, gli viene assegnato un punto a caso di arrivo, cosi da farlo spostare senza coincidenze
	private Vector3[] vetArriviErrati;			//Stessa cosa per i bersagli secondari e erratici
	private Animator[] vetBersagliSecondariAnimator; //Animator degli icon secondari
	private Animator[] vetBersagliErratiAnimator;	//Animator degli icon erratici
	public GameObject[] ingressiSx;	//Punto sinistro da cui potranno entrare le bersagli secondari e erratici
	public GameObject[] ingressiDx;	//Punto destro da cui potranno entrare le bersagli secondari e erratici
	
	//Logiche di movimento
	public float timeRateStop;		//Tollerazione di sosta in un punto del bersaglio principale
	public float timeStop;			//Timer di sosta
	public float timeRateSecondari;	//Tollerazione di tempo che intercorre prima che un nuovo secondario/erratico venga attivato
	private float timeSecondari;	//Timer dell'intervallo di attivazione
	private float ingressoSecondari;	//Variabile di appoggio per render piu leggibile il codice su dove assegnare un punto di ingresso per i secondari
	private int randomSecondari;	//Va a prendere uno dei punti degli ingressi, scelto a random
	private int randomErrati;		//Stesso per gli errati
	private int nSecondariAttivi;	//Contatore dei secondari attivati, cosi da avere sempre almeno un Malus attivo
	private int nErratiAttivi;		//Stesso per gli errati
	private Vector3 arrivoSecondari;//Punto di arrivo per i secondari e erratici
	public Vector3 arrivoErrati;	//Stesso per gli errati
	private Vector3 posizioneArrivo;//Una variabile per dire dove deve andare il bersaglio primario
	private Vector3 velocita;		//Velocita del bersaglio principale, viene modificata per crescere ad ogni livello
	private Vector3 velocitaBersagli;//Velocita dei malus e secondari
	
	//Gestione Wacko
	private bool wackoInquadrato;	//Quando viene attivato il semaforo per dire che il wacko e' inquadrato
	public int nBersagliColpiti;		//Contatore dei secondari colpiti
	public int nBersagliErratiColpiti;	//Contatore dei malus colpiti
	public bool bersaglioPrimarioColpito;	//Booleano per segnalare che il malus e' stato colpito e che quindi il pacco non e' ancora esploso
	private float xWackoNascosto;	//Valore per evitare che il Wacko esca poco dal nascondiglio
	private float xWackoEsposto;	//Stesso per la posizione esposta
	private bool swipeWacko;		//Booleano per segnalare se e' in corso uno swipe
	private bool wackoNascosto;		//Booleano per segnalare se il Wacko e' nascosto o no
	public bool gameOver;			//Booleano per segnalare se il livello e' iniziato oppure no
	
	//Range che puo coprire il parco in uno dei due assi
	public float xParco;
	public float zParco;
	public GameObject zInizioParco;	//Usato per il punto iniziale del parco
	public GameObject zFineParco; //Usato per il punto finale del parco
	private float zTemp;			//Variabile di appoggio
	private float xRandom;			//Asse x per dare una posizione randomica all'oggetto richiamante
	private float zRandom;			//Asse z per dare una posizione randomica all'oggetto richiamante
	private Vector3 rangeErrore; 	//Errore in posizione x, y, z per comprendere eventuali spread nell'appoggio del bersaglio al terreno
	private bool randomOK;			//Bool di conitroll per dichiarare il range randomico accettabile
	private int i,j;				//i = Variabile indice nei cicli, j = Variabile indice nei cicli
	private float raggioEsplosione;	//Raggio dell'esplosione per controllare se il wakko si e' salvato dall'esplosione
	
	//Variabili per random livello
	public int livello;					//Livello per risultare leggibile dalla classe che gestisce il tempo
	private Vector3 velocitaOrigine;	//Velocita iniziale, per usarla come valore di incremento x livello
	private Vector3 velocitaBersagliOrigine;	//VelocitaBersagli iniziale, per usarla come valore di incremento x livello
	private float tempoLivelloOrigine;	//TempoLivello iniziale, per usarla come valore di incremento x livello
	private float timeRateScopertoOrigine;	//TIme rate scoperto iniziale, per usarla come valore di incremento x livello
	private float raggioEsplosioneOrigine;	//RaggioEsplosione iniziale, per usarla come valore di incremento x livello
	private int nBersagliSecondariOrigine;	//Valori iniziali per incrementare/decrementare l'amount di bersagli secondari ed errati
	private int nBersagliErratiOrigine;		//Stesso per i malus
	private int puntiTotLivello;				//Punti Tot da salvare per essere ereditati in un livello successivo
	public int puntiLivelloBase;				//Valori iniziali per punteggio
	private int camminataRandom;				//Bersaglio primario posiziona animazioni random
	private Vector3 posizioneWackoOrigine;		//Salva la posizione iniziale del wacko per poterlo resettare sia al replay che al prossimo livello
	public Animator bambinoAnimator;			//Animator del bambino
	private int indiceIngresso;					//Variabile per escludere alcune posizioni random
	private guiController guiC;
	private Quaternion rotazioneLook;
	
	//Grimilla
	public float timeRateLancioGhianda;
	private float timeLancioGhianda;
	private float magnitudeGhianda;
	public GameObject posizioneGhianda;			//Padre dell'effetto
	public GameObject ghianda;					//Oggetto singolo in grimilla
	public GameObject nuvolettaBambino;			//Grimilla
	//ControllerMouse
	private ControlelrMousePacco mouseController;
	private bool attivaLerpWacko;
	private bool ghiandareset;					//Boool per dire che e' pronta per tornare alla posizone iniziale
	public bool wackoAnimNascosto;				//Variabile per sapere che il wacko va animato correttamente ma e' nascosto
	private bool audioUccelli;					//Bool per evitare la ripetizione di audio ad intervalli all'infinito
	private bool musicEffect;					//Bool di appoggio per vedere se abilitare la loop di background audio
	private bool soundEffect;					//Bool di appoggio per vedere se abilitare la loop di background audio
	
	//Punteggio
	public int puntiPrimario;					//Punteggio raggiunto colpendo il bersaglio primario
	public int incrementoPuntiPrimario;			//Incremento ad ogni livello per rendere piu rilevante la cosa
	public int puntiSecondario;					//Punteggi dai bersagli malus
	public int puntiErrati;						//Punteggi dai bersagli buoni
	public int puntiFineLivello;
	private int puntiLivelloOld;
	
	//Audio
	public AudioClip audioSplash;				//Audio splash quando colpiscono il bersaglio principale
	public AudioClip audioVinto;				//Audio se il livello e' vinto
	public AudioClip audioPerso;				//Audio se il livello e' perso
	public AudioClip audioArrabiato;			//Audio urlo quando il timer finisce (indica che il bersaglio primario non e' stato toccato)
	public AudioClip audioRisata;				//Audio risata quando scappa dall'esplosione
	public AudioClip audioIdrante;				//Audio se idrante viene aperto
	public AudioClip audioBirds;				//Audio idrante aperto
	public AudioClip audioInterrogativo;		//Quando il bersaglio nota il wacko
	public AudioClip audioColpito;				//Suono quando il bersaglio viene colpito
	private AudioSource audioLivello;			//Referenza alla loop di background dell'audio del livello
	
	public GameObject musicaLivello;
	private float volumeMusicaStart;			//Volume della musica all'avvio, ripristinato ad ogni livello
	//Tocca
	private GameObject tocca;
	
	//Se il pacco non e' ancora arrivato per 5 sec, mettere forzaArrivoPacco
	private float timePrimarioNoPacco;
	
	void Start () {
		tocca = GameObject.Find("PrefabTocca");
		tocca.SetActive(false);
		// The music loop starts even when muted. When music is off it is silenced by volume below,
		// so it keeps its place in the loop.
		musicaLivello.audio.Play(); //E' una loop
		// This starts in the game-over state so Update does nothing until ResetLevel begins a
		// level.
		gameOver = true;
		mouseController = GameObject.Find("yMouseController").GetComponent<ControlelrMousePacco>();
		SystemaScript sp = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		musicEffect = sp.ppScript.GetBool("music",false);
		soundEffect = sp.ppScript.GetBool("sound",false);
		if(!musicEffect)
		{
			musicaLivello.audio.volume = 0; 
		}
		volumeMusicaStart = musicaLivello.audio.volume;
		if(!soundEffect)
		{
			audio.volume = 0; 	//sound
			mouseController.audio.volume = 0; //tap hold
		}
		// The collider radius is read before the origin values are stored, so the radius scaling
		// per level uses the scene's original radius.
		raggioEsplosione = GameObject.Find("Pacco").GetComponent<SphereCollider>().radius;	//Raggio dell'esplosione
		guiC = GameObject.Find("GUI").GetComponent<guiController>(); //Impostazioni GUI
		wackoAnimator = wacko.GetComponent<Animator>();	//Animator del wacko
		bersaglioPrimarioAnimator = bersaglioPrimario.GetComponent<Animator>();	//Animator del bersaglio primario
		bersaglioSecondarioAnimator = new Animator[bersaglioSecondario.Length];	//Init del vettore animator bersagli secondari
		for(int i = 0; i < bersaglioSecondario.Length; i++)
		{	//Setta gli animator dei bersagli secondari
			bersaglioSecondarioAnimator[i] = bersaglioSecondario[i].GetComponent<Animator>();
		}
		bersaglioErratoAnimator = bersaglioErrato.GetComponent<Animator>(); //Prende l'animator del bersaglio errato
		controlelrMousePacco.ResetVariabili(); //Resetta le coordinate della posizione touch nel mouseController
		// Touch input stays disabled until GestioneLivelli enables it at the start of a level.
		controlelrMousePacco.enabled = false;  //Per evitare la lettura delle coordinate spurie
		posizioneWackoOrigine = wacko.transform.position; //Salva la posizione iniziale del wacko per ripristinargli la posizione iniziale ad ogni replay
		//Salvataggi valori di default per il random
		velocita = Vector3.zero;
		velocitaBersagli = new Vector3(0.2f,0.2f,0.2f);
		velocitaOrigine = velocita;
		velocitaBersagliOrigine = velocitaBersagli;
		tempoLivelloOrigine = tempoLivello;
		timeRateScopertoOrigine = timeRateScoperto;
		raggioEsplosioneOrigine = raggioEsplosione;
		nBersagliSecondariOrigine = nBersagliSecondari;
		nBersagliErratiOrigine = nBersagliErrati;
		//Resetta il punteggio
		puntiLivelloOld = 0;
		puntiTotLivello = 0;
		
		//Booleani per la gestione del cambio livello random
		forzaArrivoPacco = false;	//Se il bersaglio non incontra il pacco in un intervallo di tempo allora setto a random a true per forzare l'incontro
		audioUccelli = false;		//Segnala che il livello e' riprodotto e quindi gli uccellini possono partire
		//Memorizza la rotazione iniziale del wacko
		rotazioneWackoStart = wacko.transform.rotation;
		//Spegnimento visuale degli effetti di ricerca wacko
		puntoEsclamativo.SetActive(false);
		puntoInterrogativo.SetActive(false);
		//Setta le variabili dell'esplosione
		GameObject.Find("Pacco").GetComponent<SphereCollider>().radius = raggioEsplosione; //Raggio dell'esplosione
		audioLivello = audio; //Audio loop del background
		//Init dei vettori che gestiscono i bersagli
		vetBersagliSecondari = new GameObject[nBersagliSecondari+1];
		// Sized from nBersagliSecondari, not nBersagliErrati, so the errati pool holds
		// nBersagliSecondari clones plus the unused slot 0. With 6 secondari and 9 errati at
		// start, only 6 errati ever exist.
		vetBersagliErrati = new GameObject[nBersagliSecondari+1];
		vetBersagliSecondariAnimator = new Animator[nBersagliSecondari+1];
		vetBersagliErratiAnimator = new Animator[nBersagliSecondari+1];
		vetArriviSecondari = new Vector3[nBersagliSecondari+1];
		vetArriviErrati = new Vector3[nBersagliSecondari+1];
		//Clonazione dei bersagli opportunamente salvati
		CreaBersagli();
	}
	
	
	//Pass to next level
	public void NextLevel()
	{
		//Metto il livello attuale aggiornato
		livello++;
		ResetLevel();
	}
	public void RestartGame()
	{
		//Resetto i valori per avviare il gioco
		livello = 1;
		puntiTotLivello = 0;
		puntiLivelloOld = 0;
		guiC.SetPunti(puntiTotLivello+"");
		ResetLevel();
	}
	//Metodo esterno per iniziare un livello, chiamato da gameContrpoller
	public void ResetLevel()
	{
		tocca.SetActive(false);
		
		// Restart from the score saved at the last win, so any loss keeps only points already
		// banked.
		puntiTotLivello = puntiLivelloOld;
		guiC.SetPunti(puntiTotLivello+""); //Livello default iniziale
		// The parcel and targets are placed before GestioneLivelli, because GestioneLivelli resets
		// the parcel and starts the fresh timers.
		RiposizionaBersagli();	//PRIMA LE POSIZIONI E POI I VALORI
		GestioneLivelli(livello);
		//Uccellini se si perde il livello (per non stressare troppo l'utente)
		StartCoroutine(AudioUccelli());
		gameOver = false;				//ATTIVO GLI UPDATE PER INIZIARE IL GIOCO
		// For the first 5 seconds NuovoArrivoPrimario does not steer the primary target toward the
		// parcel.
		timePrimarioNoPacco = Time.time + 5;
	}
	
	// Update is called once per frame
	void Update () {
		centroNuvolette.transform.LookAt(cameraPrincipale.transform);
		if(!gameOver)
		{
			GestionePosWacko();	//Movimenti e animazioni del Wacko
			GestioneBersagli();	//Posizioni e ingressi dei bersagli
			GestioneTempo();	//Contollo time ue
		}
	}
	
		
	
	//Metodo per gestire i livelli
	public void GestioneLivelli(int livelloAttuale)
	{
		//Setto la velocita in base al livello attuale
		tempoLivello = tempoLivelloOrigine - (tempoLivelloOrigine/10)*(livelloAttuale);	//Per ogni livello diminuisce di 1/10
		// This turns the duration into an absolute Time.time deadline, one second early.
		// GestioneTempo compares Time.time against it directly.
		tempoLivello = tempoLivello + Time.time - 1;	//Rinfresco il tempo attuale per assicurare l'errore dal lag
		// The tolerance for staying discovered also shrinks by a tenth of the origin per level,
		// reaching 0 at level 10.
		timeRateScoperto = timeRateScopertoOrigine - (timeRateScopertoOrigine/10)*(livelloAttuale);	//Stessa cosa, il tempo di tollerazione vicino al wacko rallenta man mano
		
		//separo velocita principale da secondarie ed errati per rendere piu fluido il gioco, meno incroci
		//Tolto il fattore lineare per renderle "viscide" con l'incremento esponenziale
		velocita = velocitaOrigine + (velocitaOrigine/2) * (livelloAttuale);	//Per ogni livello incremento
		// With an origin of 0.2 per axis at level 2: 0.2 + 0.1*2 = 0.4 per axis.
		velocitaBersagli = velocitaBersagliOrigine + (velocitaBersagliOrigine/2) * (livelloAttuale);	//Per ogni livello incremento
		// The scaled radius is written to the Pacco SphereCollider, the blast zone, as Start does.
		raggioEsplosione = raggioEsplosioneOrigine - (raggioEsplosioneOrigine/10)*(livelloAttuale);	//Per ogni livello diminuisce di 1/10
		GameObject.Find("Pacco").GetComponent<SphereCollider>().radius = raggioEsplosione; //Raggio dell'esplosione
		//Int per arrotondare difettoso
		nBersagliSecondari = Mathf.FloorToInt(nBersagliSecondariOrigine - (nBersagliSecondariOrigine/10f)*(livelloAttuale));
		// The errati count grows by a tenth of the origin per level. With an origin of 5 at level
		// 3: 5 + 1.5 = 6.5, which becomes 6. It stays within the errati pool built in Start.
		nBersagliErrati = Mathf.Min(Mathf.FloorToInt(nBersagliErratiOrigine + (nBersagliErratiOrigine/10f)*(livelloAttuale)), vetBersagliErrati.Length - 1);
		controlelrMousePacco.enabled = true; //RIATTIVO LA LETTURA DELLE POSIZIONI DELLA GRAFICA
		paccoBomba.ResetPacco();
		guiC.SetLevel(livelloAttuale);//Livello default iniziale
		// This stops every coroutine on this component left over from the previous level: the bird
		// loop, the camera, acorn and indicator coroutines, and a jingle's volume restore, so the
		// music volume is set back here.
		StopAllCoroutines();
		musicaLivello.audio.volume = volumeMusicaStart;
		//Una volta attivato tutti i livelli, resetto i valori applicati
		SetVariabili();
	}
	public void SetVariabili()
	{
		gameOver = false; //ATTIVO GLI UPDATE PER INIZIARE IL GIOCO
		rangeErrore = new Vector3(0.5f,0,0.5f); //Setto un errore tollerabile per la posizione di arrivo del bersaglio primario --> NON USATO
		
		wacko.transform.position = posizioneWackoOrigine;	//Holder per ripristinare la posizione iniziale del wacko
		wacko.transform.rotation = rotazioneWackoStart;
		// Setto dei valori di controllo per rendere il movimento del bambino piu leggibile
		xWackoNascosto = wacko.transform.position.x + 0.3f;
		xWackoEsposto = wacko.transform.position.x - 0.3f;
		//Setto che l'indicatore di esplosione non e' attivo
		indicatoreEsplosione.enabled = true;
		esplosione.SetActive(false); //Effetto esplosione disattivo
		indicatoreAttivo = false;
		//Bool che indicano che il wacko non e' stato inquadrato, e che i movimenti a sinistra e destra per lo swipe non sono stati fatti
		//Bool per confermare la random del bersaglio primario
		wackoInquadrato = false;
		randomOK = false;
		swipeWacko = false;
		wackoNascosto = false;
		scopriWacko = false;
		guardaIntrono = false;
		attivaLerpWacko = false;
		wackoAnimNascosto = false;
		//Inizializzo un timer di attesa per il cambid direzione del bersaglio primario, cioe si ferma in attesa per un intervallo di tempo
		timeStop = timeRateStop + Time.time;
		//Inizializzo il timer di attesa per entrata random dei bersagli
		timeSecondari = Time.time + timeRateSecondari;
		randomSecondari = 0;
		randomErrati = 0;
		timeLancioGhianda = Time.time + timeRateLancioGhianda; //Nella grimilla, tempo per far lanciare una ghianda
		//Variabile di controllo per la fine livello, se arriva a true allora la grafica partira per controllare se il player era in zona wacko quando il pacco esplode
		bersaglioPrimarioColpito = false;
		//Valori di controllo per non sforare il limite di bersagli ed errati
		nSecondariAttivi = 0;
		nErratiAttivi = 0;
		magnitudeGhianda = 0; //Controllo ultima posizione ghianda per riponnerla all'inizio
		//Valori impostati al massimo per non generare bug su bersagli non creati
		//Range di bersagli che sono stati creati all'avvio del gioco
		maxBersagliSecondariLivello = nBersagliSecondari + 1; //+1 percche il primo elemento del vettore dei secondari sa 0
		// nBersagliErrati grows with the level, up to the pool's nBersagliSecondari clones.
		maxBersagliErratiLivello = nBersagliErrati + 1;
		//Timer del tempo scoperto a 0 in previsione dell'avvistamento wacko
		timeScoperto = 0;
		//Contatori dei bersagli colpiti
		nBersagliColpiti = 0;
		nBersagliErratiColpiti = 0;
		//In ogni livello nuovo, blocco e fermo la particella ed bersaglio primario, mettendo il pacco in posizione casuale
		paccoBomba.animation.Stop();
		esplosione.SetActive(false);
		//Resetto i vari comportamenti del bersaglio primario
		bersaglioPrimario.tag = "BersaglioPrimario";
		bersaglioPrimario.collider.enabled = true;
		arrivoWacko = wackoEspostoDx; //Posizione da cui parte il bambino
		posizioneWacko = 0;
		muoviCamera = false; //reset movimento camera
		//Posizionamento iniziale camera in gioco
		cameraPrincipale.transform.position = posizioneCameraGioco.transform.position;
		cameraPrincipale.transform.rotation = posizioneCameraGioco.transform.rotation;
		ResetAnimator(bersaglioPrimarioAnimator); //Neutralizzo da eventuali anim in corsa
		//Spengo le text di scritte di attenzione
		StartCoroutine(SpegniIndicatoreEsplosione());
		
		
		//Bersagli default
		ghianda.transform.position = posizioneGhianda.transform.position; //Posiziono la ghianda, sempre piu comoda
		ghianda.transform.parent = posizioneGhianda.transform;
		nuvolettaBambino.SetActive(false); //Spengo la noto
		
		//Controllo per far partire l'incremento di penetrazione del pacco
		paccoBomba.attivaEsplosione = false;
		mouseController.ResetVariabili();
	}
	
	//Metodo per creare la posizione nel parco
	public void CreaPosizioneRandom()
	{
		// x is centered on 0 across the park width. z runs between the start and end markers, in
		// whichever order they lie.
		xRandom = Random.Range(-(xParco/2),(xParco/2)); //Range d'appoggio del parco
		zRandom = Random.Range(zInizioParco.transform.position.z,zFineParco.transform.position.z);// Fine del parco fino all'inizio
	}
	public void CreaPosizioneRandomPacco()
	{
		//Random piu piccolo del parco per quanto riguarda il pacco, cosi da non sforare i limiti del terreno
		xRandom = Random.Range(-(xParco/2),(xParco/2));
		// The start is moved 5.5 units inward so the parcel is not placed at the very start of the
		// park.
		zRandom = Random.Range(zInizioParco.transform.position.z + 5.5f,zFineParco.transform.position.z);
	}
	
	public void NuovoArrivoPrimario()
	{
		//Randommizzo l'animazione per la camminata
		camminataRandom = Random.Range(1,4); //Abbiamo 3 tipi di camminata
		CreaPosizioneRandom();
		//Conto l'altezza del personaggio rimane uguale
		posizioneArrivo = new Vector3(xRandom, bersaglioPrimario.transform.position.y, zRandom); //Default
		//Se viene interrogato, viene costretto ad andare verso il wacko, per dare un aiuto visivo
		if(wackoInquadrato)
		{
			// When the wacko is framed, the walker heads to the wacko's x at the park's start z,
			// which brings it toward the hiding spot.
			posizioneArrivo = new Vector3(wacko.transform.position.x, bersaglioPrimario.transform.position.y, zInizioParco.transform.position.z);
			bersaglioPrimario.transform.LookAt(wacko.transform);
		}
		else	//Altrimenti la inquadra senza far vedere capo e muso
		{
			bersaglioPrimario.transform.LookAt(posizioneArrivo);
		} 
		
		// forza l'amo la buca l'amo
		if(timePrimarioNoPacco < Time.time)
		{
			// Once the 5 s grace period has passed, each new destination goes to the parcel either
			// when it is forced or with a 5-in-10 chance (values 5..9 of 0..9). The offset is up
			// to half the blast radius per axis.
			if(forzaArrivoPacco || Random.Range(0,10) > 4) {
				forzaArrivoPacco = false;
				//Conto l'altezza del personaggio rimane uguale
				posizioneArrivo = new Vector3(paccoBomba.transform.position.x + Random.Range(-(raggioEsplosione/2),raggioEsplosione/2), bersaglioPrimario.transform.position.y, paccoBomba.transform.position.z + Random.Range(-(raggioEsplosione/2),raggioEsplosione/2));
				bersaglioPrimario.transform.LookAt(posizioneArrivo);
			} 
		}
	}
	
	//Posiziono in fissa dimora in fronte al wacko, per farlo vedere bene senza aver problemi di riposizionamento e rotazione
	public void VerificaNuovoArrivoPrimarioStart()
	{
		//Conto l'altezza del personaggio rimane uguale
		posizioneArrivo = new Vector3(-2.5f, bersaglioPrimario.transform.position.y, 2.5f); //Default
	}
	private IEnumerator RuotaPrimario(Vector3 versoRotazione)
	{
		//Lerp per girare il bersaglio principale
		Quaternion currentBersaglioPrimarioQ;
		Vector3 currentBersaglioPrimario;
		Vector3 currentVerso;
		do
		{
			rotazioneLook = Quaternion.LookRotation(versoRotazione);
			bersaglioPrimario.transform.rotation = Quaternion.Lerp(bersaglioPrimario.transform.rotation, rotazioneLook, 15 * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			currentBersaglioPrimarioQ = bersaglioPrimario.transform.rotation;
			currentBersaglioPrimario = currentBersaglioPrimarioQ.eulerAngles;
			Vector3 currentBersaglioPrimarioNormal = (currentBersaglioPrimario.normalized);
			currentVerso = rotazioneLook.eulerAngles;
			currentVerso = currentBersaglioPrimarioNormal - currentVerso.normalized;
		}while(currentVerso.magnitude > 0.02f);
		// LookAt with a Vector3 treats the argument as a world point, while the loop used it as a
		// direction.
		bersaglioPrimario.transform.LookAt(versoRotazione);
	}
	
	//Clone dei bersagli per poter lavorare alle immagini senza dover spegnere etc...
	public void CreaBersagli()
	{
		//Se si cloni con un valore casuale, allora il material e' valido per tutti
		for(i = 0; i < vetBersagliSecondari.Length - 1; i++)
		{
			//Randommizzo il tipo di immagine
			int nrandom = Random.Range(0,2);
			// Clones are parked far off-screen at (500,500,500) until PullSecondari moves them to
			// an entrance.
			vetBersagliSecondari[i+1] = Instantiate(bersaglioSecondario[nrandom],new Vector3(500,500,500),Quaternion.identity) as GameObject;
			vetBersagliSecondari[i+1].transform.parent = padreBersagli.transform; //Appoggio genitore dei secondari
			vetBersagliSecondariAnimator[i+1] = vetBersagliSecondari[i+1].GetComponent<Animator>();
			vetBersagliSecondari[i+1].tag = "Bersaglio"; //Assegno il tag per la differenziazione con il malus
			vetBersagliSecondari[i+1].SetActive(false); //Default
		}
		for(i=0;i < vetBersagliErrati.Length - 1; i++)
		{
			vetBersagliErrati[i+1] = Instantiate(bersaglioErrato,new Vector3(500,500,500),Quaternion.identity) as GameObject;
			vetBersagliErrati[i+1].transform.parent = padreBersagli.transform; //Appoggio genitore dei secondari
			vetBersagliErratiAnimator[i+1] = vetBersagliErrati[i+1].GetComponent<Animator>();
			vetBersagliErrati[i+1].tag = "BersaglioErrato"; //Assegno il tag per la differenziazione con il malus
			vetBersagliErrati[i+1].SetActive(false); //Default
			
		}
		//Setto i bersagli in coordinate gestibili
		RiposizionaBersagli();
	}
	
	public void PosizionaPaccoDef()
	{
		CreaPosizioneRandomPacco();
		// Scaling both x and z by 0.7 pulls the parcel toward the world origin, not toward the
		// park center. That only matches the center if the park is centered on z = 0.
		paccoBomba.transform.position = new Vector3(xRandom*0.7f,-0.2f,zRandom*0.7f); //Pacco * 0.7 per permettere che capiti direttamente sul pacco
		
	}
	
	public void RiposizionaBersagli()
	{
		//Posizioni di inizio e settaggio di tutti i bersagli
		PosizionaPaccoDef();
		//Setto un inizio di posizione e lo rendo visibile
		VerificaNuovoArrivoPrimarioStart();
		//Default start position
		bersaglioPrimario.transform.position = posizioneArrivo;
		bersaglioPrimario.SetActive(true);
		
		VerificaNuovoArrivoPrimarioStart(); //Nuovo arrivo per il bersaglio primario
		//Spegnimento di tutti i bersagli attivi in precedenza, cioe spego le spiacevoli icone dal parco
		// A target hit by the last blast gets its tag and collider back, as the primary does in
		// SetVariabili.
		for(i = 0; i < vetBersagliSecondari.Length - 1; i++)
		{
			vetBersagliSecondari[i+1].transform.position = new Vector3(500,500,500);
			vetBersagliSecondari[i+1].tag = "Bersaglio";
			vetBersagliSecondari[i+1].collider.enabled = true;
			vetBersagliSecondari[i+1].SetActive(false);
		}
		for(i = 0; i < vetBersagliErrati.Length - 1; i++)
		{
			vetBersagliErrati[i+1].transform.position = new Vector3(500,500,500);
			vetBersagliErrati[i+1].tag = "BersaglioErrato";
			vetBersagliErrati[i+1].collider.enabled = true;
			vetBersagliErrati[i+1].SetActive(false);
		}
		ArrowHold.SetActive(false);
		ArrowHoldDx.SetActive(false);
		ArrowHoldSx.SetActive(false);
		ArrowSwipeDx.SetActive(false);
		ArrowSwipeSx.SetActive(false);
		puntoInterrogativo.SetActive(false);
		puntoEsclamativo.SetActive(false);
	}
	
	private IEnumerator GuardaIntorno()
	{
			guardaIntrono = true;
			//Rendiamo random l'animazione guarda intorno
			int nGuardaIntorno = Random.Range(1,4);
			bersaglioPrimarioAnimator.SetBool("GuardaIntorno"+nGuardaIntorno,true);
			yield return new WaitForSeconds(3.5f);
			guardaIntrono = false;
	}
	
	public void GestioneBersagli()
	{
		//Durata animazioni
		//Camminata1 --> 4.4
		//Camminata2 --> 4.8
		//Camminata3 --> 4.2
		//GuardaIntorno1 --> 4.9
		//GuardaIntorno2 --> 5.2
		//GuardaIntorno3 --> 16
		//NonColpito? --> 4.5(L'orientazione: default/default/default)
		if(camminataRandom == 0) //If necessario per evitare camminata == 0
		{
			camminataRandom = 1;
		}
		if(!guardaIntrono) //Controllo per animare una sola non guarda intorno alla volta, cosi da non far sovrapporre le due anim
		{
			//Controllo Bersaglio primario
			if((bersaglioPrimario.transform.position - posizioneArrivo).sqrMagnitude > 0.01f) //Il -0.01f serva per arrotondare l'imprecisione millimetrica
			{
				ResetAnimator(bersaglioPrimarioAnimator);
				bersaglioPrimarioAnimator.SetBool("Camminata"+camminataRandom,true);
				bersaglioPrimario.transform.position = Vector3.Lerp(bersaglioPrimario.transform.position,posizioneArrivo, 1*Time.deltaTime); //Movimento morbido arrivo bersaglio primario DEFAULT 2
			}else
			{
				//In posizione
				ResetAnimator(bersaglioPrimarioAnimator);
				bersaglioPrimarioAnimator.SetBool("Camminata"+camminataRandom,false);
				// The random roll runs every frame while in place, until randomOK is set, so a
				// look-around almost always starts soon after arrival. It is cleared on the next
				// NuovoArrivoPrimario.
				if(Random.Range(0,15) > 9 && !randomOK) //Random per far fare invenzioni al bersaglio primario
				{
					// This pushes the stop timer forward so a new destination is not picked while
					// the 3.5 s look-around is running.
					timeStop = timeRateStop + Time.time; //Se va in guardia intorno allora riaggancio il timer di stop per correggere il mal andamento di arrivo casuale del bersaglio principale
					randomOK = true;
					StartCoroutine(GuardaIntorno());
				}
				if((Time.time > timeStop) && !guardaIntrono) //Timer di attesa per far ricalcolare un nuovo arrivo per il bersaglio primario controlla che non venga fatto nel mentre del guarda intorno
				{
					NuovoArrivoPrimario(); //Nuovo arrivo per il bersaglio primario
					randomOK = false;
				}
			}
		} 
		
		//Controllo posizioni secondari e errati
		//Secondari
		for(i = 0; i < maxBersagliSecondariLivello - 1; i++)	//-1 per non sforare essendo partita da 0 e il +1
		{
			if(vetBersagliSecondari[i+1].activeInHierarchy) //Esegue il controllo di posizioni solo se attivi gli altri
			{
				// Lerping at 0.1*deltaTime covers a fraction of the remaining distance per frame.
				// The target is switched off once it is within 3 units of its arrival point, not
				// when it reaches it exactly.
				if(((vetBersagliSecondari[i+1].transform.position - (vetArriviSecondari[i+1])).sqrMagnitude) > 3*3) //Controlla se e' uscito dal parco e si spegne
				{
					vetBersagliSecondari[i+1].transform.position = Vector3.Lerp(vetBersagliSecondari[i+1].transform.position,vetArriviSecondari[i+1],0.1f * Time.deltaTime);
				}else
				{
					// Decrementing here is what frees capacity for the spawn check below. If the
					// object is disabled some other way, the counter stays high.
					vetArriviSecondari[i+1] = Vector3.zero; //Se arrivato resetto la posizione di arrivo
					nSecondariAttivi--; //Riduco il contatore per sapere quanti bersagliano nel parco
					vetBersagliSecondari[i+1].SetActive(false);
				}
			}
		}
		//Errati
		for(i = 0; i < maxBersagliErratiLivello - 1; i++)	//-1 per non sforare essendo partita da 0 e il +1
		{
			if(vetBersagliErrati[i+1].activeInHierarchy) //Esegue il controllo di posizioni solo se attivi gli altri
			{
				if(((vetBersagliErrati[i+1].transform.position - (vetArriviErrati[i+1])).sqrMagnitude) > 3*3) //Controlla se e' uscito dal parco e si spegne
				{
					vetBersagliErrati[i+1].transform.position = Vector3.Lerp(vetBersagliErrati[i+1].transform.position,vetArriviErrati[i+1],0.1f * Time.deltaTime);
				}else
				{
					vetArriviErrati[i+1] = Vector3.zero; //Se arrivato resetto la posizione di arrivo
					nErratiAttivi--;	//Riduco il contatore per sapere quanti bersagliano nel parco
					vetBersagliErrati[i+1].SetActive(false);
				}
			}
		}
	
		//Random per attivazione bersagli secondari e errati
		if(Time.time > timeSecondari)
		{
			// Both picks are reset here, 0 meaning no free slot. Both are also zeroed inside
			// PullSecondari/PullErrati after a spawn.
			randomSecondari = 0;
			randomErrati = 0;
			if(nSecondariAttivi < nBersagliSecondari)
			{
				do{
					// Random.Range with int bounds excludes the upper bound, so this picks a slot
					// in 1..n. The loop only terminates if some slot in 1..n is inactive.
					// nSecondariAttivi < nBersagliSecondari is meant to guarantee that.
					randomSecondari = Random.Range(1,nBersagliSecondari+1);
				}while(vetBersagliSecondari[randomSecondari].activeInHierarchy);
			}
			if(nErratiAttivi < nBersagliErrati)
			{
				do{
					randomErrati = Random.Range(1,nBersagliErrati+1);
				}while(vetBersagliErrati[randomErrati].activeInHierarchy);
			}
			// A spawn happens when either pick found a free slot; with only one, that one spawns.
			if(randomSecondari != 0 || randomErrati != 0 )
			{
				// This weights the choice by the two counts. With 3 errati and 5 secondari, the
				// range -3..4 gives 4 out of 8 values above 0, which produces a secondario.
				if(randomErrati == 0 || (randomSecondari != 0 && Random.Range(-nBersagliErrati,nBersagliSecondari) > 0))
				{
					PullSecondari(randomSecondari);
				}else
				{
					PullErrati(randomErrati);
				}
				// The speed is scaled by the errati index and then grows by 1 per axis on each
				// spawn. The result is not read by the lerps below, which use a fixed 0.1 factor.
				velocitaBersagli = (velocitaBersagli * randomErrati) + new Vector3(1,1,1); //Aumenta la velocita a farli scannare come ruote da criceto
			}
			timeSecondari = Time.time + timeRateSecondari;
		}
	}
	
	
	private IEnumerator LanciaGhianda()
	{
		nuvolettaBambino.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		bambinoAnimator.SetTrigger("LanciaGhianda");
		ghianda.SetActive(true);
		
		yield return new WaitForSeconds(1);
		
		Vector3 posizioneWackoGhianda = new Vector3(wacko.transform.position.x,wacko.transform.position.y,wacko.transform.position.z-7);
		Vector3 velocity = new Vector3(0,75,0);
		ghianda.transform.parent = null;
		ghianda.transform.rotation = Quaternion.Euler(0f,0f,0f);
		ghiandareset = false;
		do
		{
			ghianda.transform.position = Vector3.SmoothDamp(ghianda.transform.position,posizioneWackoGhianda,ref velocity, 0.5f);
			yield return new WaitForEndOfFrame();
			magnitudeGhianda = (ghianda.transform.position - posizioneWackoGhianda).magnitude;
			if(magnitudeGhianda <= 0.01f)
			{
				//Reset ghianda
				ghiandareset = true;
			}
		}while(magnitudeGhianda > 0.01f && !ghiandareset);
		ResetGhianda();
	}
	public void ResetGhianda()
	{
		ghiandareset = true;
		Vector3 posizioneWackoGhianda = new Vector3(wacko.transform.position.x,wacko.transform.position.y,wacko.transform.position.z-7);
		ghianda.transform.position = posizioneWackoGhianda;
		ghianda.SetActive(false);
		ghianda.transform.position = posizioneGhianda.transform.position; //Posiziono la ghianda, sempre piu comoda
		ghianda.transform.rotation = Quaternion.Euler(0f,0f,0f);
		ghianda.transform.parent = posizioneGhianda.transform;
		nuvolettaBambino.SetActive(false); //Spengo la noto
		timeLancioGhianda = Time.time + timeRateLancioGhianda;
	}
	
	public void PullSecondari(int nrandom)
	{
		//Se il segno e positvi spawna a destra, altrimenti a sinistra
		if(Random.Range(-3,3) > 0)
		{
			//indiceIngresso per escludere la posizione
			zTemp = Random.Range(0, zParco); //Range + o -10
			indiceIngresso = Random.Range(0,ingressiDx.Length); //Escludo la posizione indiceIngresso dalla random
			// The right-hand branch starts at the right wall using an ingressiSx z, and the index
			// is drawn from ingressiDx.Length. ingressiSx must be at least as long as ingressiDx.
			vetBersagliSecondari[nrandom].transform.position = new Vector3(murettoDx.transform.position.x,0,ingressiSx[indiceIngresso].transform.position.z); //Default
			vetBersagliSecondari[nrandom].transform.rotation = Quaternion.Euler(0f,-90f,0f);
			arrivoSecondari = new Vector3(murettoSx.transform.position.x,0,ingressiSx[indiceIngresso].transform.position.z); //Appena fuori dal parco, gli faccio svolgere una camminata
		}else {
			//indiceIngresso per escludere la posizione
			zTemp = Random.Range(0, zParco); //Range + o -10
			indiceIngresso = Random.Range(0,ingressiDx.Length); //Escludo la posizione indiceIngresso dalla random
			vetBersagliSecondari[nrandom].transform.position = new Vector3(murettoSx.transform.position.x,0,ingressiDx[indiceIngresso].transform.position.z); //Default
			vetBersagliSecondari[nrandom].transform.rotation = Quaternion.Euler(0f,90f,0f);
			arrivoSecondari = new Vector3(murettoDx.transform.position.x,0,ingressiDx[indiceIngresso].transform.position.z); //Appena fuori dal parco, gli faccio svolgere una camminata
		}
		vetBersagliSecondari[nrandom].SetActive(true);
		int ncamminata = Random.Range(1,4);
		vetBersagliSecondariAnimator[nrandom].SetBool("Camminata"+ncamminata,true);
		nSecondariAttivi++; //Riempie il vettore con la posoizione arrivo del Icona da assegnare all'icona aggiornante
		// The arrival point is stored per slot, because arrivoSecondari is overwritten on the next
		// spawn.
		vetArriviSecondari[nrandom] = arrivoSecondari;
		randomSecondari = 0;
	}
	public void PullErrati(int nrandom)
	{
		//Se il segno e positvi spawna a destra, altrimenti a sinistra
		if(Random.Range(-3,3) > 0)
		{
			//indiceIngresso per escludere la posizione
			zTemp = Random.Range(0,zParco); //Range + o -10
			indiceIngresso = Random.Range(0,ingressiDx.Length); //Escludo la posizione indiceIngresso dalla random
			vetBersagliErrati[nrandom].transform.position = new Vector3(murettoDx.transform.position.x,0,ingressiSx[indiceIngresso].transform.position.z); //Default
			vetBersagliErrati[nrandom].transform.rotation = Quaternion.Euler(0f,-90f,0f);
			arrivoErrati = new Vector3(murettoSx.transform.position.x,0,ingressiSx[indiceIngresso].transform.position.z); //Appena fuori dal parco, gli faccio svolgere una camminata
		}else {
			//indiceIngresso per escludere la posizione
			zTemp = Random.Range(0,zParco); //Range + o -10
			indiceIngresso = Random.Range(0,ingressiDx.Length); //Escludo la posizione indiceIngresso dalla random
			vetBersagliErrati[nrandom].transform.position = new Vector3(murettoSx.transform.position.x,0,ingressiDx[indiceIngresso].transform.position.z); //Default
			vetBersagliErrati[nrandom].transform.rotation = Quaternion.Euler(0f,90f,0f);
			arrivoErrati = new Vector3(murettoDx.transform.position.x,0,ingressiDx[indiceIngresso].transform.position.z); //Appena fuori dal parco, gli faccio svolgere una camminata
		}
		vetBersagliErrati[nrandom].SetActive(true);
		int ncamminata = Random.Range(1,4);
		vetBersagliErratiAnimator[nrandom].SetBool("Camminata"+ncamminata,true);
		nErratiAttivi++; //Riempie il vettore con la posoizione arrivo del Icona da assegnare all'icona aggiornante
		vetArriviErrati[nrandom] = arrivoErrati;
		randomErrati = 0;
	}
	//Metodo per posizionare il pacco su una posizione random
	public void PosizionaPacco()
	{
		CreaPosizioneRandom();
		paccoBomba.transform.position = new Vector3(xRandom,paccoBomba.transform.position.y,zRandom);
		paccoBomba.transform.rotation = Quaternion.Euler(0f,Random.Range(0,360),0f);
	}
	
	//Metodo per gestire la posizione del Wacko Finestra
	public void GestionePosWacko()
	{
		//Lerp per far spostare la finestra di schivata
		if(attivaLerpWacko)
		{
			wacko.transform.position = Vector3.Lerp(wacko.transform.position,arrivoWacko.position,5 * Time.deltaTime);
		}
		DirezioniSwipe();
	}
	public void NascondiWacko()
	{
		if(!wackoAnimNascosto)
		{
			// The guard keeps a repeated call from retriggering the hide animation until
			// SporgiWacko clears it.
			wackoAnimNascosto = true;
			// posizioneWacko is a byte, so "<= 0" only matches 0.
			if(posizioneWacko <= 0)
			{
				attivaLerpWacko = true;
				wackoAnimator.SetBool("Idle",false);
				wackoAnimator.SetTrigger("NascondiSx");
				arrivoWacko = wackoNascostoSx;
			}else{
				attivaLerpWacko = true;
				wackoAnimator.SetBool("Idle",false);
				wackoAnimator.SetTrigger("NascondiDx");
				arrivoWacko = wackoNascostoDx;
			}
		}
	}
	public void SporgiWacko()
	{
		if(!gameOver)
		{
			wackoAnimator.SetTrigger("Idle"); //Idle in loop
		}
		wackoAnimNascosto = false;
		if(posizioneWacko <= 0)
		{
			arrivoWacko = wackoEspostoSx;
		}else{
			arrivoWacko = wackoEspostoDx;
		}
	}
	public void spostaWacko(byte newPos)
	{
		// Any value other than 0 is treated as 1.
		if(newPos <= 0)
		{
			// The lerp is paused so the roll animation can start before the position lerp resumes,
			// 0.2 s later via AttivaLerpWacko.
			attivaLerpWacko = false; //Inibisco il lerp per non interferire tra le animazioni
			StartCoroutine(AttivaLerpWacko()); 	//Reattivo il lerp solo dopo che l'anim e' partita
			if(posizioneWacko != newPos)
				wackoAnimator.SetTrigger("RotolaSx");
			arrivoWacko = wackoEspostoSx;
			posizioneWacko = newPos; //Stesso per tutte le funzioni
		}
		else
		{
			attivaLerpWacko = false;
			StartCoroutine(AttivaLerpWacko()); 	//Reattivo il lerp solo dopo che l'anim e' partita
			if(posizioneWacko != 1)
				wackoAnimator.SetTrigger("RotolaDx");
			arrivoWacko = wackoEspostoDx;
			posizioneWacko = 1;
		}
	}
	
	private IEnumerator AttivaLerpWacko()
	{
		yield return new WaitForSeconds(0.2f);
		attivaLerpWacko = true;
	}
	
	
	//Metodo per tenere in gestione tutte le direzioni dello swipe, per aiutare il PC nello svincolo di eccezioni
	void DirezioniSwipe()
	{
		if(wackoInquadrato && !scopriWacko) //Inidica se si puo o no inquadrare il wacko, semaforo 1 o 2
		{
			if(posizioneWacko <= 0)
			{
				ArrowHoldDx.SetActive(false);
				ArrowHoldSx.SetActive(true);
			}else{
				ArrowHoldDx.SetActive(true);
				ArrowHoldSx.SetActive(false);
			}
		}else{
			ArrowHoldDx.SetActive(false);
			ArrowHoldSx.SetActive(false);
		}
		if(scopriWacko) //Indica e gestisce se far muovere il wacko in una delle direzioni
		{
			if(posizioneWacko <= 0)
			{
				ArrowSwipeSx.SetActive(false);
				ArrowSwipeDx.SetActive(true);
			}else{
				ArrowSwipeSx.SetActive(true);
				ArrowSwipeDx.SetActive(false);
			}
		}
	}
	
	//Metodo gestione Semaforo
	public void GestioneSemaforo(int stato)
	{
		if(!gameOver)
		{
			if(wackoAnimNascosto) //Se in corso la schivata, forzo il semaforo rosso
			{
				stato = 3;
			} 
			switch(stato)
			{ //Per controllare la possibilita di inquadrare il wacko
			case 1: //Verde
				if(!scopriWacko)
				{ 	puntoInterrogativo.SetActive(true); 						//Semaforo verde --> puoi inquadrare wacko
				}
				wackoInquadrato = true;
				break;
			case 2: //Giallo
				if(!scopriWacko)
				{	puntoInterrogativo.SetActive(true);						//Semaforo giallo --> puoi inquadrare wacko
				}
				wackoInquadrato = true;
				break;
		
			case 3: //Rosso
				wackoInquadrato = false; 		//Semaforo rosso --> non puoi inquadrare wacko
				scopriWacko = false;			//Resetto punto di domanda
				puntoEsclamativo.SetActive(false);
				puntoInterrogativo.SetActive(false);
				ArrowSwipeDx.SetActive(false);
				ArrowSwipeSx.SetActive(false);
				// Going red arms the discovery deadline again, so leaving the frame restarts the
				// full tolerance.
				timeScoperto = Time.time + timeRateScoperto; 	//Al 3 attivo il controllo per far scattare il game over
				break;

			default: //Per evitare comportamenti "indefiniti", ad error dico di striggerare la condizione del semaforo Rosso (default)
				// Any unknown state is handled as red.
				GestioneSemaforo(3);
				break;
			}
		}
	}

	//Aggiorna il punto di domanda e aggiorna la posizione del bersaglio primario
	public void AttivaEsclamativo()
	{
		puntoInterrogativo.SetActive(false);
		puntoEsclamativo.SetActive(true);
		// From this moment the player has timeRateScoperto seconds before GestioneTempo ends the
		// level, provided the wacko stays framed.
		timeScoperto = Time.time + timeRateScoperto;
		audio.PlayOneShot(audioInterrogativo);
		scopriWacko = true;
		NuovoArrivoPrimario();
	}
	
	public void GestioneTempo() {
		// This runs every frame while not gameOver. GameOver sets gameOver at once, so only one
		// coroutine starts from here per timeout.
		if(Time.time > tempoLivello)
		{
			StartCoroutine(GameOver());
		} else
		{
			// The timer shows whole seconds remaining, rounded.
			guiC.SetTimer(Mathf.Round(tempoLivello - Time.time));
		}
		if(scopriWacko && wackoInquadrato)
		{
			if(Time.time > timeScoperto)
			{
				StartCoroutine(GameOver());
			}
		}
	}
	
	//METODO PER ESPLOSIONE
	public void Eplosione()
	{
		audio.PlayOneShot(audioIdrante);
		wackoAnimator.SetBool("Idle",false);
		wackoAnimator.SetTrigger("Arrabiato");
		ArrowHold.SetActive(false);
		ArrowHoldDx.SetActive(false);
		ArrowHoldSx.SetActive(false);
		ArrowSwipeDx.SetActive(false);
		ArrowSwipeSx.SetActive(false);
		puntoInterrogativo.SetActive(false);
		puntoEsclamativo.SetActive(false);
		paccoBomba.NascondiTapIdrante(); //Nasconde il tap and hold 
		esplosione.SetActive(true); //Esplosione
		// Setting gameOver stops Update from running the timer, so GameOver is started only from
		// FineLivelloGameOver.
		gameOver = true; //Blocco il gioco
		controlelrMousePacco.enabled = false;
		StartCoroutine(FineLivelloGameOver());
	}
	
	//Sposta il wacko al centro durante l'eplosione, cosi lo nasconde dietro un carrabile
	private IEnumerator GestionePosWackoCentro()
	{
		Vector3 currentWackoNostraCentro;
		do
		{
			wacko.transform.position = Vector3.Lerp(wacko.transform.position,wackoNascostoCentro.position,5 * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			currentWackoNostraCentro = wacko.transform.position - wackoNascostoCentro.position;
		}while(currentWackoNostraCentro.magnitude > 0.1f);
		yield return new WaitForEndOfFrame();
	}
	private IEnumerator FineLivelloGameOver()
	{
		ResetAnimator(bersaglioPrimarioAnimator);
		paccoBomba.animation.Play();
		// This is started without waiting for it, so the LookAt and target turns below happen
		// while the wacko is still moving.
		StartCoroutine(GestionePosWackoCentro());
		//Posto in un attimo fuggito il wacko al centro, e lo vado a centrare con la camera
		wacko.transform.LookAt(cameraPrincipale.transform);
		#region CELEBRATION COLPEVOLE
		//Evitando l'etichetta errata, i malus si girano verso il wacko, anzi, lo stanno fissando
		for(i=0;i < vetBersagliErrati.Length - 1; i++) //Ciclo i secondari per attivarli se occorrono
		{
			//All'inizio di animazioni resetto tutti
			if(vetBersagliErrati[i+1].activeInHierarchy)
			{
				vetBersagliErratiAnimator[i+1].SetBool("Camminata1",false);
				vetBersagliErratiAnimator[i+1].SetBool("Camminata2",false);
				vetBersagliErratiAnimator[i+1].SetBool("Camminata3",false);
				int nAnimNColpito = Random.Range(1,4);
				vetBersagliErrati[i+1].GetComponent<Animator>().SetBool("NonColpito"+nAnimNColpito,true);
				vetBersagliErrati[i+1].transform.LookAt(wacko.transform.position);
			}
		}
		for (i=0;i < vetBersagliSecondari.Length - 1; i++) //Ciclo i secondari per attivarli se occorrono
		{
			if(vetBersagliSecondari[i+1].activeInHierarchy)
			{
				vetBersagliSecondariAnimator[i+1].SetBool("Camminata1",false);
				vetBersagliSecondariAnimator[i+1].SetBool("Camminata2",false);
				vetBersagliSecondariAnimator[i+1].SetBool("Camminata3",false);
				int nAnimNColpito = Random.Range(1,4);
				vetBersagliSecondariAnimator[i+1].SetBool("NonColpito"+nAnimNColpito,true);
				vetBersagliSecondari[i+1].transform.LookAt(wacko.transform.position);
			}
		}
		bersaglioPrimario.transform.LookAt(wacko.transform.position);
		#endregion
		paccoBomba.GetComponent<PaccoBomba>().attivaEsplosione = true; //Una volta razionati tutti i bersagli, il pacco si autoattiva
		if(tocca.activeInHierarchy)
		{
			tocca.SetActive(false); //Spegn e punto tocca in caso rimane
		}
		// This leaves time for the explosion animation before the result. GameOver's loss branch
		// waits 2.8 s more.
		yield return new WaitForSeconds(3.2f);
		StartCoroutine(GameOver());
	}
	
	private IEnumerator GameOver()
	{
		gameOver = true;
		controlelrMousePacco.enabled = false;
		// bersaglioPrimarioColpito is only reset here in SetVariabili, so another component must
		// set it for a win.
		if(bersaglioPrimarioColpito)
		{
			AudioRisata();
			CalcocalPuntiLivello();
			audioUccelli = true;
			StartCoroutine(AudioLivelloVinto());
			yield return new WaitForSeconds(1.35f);
			guiC.HaiVinto();
		
		}else{
			audioUccelli = true;
			AudioArrabiato();
			StartCoroutine(AudioLivelloPerso());
			// The comment on this line limits the wait to under 2.9 s, because of a separate check
			// elsewhere.
			yield return new WaitForSeconds(2.8f); //Non mettere a piu di 2.9f perche sopra ha un controllo suo //Attesa per la parte dell'esplosione
			guiC.HaiPerso();
		}
	}
	
	public void CalcocalPuntiLivello()
	{
		// The score adds a primary bonus that grows per level, a level-end bonus, and per-hit
		// points, then subtracts per wrong hit. For example, with 100 + 20*2, 50*2, 10*3 and -15*1
		// at level 2, the total is 140+100+30-15 = 255.
		puntiTotLivello += (puntiPrimario + (incrementoPuntiPrimario * livello));
		puntiTotLivello += (puntiFineLivello * livello);
		puntiTotLivello += (puntiSecondario * nBersagliColpiti);
		puntiTotLivello -= (puntiErrati * nBersagliErratiColpiti);
		// This banks the total so ResetLevel can restore it after a later loss.
		puntiLivelloOld = puntiTotLivello;
		guiC.SetPunti(puntiTotLivello+"");
	}

	//Navigazioni pulite diallo senza trigger
	private IEnumerator SpegniIndicatoreEsplosione()
	{
		// After 1.5 s the indicator blinks in 0.3 s steps and ends off.
		yield return new WaitForSeconds(1.5f);
		indicatoreEsplosione.enabled = false;
		yield return new WaitForSeconds(0.3f);
		indicatoreEsplosione.enabled = true;
		yield return new WaitForSeconds(0.3f);
		indicatoreEsplosione.enabled = false;
		yield return new WaitForSeconds(0.3f);
		indicatoreEsplosione.enabled = true;
		yield return new WaitForSeconds(0.3f);
		indicatoreEsplosione.enabled = false;
	}
	
	//Metodi per governare gli indicatori di stato dell'esplosione
	public void AttivaIndicatoreEsplosione()
	{
		tocca.transform.eulerAngles = Vector3.zero;
		//Primo livello attivo il rumore/vibrazioni
		if(livello == 1) tocca.SetActive(true);
		indicatoreEsplosione.enabled = true;
	}
	public void DisattivaIndicatoreEsplosione()
	{
		if(livello == 1) tocca.SetActive(false);
		indicatoreEsplosione.enabled = false;
	}

	/// <summary>
	/// This clears every bool state the animators use here, so that setting a new one never leaves
	/// two active at once.
	/// </summary>
	private void ResetAnimator(Animator animObject)
	{
		animObject.SetBool("Camminata1",false);
		animObject.SetBool("Camminata2",false);
		animObject.SetBool("Camminata3",false);
		animObject.SetBool("NonColpito1",false);
		animObject.SetBool("NonColpito2",false);
		animObject.SetBool("NonColpito3",false);
		animObject.SetBool("Esultanza1",false);
		animObject.SetBool("Esultanza2",false);
		animObject.SetBool("Esultanza3",false);
		animObject.SetBool("GuardaIntorno1",false);
		animObject.SetBool("GuardaIntorno2",false);
		animObject.SetBool("GuardaIntorno3",false);
		animObject.SetBool("Colpito1",false);
		animObject.SetBool("Colpito2",false);
	}
	//Mediante random cambia la posizione statica della camera
	public void IquadraBersaglio()
	{
		// muoviCamera is never cleared inside LerpCamera, so only one camera move runs per level,
		// until SetVariabili resets it.
		if(!muoviCamera)
		{
			tempPosizioneCamera = Random.Range(0,posizioneCameraPrimario.Length);
			StartCoroutine(LerpCamera());
		}
	}
	//Lerp per rendere fluido il movimento della camera e non stressare lerpiandola nel mentre di inquadrammento
	private IEnumerator LerpCamera()
	{
		muoviCamera = true;
		//Uso un while per forzare il raggiungimento della posizione
		do{
			cameraPrincipale.transform.position = Vector3.Lerp(cameraPrincipale.transform.position,posizioneCameraPrimario[tempPosizioneCamera].transform.position,0.75f * Time.deltaTime);
			cameraPrincipale.transform.LookAt(bersaglioPrimario.transform);
			wacko.transform.LookAt(cameraPrincipale.transform);
			yield return new WaitForEndOfFrame();
		}while(cameraPrincipale.transform.position != posizioneCameraPrimario[tempPosizioneCamera].transform.position);
	}
	
	//Audio uccelli ogni tot tempo
	private IEnumerator AudioUccelli()
	{
		// Other code stops the loop by setting audioUccelli to true. The check happens only after
		// each 15-24 s wait.
		audioUccelli = false;
		do{ //Do while per poter chiamare dopo la prima attesa
			audio.PlayOneShot(audioBirds);
			// Random.Range with int bounds gives 15..24 seconds.
			yield return new WaitForSeconds(Random.Range(15,25)); //Audio lungo 0.18, il piu breve insomma
		}while(!audioUccelli);
	}
	
	private IEnumerator AudioLivelloVinto()
	{
		float volumeAlto =  musicaLivello.audio.volume;
		// The music is halved during the jingle and restored after the clip length. If another
		// volume change happens in between, it is overwritten.
		float volumeBasso = musicaLivello.audio.volume/2;
		musicaLivello.audio.volume = volumeBasso;
		audio.PlayOneShot(audioVinto);
		yield return new WaitForSeconds(audioVinto.length);
		musicaLivello.audio.volume = volumeAlto;
		yield return new WaitForSeconds(0.1f);
	}
	private IEnumerator AudioLivelloPerso()
	{
		float volumeAlto =  musicaLivello.audio.volume;
		float volumeBasso = musicaLivello.audio.volume/2;
		musicaLivello.audio.volume = volumeBasso;
		audio.PlayOneShot(audioPerso);
		yield return new WaitForSeconds(audioPerso.length);
		musicaLivello.audio.volume = volumeAlto;
		yield return new WaitForSeconds(0.1f);
	}
	
	
	//Audio a realizzazione istantanea, dunque senza effetti
	public void AudioRisata()
	{
		audio.PlayOneShot(audioRisata);
	}
	public void AudioArrabiato()
	{
		audio.PlayOneShot(audioArrabiato);	//Gridolino Cantantante
	}
	public void AudioSplashPrimario()
	{
		audio.PlayOneShot(audioSplash);		//Pioggerellina dolce
	}
	public void AudioGhianda()
	{
		audio.PlayOneShot(audioColpito);	//Suono ghianda sul legno
	}
}
