/*
 * Ends the round when an object tagged Goccia enters this trigger, showing a splash and calling
 * YouLose on the GameController8 of the object named zController.
 */
using UnityEngine;

public class CollisioneBersaglio : MonoBehaviour
{
    private GameObject gm;
    private GameController8 gm8; 

    private void Start()
    {
        gm = GameObject.Find("zController");
        gm8 = gm.GetComponent<GameController8>();
    }

    //COLLISIONE GOCCIA CON QUESTO OGGETTO
    private void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Goccia")
        {
            // The effect is moved before Play, so the burst appears where the drop hit.
            gm8.particellareGoccia.transform.position = hit.transform.position;
            gm8.particellareGoccia.Play();
            gm8.PlaySuoniZController(gm8.suonoSplash);
            gm8.YouLose();
        }
    }
}
