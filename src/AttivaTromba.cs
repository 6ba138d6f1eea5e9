/*
 * Plays a trumpet blast when an object tagged "Sfera" hits this collider: the trombetta animation
 * and effettoAria particles start, the controller for the current level plays its audioTromba
 * clip, and a coroutine turns everything off two seconds later. Start finds GameControllerTromba
 * when level "010" is loaded and arController010 otherwise; in level "010" a hit also sets
 * spaventati on that controller.
 */
using UnityEngine;
using System.Collections;

public class AttivaTromba : MonoBehaviour {

    public GameObject trombetta;
    public GameObject effettoAria;
    private GameControllerTromba gameControllerTromba;
    private arController010 arControllerTromba;

    /// <summary>
    /// Runs before Start and any collision, so the trumpet begins still and the air effect hidden.
    /// </summary>
    void Awake(){
        ResetTromba();
    }

    void Start () {
        if(Application.loadedLevelName == "010")
            gameControllerTromba = GameObject.Find("zController").GetComponent<GameControllerTromba>();
        else
            arControllerTromba = GameObject.Find("RootScene/10/zController").GetComponent<arController010>();
    }
    
    void OnCollisionEnter(Collision collision) {        
        if(collision.gameObject.tag == "Sfera")
        {
            trombetta.animation.Play();
            effettoAria.particleSystem.Play();
            // Restarts the effect with its child systems and advances it one second, so the puff
            // appears already formed.
            effettoAria.particleSystem.Simulate(1,true,true);
            effettoAria.SetActive(true);
            if(Application.loadedLevelName == "010"){
                gameControllerTromba.spaventati = true;
                gameControllerTromba.audio.PlayOneShot(gameControllerTromba.audioTromba);
            }
            else
            {
                arControllerTromba = GameObject.Find("zController").GetComponent<arController010>();
                arControllerTromba.audio.PlayOneShot(arControllerTromba.audioTromba);
            }
            // Each hit restarts the two-second shutoff, so an earlier timer cannot cut a later puff
            // short.
            StopCoroutine("SpegniTromba");
            StartCoroutine("SpegniTromba");
        }
    }

    IEnumerator SpegniTromba(){
        yield return new WaitForSeconds(2);
        trombetta.animation.Stop();
        effettoAria.particleSystem.Stop();
        effettoAria.SetActive(false);
    }

    public void ResetTromba(){
        trombetta.animation.Stop();
        effettoAria.particleSystem.Stop();
        effettoAria.SetActive(false);
    }   
}
