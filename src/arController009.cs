/*
 * Stages a trap gag with the man object uomo. Awake saves his pose, and each later OnEnable
 * restores it, shows zzz, hides bam, rewinds the Wacko animation and plays snoring. Four seconds
 * into a run, Update starts Win, which sets timed flags that Update reads each frame to turn the
 * man and walk him toward posuomoTarget. Win calls arGUI.FinishedAnim two seconds after the walk
 * begins, on its own clock rather than on the trap firing.
 */
using UnityEngine;
using System.Collections;

public class arController009 : MonoBehaviour {
    public GameObject uomo;
    public GameObject posuomoCamminata;
    public GameObject zzz;
    public GameObject bam;
    public Transform posuomoTarget;
    public AudioClip risata;
    public AudioClip trappola;
    public AudioClip russare;
    public Animator animatoruomo;
    public Animation sveglia;
    public Animation animWacko;
    arGUI arGui;
    bool trappolaScattata;
    bool flagAlzauomo;
    bool flaguomoCammina;
    bool svegliaAvviata;
    Vector3 posP;
    Quaternion posR;
    float timer;
    bool firstStart;

    void Awake() {
        arGui = GameObject.Find("GUI").GetComponent<arGUI>();
        animWacko["Idle"].wrapMode = WrapMode.Loop;
        animWacko["Ride"].wrapMode = WrapMode.Once;
        posP = uomo.transform.position;
        posR = uomo.transform.rotation;
    }

    void OnEnable() {
        // The first enable comes right after Awake and skips the reset, as the saved pose is still
        // in place.
        if (!firstStart) {
            firstStart = true;
            return;
        }
        animatoruomo.SetTrigger("triggerVittoria");
        uomo.transform.position = posP;
        uomo.transform.rotation = posR;
        zzz.SetActive(true);
        bam.SetActive(false);
        flagAlzauomo = flaguomoCammina = svegliaAvviata = trappolaScattata = false;
        // Runs Ride backwards at a very large speed before the looped Idle takes over; the trap
        // step sets the speed back to 1.
        animWacko["Ride"].speed = -10000.0f;
        animWacko.Play("Ride");
        animWacko.PlayQueued("Idle");
        sveglia.Stop();
        timer = 0.0f;
        audio.PlayOneShot(russare);
    }

    void Update() {
        timer += Time.deltaTime;
        // After 4 seconds the wake-up sequence starts, and svegliaAvviata keeps it to once per run.
        if (timer > 4 && !svegliaAvviata) {
            timer = 0.0f;
            svegliaAvviata = true;
            StartCoroutine(Win());
        }
        if (flagAlzauomo)
            uomo.transform.eulerAngles = new Vector3(uomo.transform.eulerAngles.x, Mathf.MoveTowards(uomo.transform.eulerAngles.y, 50, 35 * Time.deltaTime), uomo.transform.eulerAngles.z);
        if (flaguomoCammina) {
            // At 60 units per second the man covers up to 120 units in the two seconds before Win
            // finishes.
            uomo.transform.position = Vector3.MoveTowards(uomo.transform.position, posuomoTarget.position, 60.0f * Time.deltaTime);
            // The trap fires within about 22.4 units of posuomoCamminata, since 22.4 squared is
            // about 500. The walk itself heads for posuomoTarget, and trappolaScattata allows only one hit.
            if ((uomo.transform.position - posuomoCamminata.transform.position).sqrMagnitude <= 500.0f && !trappolaScattata) {
                trappolaScattata = true;
                bam.SetActive(true);
                animatoruomo.SetTrigger("triggerVittoria");
                animWacko["Ride"].speed = 1.0f;
                animWacko.Play("Ride");
                audio.PlayOneShot(trappola);
            }
        }
    }

    IEnumerator Win() {
        animatoruomo.SetTrigger("triggerSiAlza");
        sveglia.animation.Play();
        zzz.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        flagAlzauomo = true;
        yield return new WaitForSeconds(3.38f);
        flaguomoCammina = true;
        yield return new WaitForSeconds(1.0f);
        audio.PlayOneShot(risata);
        yield return new WaitForSeconds(1.0f);
        arGui.FinishedAnim();
    }
}
