/*
 * Runs a timed, level-based minigame. A woman walks between the cells of a grid of spawned
 * markers, and the player scores by hitting her with water balloons before the clock runs out.
 * Meanwhile a child walks out toward a marker at intervals. Start builds the grid, reads the music
 * and sound preferences and starts the background audio, but play begins only after ResetLevel,
 * whose WaitWac coroutine sets inizia. While inizia is true, Update advances the child, the woman
 * and the timer each frame, and the timer's end decides win or loss. The companion scripts report
 * hits and contacts back through the public getters and setters, sharing the pos occupancy grid
 * and the child's movement flags.
 */
using UnityEngine;
using System.Collections;

public class GameControllerGioco3 : MonoBehaviour {

    public int riga;
    public int colonna;
    /// <summary>
    /// Round length in seconds. SetParametriLivello sets it to 40 on every level, and
    /// IncrementaTime stretches it by tempoExtra per hit.
    /// </summary>
    public int tempoGiocoSecondi;
    /// <summary>
    /// Seconds the child waits at its start before walking again: 8 - livello on levels 1–3 (7, 6,
    /// 5) and 4 on later levels.
    /// </summary>
    public int cadenzaMovimentoBambino;
    public int tempoExtra;
    public float velBimbo;

    public int colpito;
    /// <summary>
    /// Raised by NextLevel up to a cap of 6, and set back to 1 on any loss.
    /// </summary>
    public int livello;//1-6
    /// <summary>
    /// Hits needed to win: 4, 8 and 12 on levels 1–3, then 14, 16 and 18 on levels 4–6.
    /// </summary>
    public int colpiPerVincere;
    public int punteggio;
    /// <summary>
    /// Score banked at the last won round. ResetLevel restores it when a level is replayed rather
    /// than entered through NextLevel.
    /// </summary>
    public int punteggioTot;
    /// <summary>
    /// Points for each hit up to colpiPerVincere. It is computed by integer division, so fractions
    /// are lost before it is stored.
    /// </summary>
    public float moltiplicatorePunti;

    public AudioClip wackosRisata;
    public AudioClip wackosPernacchia;
    public AudioClip wackosArrab;

    public AudioClip livelloSuperato;
    public AudioClip livelloPerso;
    
    /// <summary>
    /// Grid spacing derived in CalcolaMatrice. It is the same along rows and columns.
    /// </summary>
    public float spostamentoSuRiga;
    public float spostamentosuColonna;
    public float posizioneInizialeRiga;
    public float posizioneInizialeColonna;
    public float cadenzaSpostamento;

    [HideInInspector]
    public bool bambinoTappato;

    [HideInInspector]
    public bool primoSparo;
    [HideInInspector]
    public bool primoBimbo;

    [HideInInspector]
    //Classe controller dove ho i metodi di lancio gavettone
    public ControllerInput m;

    public AudioClip lancioGavettone;
    public AudioClip gavettoneManca;
    public AudioClip gavettoneColpisce;
    public AudioClip bimboTappato;
    public AudioClip ciccionaRide;
    public AudioClip ciccionaSpaventata;
    public AudioClip bambinoRide;
    public AudioClip suonoPugno;
    public AudioClip ciccionaArrabiata;
    public AudioClip sogliaSuperata;

    /// <summary>
    /// Audio sources found on this object and its children at Start. Index 2 is muted as music, and
    /// indices 0 and 1 as effects, when the preferences are off.
    /// </summary>
    private AudioSource[] suoniPrincipali;
    
    //Animator
    [HideInInspector]
    public Animator animatorBimbo;
    [HideInInspector]
    public Animator animatorCicciona;
    [HideInInspector]
    public Animator animatorWackos;
    
    //Altri GameObject
    public GameObject lunghezzaMatrice;
    public GameObject distanziatore;
    public GameObject posizione;
    public GameObject ragazza;
    public GameObject bambino;
    public GameObject coordinataBambino;
    public GameObject wakos;
    public GameObject tutorialObj;
    public GameObject tutorialObj2;
    public GameObject tocca;

