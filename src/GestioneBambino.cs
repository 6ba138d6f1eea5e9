/*
 * Ends the round when the child's trigger touches the object named ROOT_WACKOS during play. It
 * sets the loss poses, stops play and sets level 1, then WaitGameOver plays timed sounds and
 * animations before calling YouLose.
 */
using UnityEngine;
using System.Collections;

public class GestioneBambino : MonoBehaviour {
    
    public GameObject gameController;
    private GameControllerGioco3 m;

	// Use this for initialization
	void Start () {
        m = gameController.GetComponent<GameControllerGioco3>();
	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.name == "ROOT_WACKOS" && m.GetInizia())
        {
            m.animatorBimbo.SetTrigger("triggerColpisce");
            m.ragazza.transform.eulerAngles = new Vector3(0, 180, 0);
            m.animatorCicciona.SetTrigger("triggerVittoria");
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, -90, transform.eulerAngles.z);            
            m.SetInizia(false);
            // StartCoroutine runs WaitGameOver up to its first yield at once, so its level check
            // still sees the level being played; livello becomes 1 only on the next line.
            StartCoroutine(WaitGameOver());
            m.livello = 1;
        }
    }
    IEnumerator WaitGameOver()
    {
        m.m.gavettone.transform.position = Vector3.one * 2000; // Annullo gavettone che è rimasto in giro
        if (m.livello == 1)
        {
            m.DisattivaTutorial();
        }

        // Contact to YouLose takes 2.7 s in all (0.5 + 0.8 + 1.4).
        yield return new WaitForSeconds(0.5f);
        m.PlaySuoniZController(m.ciccionaRide);
        m.animatorWackos.SetTrigger("Pugno2");
        m.PlaySuoniZController(m.suonoPugno);
        m.SuoniWackos(m.wackosPernacchia);
        yield return new WaitForSeconds(0.8f);
        m.ruotaWackos = true;
        m.animatorWackos.SetTrigger("Arrabiato");
        m.PlaySuoniZController(m.bambinoRide);
        yield return new WaitForSeconds(1.4f);
        m.YouLose();
    }

    /// <summary>
    /// Called from ResetLevel, so a new round cancels a pending loss sequence.
    /// </summary>
    public void Restart()
    {
        StopAllCoroutines();
    }
}
