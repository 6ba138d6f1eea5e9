/*
 * When a glass tagged Bicchiere enters this trigger, shards, particles and a breaking sound
 * appear, then GameController8 on zController loses the round.
 */
using UnityEngine;

public class CollisioniStanza : MonoBehaviour 
{
    private GameObject gm;
    private GameController8 gm8; 

    private void Start()
    {
        gm = GameObject.Find("zController");
        gm8 = gm.GetComponent<GameController8>();
    }

    //COLLISIONE BICCHIERE CADUTO DA TAVOLO
    private void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.tag == "Bicchiere")
        {
            // Shards are positioned before being activated, so they first appear where the glass
            // landed.
            gm8.frammenti.transform.position = hit.transform.position;
            gm8.particellareBicchiereCaduto.Play();
            gm8.frammenti.SetActive(true);
            gm8.PlaySuoniZController(gm8.suonoBicchiereCaduto);
            gm8.YouLose();
            
        }


    }
}