    private GameObject[,] matrice;
    private Vector3 posInizialeBambino;
    private GameObject contenitorePosizione;

    private GestioneCollisione controllerRagazza;
    private GestioneBambino controllerBambino;

    /// <summary>
    /// Occupancy grid parallel to matrice: true means the cell is free, and the woman's current or
    /// target cell is false.
    /// </summary>
    private bool[,] pos;

    private bool flagSceltaFatta;
    private bool flagMovimento;
    private bool inizia;

    private bool primoSpostamento;

    /// <summary>
    /// Select which leg of the child's walk runs. The transitions in this class always set one of
    /// them true and the other false.
    /// </summary>
    private bool fermaBambino1;
    private bool fermaBambino2;

    /// <summary>
    /// avantiB chooses the sideways direction in MuoviBambino2 (true is right); avantiB2 is true
    /// while the child is on the outward part of the forward/back leg.
    /// </summary>
    private bool avantiB;
    private bool avantiB2;

    /// <summary>
    /// Enables the child's movement. It is cleared when the child gets back home and set again by
    /// BambinoRiparte.
    /// </summary>
    private bool flagOstacolo;
    private bool flagTappaBambino;

    private bool punteggioVaria = false;

    private bool musicEffect;
    private bool soundEffect;
    
    /// <summary>
    /// Time.time at which Cicciona next picks a new target cell for the woman.
    /// </summary>
    private float proxSpostamento;
    private float tempoTrascorso;

    /// <summary>
    /// Cell the woman occupies or is walking to; this is the cell freed in pos when she picks the
    /// next one.
    /// </summary>
    private int posRigaRagazza;
    private int posColonnaRagazza;

    private int sceltaRiga;
    private int sceltaColonna;

    private int punteggioPrecedente;

    private guiController guiScript;

	// Use this for initialization
	void Start () {
	    // Looked up and hidden at once, so the tutorial logic can show it later.
	    tocca = GameObject.Find("PrefabTocca");
        tocca.SetActive(false);

        guiScript = GameObject.Find("GUI").GetComponent<guiController>();
        m = gameObject.GetComponent<ControllerInput>();
        controllerRagazza = ragazza.GetComponent<GestioneCollisione>();
        controllerBambino = bambino.GetComponent<GestioneBambino>();

        this.contenitorePosizione = GameObject.Find("ContenitorePosizione");
        // Both arrays are sized from the inspector values, and CalcolaMatrice fills matrice right
        // after.
        matrice = new GameObject[riga, colonna];
        pos = new bool[riga, colonna];

        CalcolaMatrice();

        // One distanziatore per column, placed at that column's x and one unit nearer on z than
        // wakos.
        for (int h = 0; h < colonna; h++)
        {
            Instantiate(distanziatore, new Vector3(matrice[0, h].transform.position.x, 0.5f, wakos.transform.position.z - 1), Quaternion.identity);
        }

        // Stored before any movement. MuoviBambino1 uses its z as the line where the child stops
        // coming back, and ResetLevel moves the child here.
        posInizialeBambino = bambino.transform.position;

        // Start does not begin play; inizia becomes true only after ResetLevel runs WaitWac.
        inizia = false;
        DisattivaTutorial();

        livello = 1;
        punteggioTot = 0;
        punteggioPrecedente = 0;

        //Prendo i riferimenti alla componente Animator dei gameObject e degli animationClip
        animatorBimbo = bambino.GetComponent<Animator>();
        animatorCicciona = ragazza.GetComponent<Animator>();
	    animatorWackos = wakos.GetComponent<Animator>();

        SystemaScript systemScript = GameObject.Find("zSystem").GetComponent<SystemaScript>();
        // Both preferences default to false when unset, so audio starts muted unless enabled.
        musicEffect = systemScript.ppScript.GetBool("music", false);
        soundEffect = systemScript.ppScript.GetBool("sound", false);
        

        suoniPrincipali = GetComponentsInChildren<AudioSource>();
        if (!musicEffect)
        {
            suoniPrincipali[2].volume = 0;
        }
        if (!soundEffect)
        {
            suoniPrincipali[0].volume = 0;
            suoniPrincipali[1].volume = 0;
            wakos.audio.volume = 0;
            audio.volume = 0;
        }

	    // Background audio starts here even though gameplay waits for ResetLevel.
	    PlaySottoFondi();
        SuoniWackos(wackosRisata);
	}
	
