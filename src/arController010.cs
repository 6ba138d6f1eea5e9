/*
 * Plays a fridge gag: a man walks to a target, the doors open and an orange drops under physics.
 * Awake saves the man's local pose and the orange's position. Each later OnEnable restores them,
 * clears the animator bools, freezes the orange, rewinds the Wacko animation and starts Rock.
 * FixedUpdate counts time, starts the walk and moves the man. On arrival it opens the doors,
 * releases the orange and starts Win, whose timed steps end with arGUI.FinishedAnim.
 */
using UnityEngine;
using System.Collections;

public class arController010 : MonoBehaviour {
    public GameObject arancia;
    public AudioClip risata;
    public AudioClip apreFrigo;
    public AudioClip rilascioOgg;
    public AudioClip oooh;
    public AudioClip audioTromba;
    public Transform uomo;
    public Transform target;
    public Animator animUomo;
    public Animation animWacko;
    public Animation antaDx;
    public Animation antaSx;
    arGUI arGui;
    [HideInInspector]
    public bool spaventati;
    bool cammina;
    bool arrivato;
    Vector3 posIniz = Vector3.zero;
    Quaternion posRot = Quaternion.identity;
    Vector3 sferaPosStart;
    float timer;
    bool firstStart;

    void Awake() {
        arGui = GameObject.Find("GUI").GetComponent<arGUI>();
        posIniz = uomo.localPosition;
        posRot = uomo.localRotation;
        animWacko["Idle"].wrapMode = WrapMode.Loop;
        animWacko["Ride"].wrapMode = WrapMode.Once;
        sferaPosStart = arancia.transform.position;
    }

    void OnEnable() {
        if (!firstStart) {
            firstStart = true;
            return;
        }
        // The reset uses local coordinates while the walk moves the world position, so it restores
        // the pose Awake saved relative to the parent.
        uomo.localPosition = posIniz;
        uomo.localRotation = posRot;
        arancia.transform.position = sferaPosStart;
        cammina = arrivato = false;
        animUomo.SetBool("FineGuarda", false);
        animUomo.SetBool("Spaventato", false);
        animUomo.SetBool("ApriPorta", false);
        animUomo.SetBool("Cammina", false);
        // While kinematic and with its constant force off, the orange stays at its start until the
        // arrival step releases it.
        arancia.rigidbody.isKinematic = true;
        arancia.constantForce.enabled = false;
        animWacko["Ride"].speed = -10000.0f;
        animWacko.Play("Ride");
        animWacko.PlayQueued("Idle");
        StartCoroutine(Rock());
    }

    IEnumerator Rock() {
        antaDx.Play("AntaDx");
        antaSx.Play("AntaSx");
        yield return new WaitForSeconds(1.0f);
        antaDx.Stop();
        antaSx.Stop();
        // Rock swings the doors for one second and then stops them; setting Ride back to normal
        // speed here makes the later Play in Win run forward.
        animWacko["Ride"].speed = 1.0f;
    }

    void FixedUpdate() {
        timer += Time.fixedDeltaTime;
        // The timer resets when walking starts, and cammina turns true after 0.45 s, before the timer
        // can pass 1 again, so the walk starts once. Inside FixedUpdate, Time.deltaTime equals the
        // fixed step, so the walk runs at 26 units per second.
        if (timer > 1.0f && !cammina) {
            timer = 0.0f;
            animUomo.SetBool("Cammina", true);
            StartCoroutine(SoloPerSincronizzareLaCamminata());
        }
        else if (cammina)
            uomo.position = Vector3.MoveTowards(uomo.position, target.position, 26.0f * Time.deltaTime);
        // A squared distance under 0.5 means within about 0.71 units. arrivato makes the door and the
        // release happen once per run.
        if ((uomo.position - target.position).sqrMagnitude < 0.5f && !arrivato) {
            arrivato = true;
            animUomo.SetTrigger("ApriPorta");
            audio.PlayOneShot(apreFrigo);
            StartCoroutine(ApriAnte());
            // Clearing the drag, making the collider solid and handing the orange to gravity and
            // its constant force lets it fall freely from this point.
            arancia.rigidbody.drag = 0.0f;
            arancia.rigidbody.angularDrag = 0.0f;
            arancia.collider.isTrigger = false;
            arancia.collider.enabled = true;
            arancia.rigidbody.isKinematic = false;
            arancia.rigidbody.useGravity = true;
            arancia.constantForce.enabled = true;
            animUomo.SetBool("Cammina", false);
            StartCoroutine(Win());
        }
    }

    IEnumerator ApriAnte() {
        yield return new WaitForSeconds(0.8f);
        // Starts each door clip halfway through, so a 2 second clip picks up at 1 second.
        antaDx["AntaDx"].time = antaDx["AntaDx"].length * 0.5f;
        antaDx.Play("AntaDx");
        antaSx["AntaSx"].time = antaSx["AntaSx"].length * 0.5f;
        antaSx.Play("AntaSx");
    }

    IEnumerator SoloPerSincronizzareLaCamminata() {
        yield return new WaitForSeconds(0.45f);
        cammina = true;
    }

    IEnumerator Win() {
        audio.PlayOneShot(rilascioOgg);
        // From arrival the steps add up to 1 + 2.5 + 1.2 + 0.5 = 5.2 seconds before arGUI is told
        // the animation is finished.
        yield return new WaitForSeconds(1.0f);
        animUomo.SetTrigger("FineGuarda");
        animUomo.SetTrigger("Spaventato");
        yield return new WaitForSeconds(2.5f);
        audio.PlayOneShot(oooh);
        yield return new WaitForSeconds(1.2f);
        animWacko.Play("Ride");
        audio.PlayOneShot(risata);
        yield return new WaitForSeconds(0.5f);
        arGui.FinishedAnim();
    }
}
