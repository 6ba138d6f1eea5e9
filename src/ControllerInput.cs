/*
 * Turns a vertical swipe or mouse drag into a water-balloon throw at one cell of the grid held by
 * GameControllerGioco3, and a long press into sideways movement of the wakos character. Each frame
 * Update reads mouse or touch input, which records the press point, shows and aims the mirino
 * marker while held, and sets spara when a release travels far enough up the screen. While spara
 * is set, the target cell is fixed on the first frame, and LanciaGavettone then moves the balloon
 * toward that cell each frame until it lands and RicaricaArma puts it back in hand. A press can
 * also hit the bambino object, which starts a one-shot stun handled through the controller's flags
 * and a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ControllerInput : MonoBehaviour
{

    /// <summary>
    /// swipeMin and swipeMax are measured in percent of the screen height, the same unit as the
    /// swipe values computed from input; velMovimento is a distance along the pointer ray, not a
    /// speed.
    /// </summary>
    public int swipeMin, swipeMax, costanteParabolaGavettone, velWakos, velMovimento, velMirino;
    public float prossimitaGav, timeCadutaGavettone, tempoTastoPremuto;
    public bool usoMouse;
    [HideInInspector]
    public bool flagMirino;

    public GameObject gavettone, wakos, effettoAcquaPavimento, mirino, padreGavettone;

    [HideInInspector]
    public GameObject myMirino;

    [HideInInspector]
    public MeshRenderer meshMirino;

    /// <summary>
    /// Grid cell objects indexed [row, column], taken from the controller in Start; row m.riga - 1
    /// is the row a minimum swipe aims at, and longer swipes pick smaller row indices.
    /// </summary>
    GameObject[,] matriceGioco;
    bool[,] matriceBool;

    Vector3 velocity, posMouseIniziale, posMouseFinale, posMouseMirino, targetMirino;

    private GameControllerGioco3 m;
    Ray rayGlobale, rayInput;
    RaycastHit hitGlobale;

    /// <summary>
    /// spara keeps a throw running across frames; flagTrovabersaglio lets the target be computed
    /// only on the first frame of a throw; testataWac allows one head-butt animation per reload.
    /// </summary>
    bool spara, flagTrovabersaglio, testataWac;
 
    float diffSwipe, stepSwipe, swipeVerticaleNormalizzato, lunghezzaMatriceOrizzontale,
    stepOrizzontale, swipeTotale, movimentoMouse, tempoPremuto, swipeVerticaleNormalizzatoMirino, swipeTotaleMirino;

    int rigaDaColpire, colonnaDaColpire, rigaMirino, colonnaMirino;

    // Use this for initialization
    void Start()
    {
        // The controller must sit on the same GameObject, and Start must run before Update,
        // because every other method reads m and the two grids.
        m = GetComponent<GameControllerGioco3>();
        matriceGioco = m.GetMatrice();
        matriceBool = m.GetMatriceBool();
        TrovaStep();
        myMirino = Instantiate(mirino) as GameObject;
        meshMirino = myMirino.GetComponent<MeshRenderer>();

        effettoAcquaPavimento.particleSystem.Stop();

        // Overrides any value set in the Inspector, so touch input is read unless usoMouse is
        // changed later through the public field.
        usoMouse = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (m.GetInizia())
        {
            if (Time.timeScale != 0f)
            {
                if (usoMouse)
                {
                    InpuWackosMouse();
                }
                else
                {
                    InputWackosTouch();
                }
            }
            // The marker keeps sliding toward its target even when timeScale is zero, although
            // input is not read then.
            LerpaMirino();
            if (spara)
            {
                if (flagTrovabersaglio)
                {
                    TrovaBersaglio();
                    // Only on the first frame of a throw: the upward velocity is the starting
                    // speed that SmoothDamp in LanciaGavettone carries forward, so the balloon
                    // rises before dropping onto the cell.
                    velocity = Vector3.up * costanteParabolaGavettone;
                }
                else
                {
                    // On later frames of the same throw the stored swipe is cleared; the target
                    // row and column already computed stay in use.
                    swipeVerticaleNormalizzato = 0;
                }
                LanciaGavettone();
            }
        }
    }

    void LerpaMirino()
    {
        // MoveTowards advances at velMirino units per second and stops exactly on targetMirino
        // without overshooting.
        myMirino.transform.position = Vector3.MoveTowards(myMirino.transform.position, targetMirino, Time.deltaTime * velMirino);
    }

    void TrovaStep()
    {
        diffSwipe = swipeMax - swipeMin;

        // One row per step of swipe length, e.g. swipeMin 10, swipeMax 50 and 5 rows give 40 / 4 =
        // 10 percent of screen height per row.
        stepSwipe = diffSwipe / (m.riga - 1);

        // The horizontal span runs from posizioneInizialeColonna to the x position of the last cell,
        // and stepOrizzontale divides that span by the number of columns.
        lunghezzaMatriceOrizzontale = Mathf.Abs(m.posizioneInizialeColonna) + Mathf.Abs(matriceGioco[         m.riga - 1, m.colonna - 1].transform.position.x);
        stepOrizzontale = lunghezzaMatriceOrizzontale / m.colonna;
    }

    void RayCastOstacolo()
    {
        if (Physics.Raycast(rayGlobale, out hitGlobale))
        {
            // Only the bambino object counts; any other collider under the pointer is ignored.
            if (hitGlobale.collider.gameObject == m.bambino)
            {
                if (m.GetFlagTappaBambino())
                {
                    m.animatorBimbo.SetTrigger("triggerColpito");
                    m.bambinoTappato = true;
                    m.PlaySuoniZController(m.bimboTappato);
                    // Clearing the flag stops a second hit from triggering again until other code
                    // sets it back.
                    m.SetFlagTappaBambino(false);

                    StartCoroutine(StopBambino());
                }
            }
        }
    }

    IEnumerator StopBambino()
    {
        if (m.tutorialObj2.activeInHierarchy)
        {
            m.tutorialObj2.SetActive(false);
            m.tocca.SetActive(false);
            m.primoBimbo = false;
        }
        // Both checks can pass in the same call; then the second rotation, 90 degrees on y, is the
        // one left.
        if (!m.GetFermaBambino1())
        {
            m.bambino.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            m.SetAvantiB2(false);
        }
        if (!m.GetFermaBambino2())
        {
            m.bambino.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            m.SetAvantiB(false);
        }
        // bambinoTappato stays true for 1.1 seconds of scaled time before it is cleared.
        yield return new WaitForSeconds(1.1f);
        m.bambinoTappato = false;
    }

    void InpuWackosMouse()
    {
        if (Input.GetMouseButtonDown(0))
        {
            posMouseIniziale = CoordinateMouse();
            rayGlobale = Camera.main.ScreenPointToRay(posMouseIniziale);
            // The ray uses the press point, so only a tap that starts on the bambino hits it.
            RayCastOstacolo();
        }

        if (Input.GetMouseButtonUp(0))
        {
            tempoPremuto = 0f;
            posMouseFinale = CoordinateMouse();
            // Upward travel as a percent of screen height, e.g. pressing at y 200 and releasing at
            // y 600 on a 1000-pixel screen gives 40; downward drags give negative values and never
            // fire.
            swipeVerticaleNormalizzato = (posMouseFinale.y - posMouseIniziale.y) / Screen.height * 100;

            if (swipeVerticaleNormalizzato >= swipeMin)
            {
                spara = true;
                if (testataWac)
                {
                    // The head-butt plays once per reload because WackosTestata clears testataWac
                    // and only RicaricaArma or Restart sets it again.
                    WackosTestata();
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            Mirino();

            tempoPremuto += Time.deltaTime;
            // Holding longer than tempoTastoPremuto turns the press into movement; the timer
            // resets only on release.
            if (tempoPremuto >= tempoTastoPremuto)
            {
                GestioneMovimento();
            }
        }
    }

    void InputWackosTouch()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                posMouseIniziale = CoordinateMouse();
                rayGlobale = Camera.main.ScreenPointToRay(posMouseIniziale);
                RayCastOstacolo();
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                tempoPremuto = 0f;
                posMouseFinale = CoordinateMouse();
                swipeVerticaleNormalizzato = (posMouseFinale.y - posMouseIniziale.y) / Screen.height * 100;

                if (swipeVerticaleNormalizzato >= swipeMin)
                {
                    spara = true;
                    if (testataWac)
                    {
                        WackosTestata();
                    }
                }
            }
        }

        if (Input.touchCount > 0)
        {
            // Aiming and movement run only while the first touch is Moved or Stationary, matching
            // GetMouseButton in the mouse path.
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                Mirino();

                tempoPremuto += Time.deltaTime;
                if (tempoPremuto >= tempoTastoPremuto)
                {
                    GestioneMovimento();
                }

            }
        }
    }

    void WackosTestata()
    {
        m.animatorWackos.SetTrigger("TestataGavettone");
        testataWac = false;
        m.PlaySuoniZController(m.lancioGavettone);
    }

    void GestioneMovimento()
    {
        if (Input.touchCount > 0)
        {
            rayInput = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        }
        else
        {
            rayInput = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        // The x of the point velMovimento units along the pointer ray becomes the horizontal
        // target for wakos.
        movimentoMouse = rayInput.GetPoint(velMovimento).x;
        //movimento normale
        if (((Input.touchCount > 0) && (Input.GetTouch(0).position.x >= 0) && (Input.GetTouch(0).position.x <= Screen.width)) || ((Input.mousePosition.x >= 0) && (Input.mousePosition.x <= Screen.width)))
        {
            // Only x changes; the Lerp factor velWakos * deltaTime makes wakos close a fixed
            // fraction of the gap each frame, so it slows as it nears the pointer.
            wakos.transform.position = Vector3.Lerp(wakos.transform.position, new Vector3(movimentoMouse, wakos.transform.position.y, wakos.transform.position.z), velWakos * Time.deltaTime);
        }
    }

    Vector3 CoordinateMouse()
    {
        if (Input.touchCount > 0)
        {
            // z is set to 0 so the value works as a screen point for ScreenPointToRay.
            return new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
        }
        else
        {
            return Input.mousePosition;
        }
    }

    void TrovaBersaglio()
    {
        if (swipeVerticaleNormalizzato > swipeMax)
        {
            swipeVerticaleNormalizzato = swipeMax;
        }

        swipeTotale = swipeVerticaleNormalizzato - swipeMin;

        // Truncated division picks the row offset, e.g. with swipeMin 10 and stepSwipe 10 a swipe
        // of 37 gives 27 / 10 = 2; throws fire only at swipeMin or more, so the offset is never
        // negative.
        rigaDaColpire = (int)(swipeTotale / stepSwipe);

        if (wakos.transform.position.x < m.posizioneInizialeColonna)
        {
            colonnaDaColpire = 0;
        }
        else if (wakos.transform.position.x > matriceGioco[m.riga - 1, m.colonna - 1].transform.position.x)
        {
            colonnaDaColpire = m.colonna - 1;
        }
        else
        {
            // Half a column spacing is added before dividing, e.g. start -4, spacing 2,
            // stepOrizzontale 2 and wakos at x -1.2 give (2.8 + 1) / 2 = 1.9, so column 1.
            float pos = wakos.transform.position.x - m.posizioneInizialeColonna + (m.spostamentosuColonna / 2);
            colonnaDaColpire = (int)(pos / stepOrizzontale);
        }
    }

    void Mirino()
    {
        posMouseMirino = CoordinateMouse();

        swipeVerticaleNormalizzatoMirino = (posMouseMirino.y - posMouseIniziale.y) / Screen.height * 100;
        if (swipeVerticaleNormalizzatoMirino >= swipeMin)
        {
            // The marker is not shown while the cicciona animator is in the Arrabbiata or Colpita
            // state, though its target is still updated below.
            if (!m.animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Arrabbiata"))
            {
                if (!m.animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Colpita"))
                {
                    if (flagMirino)
                    { // metto il mirino in pos wackos solo la pimo volta 

                        float pos = wakos.transform.position.x - m.posizioneInizialeColonna + (m.spostamentosuColonna / 2);
                        colonnaMirino = (int)(pos / stepOrizzontale);


                        if (wakos.transform.position.x < m.posizioneInizialeColonna)
                        {
                            colonnaMirino = 0;
                        }
                        if (wakos.transform.position.x > matriceGioco[m.riga - 1, m.colonna - 1].transform.position.x)
                        {
                            colonnaMirino = m.colonna - 1;
                        }
                        myMirino.transform.position = matriceGioco[m.riga - 1, colonnaMirino].transform.position;
                        flagMirino = false;
                    }

                    meshMirino.enabled = true;
                }
            }
        }

        if (swipeVerticaleNormalizzatoMirino > swipeMax)
        {
            swipeVerticaleNormalizzatoMirino = swipeMax;
        }

        swipeTotaleMirino = swipeVerticaleNormalizzatoMirino - swipeMin;

        rigaMirino = (int)(swipeTotaleMirino / stepSwipe);

        // A drag below swipeMin gives a negative offset; clamping to 0 keeps the grid index inside
        // the start row.
        if (rigaMirino < 0)
        {
            rigaMirino = 0;
        }

        if (wakos.transform.position.x < m.posizioneInizialeColonna)
        {
            colonnaMirino = 0;
            // The 0.2 lift keeps the marker just above the cell it aims at.
            targetMirino = new Vector3(matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.x, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.y +0.2f, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.z);
        }
        else if (wakos.transform.position.x > matriceGioco[m.riga - 1, m.colonna - 1].transform.position.x)
        {
            colonnaMirino = m.colonna - 1;
            targetMirino = new Vector3(matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.x, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.y +0.2f, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.z);
        }
        else
        {
            float pos = wakos.transform.position.x - m.posizioneInizialeColonna + (m.spostamentosuColonna / 2);
            colonnaMirino = (int)(pos / stepOrizzontale);

            if (swipeVerticaleNormalizzatoMirino >= swipeMin)
            {
                targetMirino = new Vector3(matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.x, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.y + 0.2f, matriceGioco[m.riga - 1 - rigaMirino, colonnaMirino].transform.position.z);
            }
            else
            {
                // Only in the middle-column branch does a short drag hide the marker and rearm the
                // snap; past either edge the marker stays as it was.
                meshMirino.enabled = false;
                flagMirino = true;
            }
        }


    } 

    void LanciaGavettone()
    {
        // Freezes the target for the rest of the flight, since Update computes it only while this
        // flag is true.
        flagTrovabersaglio = false;

        gavettone.transform.parent = transform;
        gavettone.transform.localScale = Vector3.one * 2;
        gavettone.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        // SmoothDamp updates velocity through ref, so the upward start speed bends into a drop
        // that reaches the cell in about timeCadutaGavettone seconds.
        gavettone.transform.position = Vector3.SmoothDamp(gavettone.transform.position, matriceGioco[m.riga - 1 - rigaDaColpire, colonnaDaColpire].transform.position, ref velocity, timeCadutaGavettone);
        // The target cell reads false in the shared bool grid for as long as the balloon is in
        // flight and is set back to true on landing.
        matriceBool[m.riga - 1 - rigaDaColpire, colonnaDaColpire] = false;

        // sqrMagnitude is a squared distance, so prossimitaGav is compared as a squared radius,
        // e.g. 0.25 means within 0.5 units.
        if ((gavettone.transform.position - matriceGioco[m.riga - 1 - rigaDaColpire, colonnaDaColpire].transform.position).sqrMagnitude < prossimitaGav)
        {
            effettoAcquaPavimento.transform.position = new Vector3(matriceGioco[m.riga - 1 - rigaDaColpire, colonnaDaColpire].transform.position.x,
                matriceGioco[m.riga - 1 - rigaDaColpire, colonnaDaColpire].transform.position.y + 0.8f, matriceGioco[m.riga - 1 - rigaDaColpire, colonnaDaColpire].transform.position.z);

            effettoAcquaPavimento.particleSystem.Play();

            // Reloading clears spara, so Update stops calling this method from the next frame.
            RicaricaArma();
            matriceBool[m.riga - 1 - rigaDaColpire, colonnaDaColpire] = true;
            m.PlaySuoniZController(m.gavettoneManca);
            if (m.primoSparo)
            {
                m.DisattivaTutorialLancio();
            }
        }
    }

    public void RicaricaArma()
    {
        // Puts the balloon back in hand at a fixed local pose under padreGavettone, undoing the
        // reparenting done when the throw began.
        gavettone.transform.parent = padreGavettone.transform;
        gavettone.transform.localPosition = new Vector3(-0.9f ,-0.26f, -0.02f);
        gavettone.transform.localScale =  Vector3.one * 2;
        gavettone.transform.localEulerAngles = new Vector3(90f, -180f, 0f);

        // Rearms every per-throw flag so the next release computes a new target and the marker
        // snaps again.
        flagTrovabersaglio= true;
        spara = false;
        meshMirino.enabled = false;
        flagMirino = true;
        testataWac = true;
    }

    public void SetFlagSpara(bool spara)
    {
        this.spara = spara;
    }

    public void Restart()
    {
        testataWac = true;
        effettoAcquaPavimento.particleSystem.Stop();
        flagMirino = true;
        tempoPremuto = 0f;
        spara = false;
        flagTrovabersaglio = true;
        // RicaricaArma sets several of the same flags again and also returns the balloon to
        // padreGavettone and hides the marker.
        RicaricaArma();
    }
}