	// Update is called once per frame
	void Update () {
	    if (inizia)
	    {
	        // The child stands still while bambinoTappato is set.
	        if (!bambinoTappato)
	        {
	            ElementoDiDIsturbo();
	        }
	        Cicciona();
	        GestioneTempo();
	        if (primoSparo)
	        {
	            TutorialGUI();
	        }
	    }

        // Runs outside the inizia check, so wakos keeps turning during the end-of-round coroutines
        // after play has stopped.
        if (ruotaWackos)
            RuotaWackos();
	}

    //Metodo di gestione dei suoni del gioco (suoni che si attivano su tutti i GameObject)
    void PlaySottoFondi()
    {
        // Starts every source that is not playing, and resets the volume of the sources named
        // Musica (0.3) and SottoFondo (1), or 0 when muted. This undoes the halving done by
        // StopSottoFondi; sources with other names keep their current volume.
        foreach (AudioSource sorgente in suoniPrincipali)
        {
            if (!sorgente.isPlaying)
            {
                sorgente.Play();
            }
            if (sorgente.name == "Musica")
            {
                sorgente.volume = 0.3f;
                if (!musicEffect)
                {
                    sorgente.volume = 0f;
                }
            }
            
            if (sorgente.name == "SottoFondo")
            {
                sorgente.volume = 1f;
                if (!soundEffect)
                {
                    sorgente.volume = 0f;
                }
            }
            
        }
    }

    void StopSottoFondi()
    {
        // Starts at index 1, so source 0 keeps its volume. Each call halves the others, e.g. music
        // at 0.3 drops to 0.15.
        for (int a = 1; a < suoniPrincipali.Length; a++)
        {
            suoniPrincipali[a].volume = suoniPrincipali[a].volume / 2;
        }
    }

    void StopSuonoZController()
    {
        audio.loop = false;
        audio.Stop();
    }

    //Gestione del tempo di gioco
    void GestioneTempo()
    {
        // The GUI shows time left: with 40 s and 12.5 s elapsed it shows 27.5, and a hit calling
        // IncrementaTime can raise it again.
        tempoTrascorso += Time.deltaTime;
        guiScript.SetTimer(tempoGiocoSecondi - tempoTrascorso);
        if (tempoTrascorso >= tempoGiocoSecondi)
        {
            animatorBimbo.ResetTrigger("triggerCammina");
            animatorBimbo.SetTrigger("triggerIdle1");
            animatorCicciona.SetTrigger("triggerIdle");
            inizia = false;
            // Win when the hit count reached the goal, extra hits included. The old total moves to
            // punteggioPrecedente and the round score becomes the new total.
            if (colpito >= colpiPerVincere)
            {
                punteggioPrecedente = punteggioTot;
                punteggioTot = punteggio;
                StartCoroutine(WaitWin());
            }
            else
            {
                ragazza.transform.eulerAngles = new Vector3(0, 180, 0);
                animatorCicciona.ResetTrigger("triggerIdle");
                animatorCicciona.SetTrigger("triggerVittoria");
                PlaySuoniZController(ciccionaRide);
                StartCoroutine(WaitGameOver(4));

                // Checked before livello is reset, so the tutorial is hidden only when the lost
                // round was level 1.
                if (livello == 1)
                {
                    DisattivaTutorial();
                }
                livello = 1;
            }
            m.RicaricaArma();
        }
    }

    /// <summary>
    /// Loss sequence: wakos turns and looks angry, and after the given delay (4 s from
    /// GestioneTempo) the woman returns to idle and YouLose runs.
    /// </summary>
    IEnumerator WaitGameOver(float seconds)
    {
        ruotaWackos = true;
        animatorWackos.ResetTrigger("Idle");
        animatorWackos.SetTrigger("Arrabiato");
        SuoniWackos(wackosArrab);
        yield return new WaitForSeconds(seconds);
        animatorCicciona.SetTrigger("triggerIdle");
        YouLose();
    }

