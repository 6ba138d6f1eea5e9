/*
 * Handles a water balloon hitting the woman. A trigger contact with an object named gavettone
 * counts the hit, updates the GUI, plays splash effects and sounds, parks the balloon off screen
 * and adds extra time. RicaricaArmaRiprendiMovimentoRagazza then waits for her hit and angry
 * animations to end before re-arming the weapon and letting her walk again.
 */
using UnityEngine;
using System.Collections;

public class GestioneCollisione : MonoBehaviour {

    public GameObject zController;
    public GameObject effettoAcqua;
    public TextMesh splash;

    //Classe zController
    private ControllerInput m;
    private GameControllerGioco3 gm;

    //Particellare
    private ParticleSystem particleSplash;

    // Use this for initialization
    void Start () {
        m = zController.GetComponent<ControllerInput>();
        gm = zController.GetComponent<GameControllerGioco3>();
        
        particleSplash = splash.GetComponentInChildren<ParticleSystem>();

        //Stop particellare
        particleSplash.Stop();
        effettoAcqua.particleSystem.Stop();
	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.name == "gavettone")
        {

            if (gm.primoSparo)
            {
                gm.DisattivaTutorialLancio();
            }

            gm.SetFlagMovimento(false);
            gm.ragazza.transform.eulerAngles = new Vector3(0, 180, 0);

            gm.animatorCicciona.SetBool("boolColpita", true);
            gm.PlaySuoniZController(gm.gavettoneColpisce);
            gm.SuoniWackos(gm.wackosRisata);

            StartCoroutine(WaitColpito());
            // Counted before the GUI update, so the label includes this hit, e.g. "3/4".
            gm.IncrementaColpito();
            gm.GetGuiScript().SetGavettone(gm.colpito + "/" + gm.ColpiPerVincere());
            gm.SettaPunteggio();

            effettoAcqua.transform.position = new Vector3(hit.gameObject.transform.position.x, hit.gameObject.transform.position.y, hit.gameObject.transform.position.z);

            effettoAcqua.particleSystem.Play();
            particleSplash.Play();

            m.SetFlagSpara(false);
            // Parking the balloon at (-100, -100, -100) keeps it from triggering again.
            hit.gameObject.transform.position = -Vector3.one * 100; //Riposiziono il gavettone lontano dallo schermo

            gm.IncrementaTime();

            StartCoroutine(RicaricaArmaRiprendiMovimentoRagazza());
        }
    }

    IEnumerator WaitColpito()
    {
        // The scared cry comes halfway through the splash clip, and the angry one 0.5 s after the
        // cry ends.
        yield return new WaitForSeconds(gm.gavettoneColpisce.length / 2);
        gm.PlaySuoniZController(gm.ciccionaSpaventata);
        yield return new WaitForSeconds(gm.ciccionaSpaventata.length + 0.5f);
        gm.PlaySuoniZController(gm.ciccionaArrabiata);
    }

    IEnumerator RicaricaArmaRiprendiMovimentoRagazza()
    {
        m.meshMirino.renderer.enabled = false;
        yield return new WaitForSeconds(0.3f);

        // Polls each frame until her animator is neither in nor heading into Colpita or Arrabbiata
        // and not in a transition, so she does not walk mid-reaction.
        while (gm.animatorCicciona.GetNextAnimatorStateInfo(0).IsName("Colpita") ||
            gm.animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Colpita") ||
            gm.animatorCicciona.GetCurrentAnimatorStateInfo(0).IsName("Arrabbiata") ||
            gm.animatorCicciona.GetNextAnimatorStateInfo(0).IsName("Arrabbiata") ||
            gm.animatorCicciona.IsInTransition(0))
        {
            yield return new WaitForEndOfFrame();
        }
        
        gm.animatorCicciona.SetBool("boolColpita", false);
        m.RicaricaArma();
        gm.SetFlagMovimento(true);

        // Equality means the threshold sound plays only on the hit that reaches the goal, not on
        // extra hits.
        if (gm.colpito == gm.ColpiPerVincere())
        {
            print("suono soglia superata");
            gm.PlaySuoniZController(gm.sogliaSuperata);
        }
    }

    /// <summary>
    /// Called from SetParametriLivello after the counter is zeroed, so the GUI shows 0 of the new
    /// goal.
    /// </summary>
    public void Restart()
    {
        StopAllCoroutines();
        particleSplash.Stop();
        effettoAcqua.particleSystem.Stop();
        gm.GetGuiScript().SetGavettone(gm.colpito + "/" + gm.ColpiPerVincere());
    }
}
