/*
 * Shows effettoCollisione once the sfera object enters this trigger; nothing here hides it.
 */
using UnityEngine;

public class ElementoStop : MonoBehaviour {

    public GameObject sfera;
    public GameObject effettoCollisione;

    void OnTriggerEnter (Collider other) {
        if(other.gameObject == sfera.gameObject){
            effettoCollisione.SetActive(true);
        }
    }
}