    /// <summary>
    /// Win sequence: wakos turns and laughs, and YouWin follows after 1 s.
    /// </summary>
    IEnumerator WaitWin()
    {
        ruotaWackos = true;
        animatorWackos.ResetTrigger("Idle");
        animatorWackos.SetTrigger("Ride");
        SuoniWackos(wackosRisata);
        yield return new WaitForSeconds(1f);
        YouWin();
    }

    IEnumerator SpegniTocca()
    {
        yield return new WaitForSeconds(1.2f);
        tocca.SetActive(false);
    }

    //Gestione del bambino
    void ElementoDiDIsturbo()
    {
        if (flagOstacolo)
        {
            if (!fermaBambino1)
            {
                // On the child's first walk of a level-1 round, the second tutorial and tocca
                // appear. SpegniTocca hides tocca after 1.2 s, and MuoviBambino1 hides the
                // tutorial when the child reaches its marker.
                if (primoBimbo)
                {
                    tutorialObj2.SetActive(true);
                    tocca.SetActive(true);
                    primoBimbo = false;
                    StartCoroutine(SpegniTocca());
                }
                animatorBimbo.SetTrigger("triggerCammina");
                MuoviBambino1();
            }
            if (!fermaBambino2)
            {
                MuoviBambino2();
            }
        }
    }

    //Cosa succede se vinco una partita
    void YouWin()
    {
        guiScript.HaiVinto();
        StopSottoFondi();
        PlaySuoniZController(livelloSuperato);
    }

    /// <summary>
    /// punteggioVaria tells ResetLevel to keep the current total instead of reverting to
    /// punteggioPrecedente. At level 6 the level is replayed with the total carried on.
    /// </summary>
    void NextLevel()
    {
        punteggioVaria = true;
        punteggioPrecedente = punteggioTot;
        if (livello < 6)
        {
            livello++;
        }
        ResetLevel();
    }

