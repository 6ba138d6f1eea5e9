/*
 * Runs a timed gag around the target object bersaglio. Awake saves its pose, and each later
 * OnEnable restores it, shows zzz, rewinds the Wacko animation and plays snoring, so the scene can
 * replay. About one second into a run, Update starts the alarm and Move, whose timed flags Update
 * reads each frame to turn and walk the target. Once the target is within one unit of
 * positionBersaglioCamminata, Update hides the man's renderer and plays Ride and a laugh, and
 * Finish tells arGUI the animation is over.
 */
using UnityEngine;
using System.Collections;

public class arController008 : MonoBehaviour {
    public Animator animatorBersaglio;
    public Animation sveglia;
    public Animation animWacko;
    public AudioClip risata;
    public AudioClip russare;
    public AudioClip ticTac;
    public AudioClip drin;
    public Transform positionBersaglioCamminata;
    public SkinnedMeshRenderer uomoRender;
    public GameObject bersaglio;
    public GameObject zzz;
    arGUI arGui;
    Vector3 posP;
    Quaternion posR;
    bool arrivato;
    bool svegliaAvviata;
    bool flagAlzaBersaglio;
    bool flagBersaglioCammina;
    float timer;
    float timerStart;
    float velBersaglio = 80.0f;
    bool firstStart;

    void Awake() {
        arGui = GameObject.Find("GUI").GetComponent<arGUI>();
        animWacko["Idle"].wrapMode = WrapMode.Loop;
        animWacko["Ride"].wrapMode = WrapMode.Once;
        posP = bersaglio.transform.position;
        posR = bersaglio.transform.rotation;
    }

    void OnEnable() {
        // The first enable comes right after Awake and skips the reset, since the pose is still
        // the one Awake saved.
        if (!firstStart) {
            firstStart = true;
            return;
        }
        bersaglio.transform.position = posP;
        bersaglio.transform.rotation = posR;
        zzz.SetActive(true);
        timer = timerStart = 0.0f;
        svegliaAvviata = flagAlzaBersaglio = flagBersaglioCammina = false;
        sveglia.Stop();
        uomoRender.enabled = true;
        // A reverse speed this large runs Ride backwards almost at once before the looped Idle
        // takes over; the arrival step sets the speed back to 1.
        animWacko["Ride"].speed = -10000.0f;
        animWacko.Play("Ride");
        animWacko.PlayQueued("Idle");
        audio.PlayOneShot(russare);
    }

    void Update() {
        timer += Time.deltaTime;
        if (timer > 4 && !svegliaAvviata) {
            timer = 0.0f;
            audio.PlayOneShot(russare);
        }
        timerStart += Time.deltaTime;
        if (timerStart > 1.0f && !svegliaAvviata) {
            timerStart = 0.0f;
            // Clearing arrivato here arms the arrival check below, so it fires once per run.
            arrivato = false;
            svegliaAvviata = true;
            sveglia.Play();
            StartCoroutine(Move());
        }
        if ((bersaglio.transform.position - positionBersaglioCamminata.position).sqrMagnitude < 1.0f && !arrivato) {
            arrivato = true;
            uomoRender.enabled = false;
            animWacko["Ride"].speed = 1.0f;
            animWacko.Play("Ride");
            audio.PlayOneShot(risata);
            StartCoroutine(Finish());
        }
        if (flagAlzaBersaglio)
            bersaglio.transform.eulerAngles = new Vector3(bersaglio.transform.eulerAngles.x, Mathf.MoveTowards(bersaglio.transform.eulerAngles.y, 35, 35 * Time.deltaTime), bersaglio.transform.eulerAngles.z);
        if (flagBersaglioCammina)
            bersaglio.transform.position = Vector3.MoveTowards(bersaglio.transform.position, positionBersaglioCamminata.position, velBersaglio * Time.deltaTime);
    }

    IEnumerator Move() {
        audio.PlayOneShot(ticTac);
        yield return new WaitForSeconds(ticTac.length);
        audio.PlayOneShot(drin);
        animatorBersaglio.SetTrigger("triggerVittoria");
        zzz.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        flagAlzaBersaglio = true;
        yield return new WaitForSeconds(3.38f);
        sveglia.Stop();
        flagBersaglioCammina = true;
        // At velBersaglio the target covers at most 24 units in this 0.3 second step, then pauses
        // 6 seconds and walks on until Update's arrival check fires.
        yield return new WaitForSeconds(0.3f);
        flagBersaglioCammina = false;
        yield return new WaitForSeconds(6.0f);
        flagBersaglioCammina = true;
    }

    IEnumerator Finish() {
        yield return new WaitForEndOfFrame();
        arGui.FinishedAnim();
    }
}