    //Gestione della Cicciona
    void Cicciona()
    {
        // The woman moves only while flagMovimento is set (GestioneCollisione clears it during a
        // hit) and while her animator is actually in Cammina, so she does not slide during other
        // animations.
        if (flagMovimento)
        {
            if (animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Cammina"))
            {
                SpostaRagazza();
            }
        }

        // A new target every cadenzaSpostamento seconds: 7 on level 1, down to 2 on level 6.
        if (Time.time >= proxSpostamento)
        {
            proxSpostamento = Time.time + cadenzaSpostamento;
            flagSceltaFatta = false;

            // Random draws repeat within this frame until one passes the tests in
            // PosizioneCasualeSullaMatrice.
            while (!flagSceltaFatta)
            {
                PosizioneCasualeSullaMatrice();
                // After the first pick, SpostaRagazza starts turning her toward each target.
                primoSpostamento = false;
            }
        }
    }
    /// <summary>
    /// Forward/back leg. While avantiB2 is set, the child walks out until it passes the marker's z
    /// and hands over to MuoviBambino2; otherwise it walks back until it reaches its start z, then
    /// rests and schedules its next outing.
    /// </summary>
    void MuoviBambino1()
    {
        if (avantiB2)
        {
            if (bambino.transform.position.z >= coordinataBambino.transform.position.z)
            {
                bambino.transform.Translate(-bambino.transform.forward * Time.deltaTime * velBimbo);
            }
            else
            {
                // Outward trip done: switch to the sideways leg, facing -90 degrees.
                fermaBambino1 = true;
                fermaBambino2 = false;
                bambino.transform.eulerAngles = new Vector3(0, -90, 0);
                if (tutorialObj2.activeSelf)
                {
                    tutorialObj2.SetActive(false);
                    tocca.SetActive(false);
                    primoBimbo = false;
                }
            }
        }
        else
        {
            bambino.transform.Translate(bambino.transform.forward * Time.deltaTime * velBimbo);
            if (bambino.transform.position.z >= posInizialeBambino.z)
            {
                // Home again: go idle, face 180, prime the flags for the next outward trip, and
                // stop moving until BambinoRiparte fires after cadenzaMovimentoBambino seconds.
                animatorBimbo.ResetTrigger("triggerCammina");
                animatorBimbo.SetTrigger("triggerIdle3");
                bambino.transform.eulerAngles = new Vector3(0, 180, 0);
                fermaBambino1 = false;
                fermaBambino2 = true;
                avantiB = true;
                avantiB2 = true;
                flagOstacolo = false;
                
                StartCoroutine(BambinoRiparte());
            }
        }
    }

    /// <summary>
    /// ResetLevel also starts it, so the child's first walk comes cadenzaMovimentoBambino seconds
    /// into the round. It sets flagTappaBambino again along with movement.
    /// </summary>
    IEnumerator BambinoRiparte()
    {
        yield return new WaitForSeconds(cadenzaMovimentoBambino);
        flagOstacolo = true;
        flagTappaBambino = true;
        PlaySuoniZController(bambinoRide);
    }
    
    /// <summary>
    /// Sideways leg: moves right while avantiB is set, left otherwise.
    /// </summary>
    void MuoviBambino2()
    {
        if (avantiB)
        {
            bambino.transform.Translate(bambino.transform.right * Time.deltaTime * velBimbo);
        }
        else
        {
            bambino.transform.Translate(-bambino.transform.right * Time.deltaTime * velBimbo);
        }
        // The leg ends only once avantiB is false (here only SetAvantiB clears it) and x has
        // reached the marker's x. Then the child faces 0 and leg 1 resumes with avantiB2 false,
        // i.e. the walk home.
        if (!avantiB)
        {
            if (bambino.transform.position.x >= coordinataBambino.transform.position.x)
            {
                avantiB = true;
                avantiB2 = false;
                fermaBambino1 = false;
                fermaBambino2 = true;
                bambino.transform.eulerAngles = new Vector3(0,0,0);
            }
        }
    }

    /// <summary>
    /// Lays out the markers. For example, an area scaled 10 in x with 5 columns gives spacing 2, so
    /// the column x offsets from its centre are -4, -2, 0, 2 and 4.
    /// </summary>
    void CalcolaMatrice()
    {
        spostamentosuColonna = lunghezzaMatrice.transform.localScale.x / colonna;
        spostamentoSuRiga = spostamentosuColonna;

        posizioneInizialeColonna = lunghezzaMatrice.transform.position.x - (lunghezzaMatrice.transform.localScale.x / 2) + (spostamentosuColonna / 2);
        // Rows start one unit before the area's centre z and step by the same spacing toward -z.
        posizioneInizialeRiga = lunghezzaMatrice.transform.position.z - 1;

        float Riga = 0;
        float Colonna = 0;

        for (int i = 0; i < riga; i++)
        {
            for (int j = 0; j < colonna; j++)
            {
                matrice[i, j] = Instantiate(posizione, new Vector3(posizioneInizialeColonna + Colonna, 0.0f,  posizioneInizialeRiga - Riga), Quaternion.identity) as GameObject;
                matrice[i, j].transform.parent = contenitorePosizione.transform;
                Colonna += spostamentosuColonna;
            }
            // The column offset restarts for each row.
            Colonna = 0;
            Riga += spostamentoSuRiga;
        }
    }

    /// <summary>
    /// Puts her at cell (riga/2 - 1, colonna/2 - 1); e.g. a 4x6 grid gives [1,2]. riga and colonna
    /// must be at least 2, or the index is negative. It marks the cell taken, so it must run after
    /// pos has been cleared.
    /// </summary>
    void PosizionaRagazzaInizioLivello()
    {
        ragazza.transform.position = matrice[(riga / 2) - 1, (colonna / 2) - 1].transform.position;
        pos[(riga / 2) - 1, (colonna / 2) - 1] = false;
        posRigaRagazza = (riga/2) - 1;
        posColonnaRagazza = (colonna/2) - 1;
        sceltaRiga = posRigaRagazza;
        sceltaColonna = posColonnaRagazza;
    }

    void SpostaRagazza()
    {
        // She is not turned before the first pick, nor once within the arrival threshold, which
        // keeps LookRotation from getting a near-zero vector.
        if (!primoSpostamento)
        {
            if ((matrice[sceltaRiga, sceltaColonna].transform.position - ragazza.transform.position).sqrMagnitude > 0.05f)
            {
                Vector3 direzioneTarget = matrice[sceltaRiga, sceltaColonna].transform.position - ragazza.transform.position;
                Quaternion rotazione = Quaternion.LookRotation(direzioneTarget);
                ragazza.transform.rotation = rotazione;
            }
        }

        // Moves at 4 units per second toward the target cell.
        ragazza.transform.position = Vector3.MoveTowards(ragazza.transform.position, matrice[sceltaRiga, sceltaColonna].transform.position, Time.deltaTime * 4);

        // A squared distance of 0.05 means she is within about 0.22 units of the target.
        if ((matrice[sceltaRiga, sceltaColonna].transform.position - ragazza.transform.position).sqrMagnitude <= 0.05f)
        {
            animatorCicciona.SetTrigger("triggerIdle");
        }
    }

    /// <summary>
    /// A draw is accepted only if the cell is free and between 2 and 2.5 spacings from her. A cell
    /// two steps straight away (distance 2) or two steps and one across (about 2.24) passes; a
    /// diagonal neighbour (1.41) or two steps diagonally (2.83) fails.
    /// </summary>
    void PosizioneCasualeSullaMatrice()
    {
        sceltaRiga = Random.Range(0, riga);
        sceltaColonna = Random.Range(0, colonna);
        if (pos[sceltaRiga, sceltaColonna])
        {
            if ((Vector3.Distance(ragazza.transform.position, matrice[sceltaRiga, sceltaColonna].transform.position) <= spostamentoSuRiga * 2.5) && (Vector3.Distance(ragazza.transform.position, matrice[sceltaRiga, sceltaColonna].transform.position) >= spostamentoSuRiga * 2f))
            {
                // Frees her previous cell and claims the new one, so pos always marks one cell as
                // hers.
                pos[posRigaRagazza, posColonnaRagazza] = true;
                pos[sceltaRiga, sceltaColonna] = false;
                posRigaRagazza = sceltaRiga;
                posColonnaRagazza = sceltaColonna;
                flagSceltaFatta = true;
                animatorCicciona.SetTrigger("triggerCammina");
            }
        }
    }

    //Metodo che setta i parametri durante la scelta del livello
    void SetParametriLivello()
    {
        tempoGiocoSecondi = 40;
        if (livello <= 3)
        {
            // Levels 1–3 give, e.g. on level 2: 8 hits to win, 2 s per hit, a 6 s child rest and
            // child speed 6.
            colpiPerVincere = 4 * livello;
            tempoExtra = 2;
            cadenzaMovimentoBambino = 8 - livello;
            velBimbo = 4 + livello;
        }
        else
        {
            colpiPerVincere = 6 + (livello * 2);
            tempoExtra = 1;
            cadenzaMovimentoBambino = 4;
            velBimbo = 7;
        }

        // Integer division before the float assignment. Level 1 gives 1000/4 = 250, level 2 gives
        // 1400/8 = 175, and level 4 gives 2200/14 = 157.
        switch(livello)
        {
            case 1:
                moltiplicatorePunti = 1000 / colpiPerVincere;
                break;
            case 2:
                moltiplicatorePunti = 1400 / colpiPerVincere;
                break;
            case 3:
                moltiplicatorePunti = 1800 / colpiPerVincere;
                break;
            case 4:
                moltiplicatorePunti = 2200 / colpiPerVincere;
                break;
            case 5:
                moltiplicatorePunti = 2600 / colpiPerVincere;
                break;
            case 6:
                moltiplicatorePunti = 3000 / colpiPerVincere;
                break;
        }
        cadenzaSpostamento = 8 - livello;
        // Runs after colpiPerVincere is set, because controllerRagazza.Restart writes the
        // colpito/goal counter to the GUI.
        m.Restart();
        controllerRagazza.Restart();
    }

    public void DisattivaTutorial()
    {
        primoSparo = false; 
        primoBimbo = false;
        tutorialObj.SetActive(false);
        tutorialObj2.SetActive(false);
        tocca.SetActive(false);
    }

    /// <summary>
    /// Hides only the throwing tutorial; the child tutorial and primoBimbo stay as they are.
    /// </summary>
    public void DisattivaTutorialLancio()
    {
        primoSparo = false;
        tutorialObj.SetActive(false);
    }
    /// <summary>
    /// Replaces the clip on wakos' source, so a new call cuts off the one playing.
    /// PlaySuoniZController instead overlaps clips with PlayOneShot.
    /// </summary>
    public void SuoniWackos(AudioClip t)
    {
        wakos.audio.clip = t;
        wakos.audio.Play();
    }

    public void PlaySuoniZController(AudioClip t)
    {
        audio.PlayOneShot(t);
    }
    
    public guiController GetGuiScript()
    {
        return guiScript;
    }

    /// <summary>
    /// Lowers the elapsed time instead of raising the limit. With tempoExtra 2, 20 s elapsed
    /// becomes 18 s, so the clock gains 2 s.
    /// </summary>
    public void IncrementaTime()
    {
        tempoTrascorso -= tempoExtra;
    }

    /// <summary>
    /// On level 1, hits 1 to 4 earn 250 each; a fifth hit passes colpiPerVincere and earns only
    /// livello * 5 = 5.
    /// </summary>
    public void IncrementaColpito()
    {
        colpito += 1;
        if(colpito > colpiPerVincere)
            punteggio += (livello * 5);
        else {
            punteggio += (int)moltiplicatorePunti;
            }
    }

    public int ColpiPerVincere()
    {
        return colpiPerVincere;
    }

    /// <summary>
    /// Returns the grid arrays themselves, so the caller's changes act on this controller's state.
    /// </summary>
    public GameObject[,] GetMatrice()
    {
        return matrice;
    }

    public bool[,] GetMatriceBool()
    {
        return pos;
    }

    public void SetFlagMovimento(bool flagMovimento)
    {
        this.flagMovimento = flagMovimento;
    }

    public bool GetInizia()
    {
        return inizia;
    }

    public int GetPunti()
    {
        return punteggio;
    }

    public void SetFermaBambino1(bool val)
    {
        fermaBambino1 = val;
    }

    public void SetFermaBambino2(bool val)
    {
        fermaBambino2 = val;
    }

    public void SetAvantiB(bool bb)
    {
        avantiB = bb;
    }

    public void SetAvantiB2(bool bb)
    {
        avantiB2 = bb;
    }

    public bool GetFermaBambino1()
    {
        return fermaBambino1;
    }

    public bool GetFermaBambino2()
    {
        return fermaBambino2;
    }
    
    public void SetFlagTappaBambino(bool b)
    {
        flagTappaBambino = b;
    }

    public bool GetFlagTappaBambino()
    {
        return flagTappaBambino;
    }

    public void SetInizia(bool inizia)
    {
        this.inizia = inizia;
    }

    [HideInInspector]
    public bool ruotaWackos;
    /// <summary>
    /// Turns wakos toward 180 degrees at 100 degrees per second, so from 0 it takes 1.8 s.
    /// </summary>
    void RuotaWackos()
    {
        wakos.transform.eulerAngles = new Vector3(0, Mathf.MoveTowardsAngle(wakos.transform.eulerAngles.y, 180, Time.deltaTime * 100), 0);
    }

    public void YouLose()
    {
        guiScript.HaiPerso();
        StopSottoFondi();
        PlaySuoniZController(livelloPerso);
    }

    /// <summary>
    /// Always restarts from level 1, so ResetLevel zeroes the score.
    /// </summary>
    public void RestartGame()
    {
        livello = 1;
        ResetLevel();
    }

    public void ResetLevel()
    {
        // Cancels any pending WaitWin, WaitGameOver, BambinoRiparte or SpegniTocca from the
        // previous round, so they cannot fire into the new one.
        StopAllCoroutines();
        // Also cancels the child script's pending loss sequence.
        controllerBambino.Restart();
        tempoTrascorso = 0.0f;
        bambino.transform.position = posInizialeBambino;
        bambino.transform.eulerAngles = new Vector3(0, 180, 0);
        primoSpostamento = true;

        fermaBambino2 = true;
        avantiB = true;
        avantiB2 = true;
        flagOstacolo = false;
        flagTappaBambino = false;
        fermaBambino1 = false;
        bambinoTappato = false;
        ruotaWackos = false;
        DisattivaTutorial();
        
        // Level 1 zeroes every score field and shows the first tutorial.
        if(livello == 1)
        {
            punteggio = 0;
            punteggioTot = 0;
            punteggioPrecedente = 0;
            guiScript.SetPunti("0");
            tutorialObj.SetActive(true);
            primoSparo = true;
            primoBimbo = true;
        }
        else
        {
            // Replaying a level (not entered through NextLevel) reverts to the banked total,
            // dropping the points of the round being replayed.
            if (!punteggioVaria)
            {
                punteggioTot = punteggioPrecedente;
            }
            punteggio = punteggioTot;
            guiScript.SetPunti(""+punteggio);
        }

        colpito = 0;
        proxSpostamento = 0.0f;
        flagMovimento = true;

        // Every cell is freed before the woman is placed, and placement then marks her cell taken.
        for (int i = 0; i < riga; i++)
        {
            for (int j = 0; j < colonna; j++)
            {
                pos[i, j] = true;
            }
        }

        PosizionaRagazzaInizioLivello();
        // Runs after colpito is zeroed, so the GUI counter it refreshes shows 0 of the new goal.
        SetParametriLivello();

        StartCoroutine(BambinoRiparte());
        // Overrides the earlier 0, so the woman's first move comes 1.5 s after the reset.
        proxSpostamento = Time.time + 1.5f;
        guiScript.SetLevel(livello);

	    animatorBimbo.ResetTrigger("triggerCammina");
        animatorBimbo.ResetTrigger("triggerColpito");
        animatorBimbo.ResetTrigger("triggerColpisce");
        animatorCicciona.SetBool("boolColpita", false);
        animatorCicciona.ResetTrigger("triggerCammina");
        animatorCicciona.ResetTrigger("triggerVittoria");

        // Sends both characters back to idle, clearing any triggers left from the previous round.
        if (!animatorBimbo.GetCurrentAnimatorStateInfo(0).IsName("Idle1") || animatorBimbo.GetNextAnimatorStateInfo(0).IsName("Idle1"))
        {
            animatorBimbo.SetTrigger("triggerIdle1");
        }
        if (!animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Idle1") || animatorCicciona.GetNextAnimatorStateInfo(0).IsName("Idle1"))
        {
            animatorCicciona.SetTrigger("triggerIdle");
        }

        // Gameplay resumes 0.1 s later, when WaitWac sets inizia.
        StartCoroutine(WaitWac());
        wakos.transform.eulerAngles = Vector3.zero;
        // punteggioVaria is used once and cleared, so a later ResetLevel without NextLevel reverts
        // the score.
        punteggioVaria = false;
        StopSuonoZController();
        PlaySottoFondi();
    }

    IEnumerator WaitWac()
    {
        animatorWackos.SetTrigger("Idle");
        yield return new WaitForSeconds(0.1f);
        animatorWackos.SetBool("Idle", false);
        inizia = true;
    }

    //Per l'aggiornamento dei punti
    public void SettaPunteggio()
    {
        guiScript.SetPunti(punteggio.ToString());
    }

    float timePos = 0;
    /// <summary>
    /// Loops the throwing tutorial: it rises from y -1.5 to 0 in one second. Once above -0.01,
    /// timePos restarts, so the next frame puts it back near the bottom.
    /// </summary>
    void TutorialGUI()
    {
        if (this.tutorialObj.transform.localPosition.y > -0.01f)
        {
            timePos = 0;
        }
        timePos += Time.deltaTime * 1.5f;
        this.tutorialObj.transform.localPosition = new Vector3(0.0f, Mathf.MoveTowards(-1.5f, 0, timePos), 7.5f);

    }
}
