/*
 * Acts as the target slot for a draggable element: when an object whose name plus "Sagoma" equals
 * this object's name touches it, by collision or trigger, it shows the partiElemento renderers,
 * turns on colliderAiuto, pulses its x scale and writes its own position and rotation into
 * ControllerMouseTronba, so a release snaps the element there. Leaving clears those values. While
 * attivaLuce is off, Update hides the renderers and clears colliderOK every frame, so the hint
 * only lasts during a hold.
 */
using UnityEngine;

public class SuggerimentoPosizione : MonoBehaviour {

    public MeshRenderer[] partiElemento;
    public GameObject colliderAiuto;

    private bool resize;
    private float timeRateEffect;
    private float timeEffect;
    private float senso;
    private float dimResize;


    int i;

    public ControllerMouseTronba controllerMouse;

    void Start () {
        controllerMouse = GameObject.Find("yMouseController").GetComponent<ControllerMouseTronba>();
        resize = false;
        timeRateEffect = 0.3f;
        senso = -1;
        dimResize = 0.01f;
    }

    void Update () {
        // Runs every frame without a hold, overriding any match the contact handlers set.
        if(!controllerMouse.attivaLuce){
            for(int a = 0; a < partiElemento.Length; a++){
                partiElemento[a].enabled = false;
            }
            controllerMouse.colliderOK = false;
            resize = false;
        }
        if(resize){
            // Starting from 0.9, x drops by 0.01 each frame until it is under 0.8, then climbs
            // until it is over 1.2 and turns back, while y and z stay put.
            transform.localScale = new Vector3(transform.localScale.x + (dimResize * senso),transform.localScale.y,transform.localScale.z);
            if(transform.localScale.x < 0.8f || transform.localScale.x > 1.2f){
               senso = senso * -1;
            }
        }else{
            // Without a match, all axes sit at 0.9, which is also where each pulse begins.
            transform.localScale = new Vector3(0.9f,0.9f,0.9f);
        }           
    
    }

    void OnCollisionEnter(Collision other) {
        // An object named X matches only a slot named XSagoma; other contacts are ignored.
        if(other.gameObject.name + "Sagoma" == gameObject.transform.name){
            for(int a = 0; a < partiElemento.Length; a++){
                partiElemento[a].enabled = true;
            }
            controllerMouse.posizioneCollider = transform.position;
            controllerMouse.rotazioneCollider = transform.rotation.eulerAngles;
            controllerMouse.colliderOK = true;
            resize = true;
            timeEffect = Time.time + timeRateEffect;
            colliderAiuto.SetActive(true);
        }
    }
    void OnCollisionExit(Collision other) {
        if(other.gameObject.name + "Sagoma" == gameObject.transform.name){
            for(int a = 0; a < partiElemento.Length; a++){
                partiElemento[a].enabled = false;
            }
            // Zero is what ControllerMouseTronba treats as no target, so a release after leaving
            // does not snap.
            controllerMouse.posizioneCollider = Vector3.zero;
            controllerMouse.rotazioneCollider = Vector3.zero;
            controllerMouse.colliderOK = false;
            resize = false;
            colliderAiuto.SetActive(false);
        }
    }

    /// <summary>
    /// The trigger handlers repeat the collision ones, so the slot reacts whether its collider is a
    /// trigger or solid.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if(other.gameObject.name + "Sagoma" == gameObject.transform.name){
            for(int a = 0; a < partiElemento.Length; a++){
                partiElemento[a].enabled = true;
            }
            controllerMouse.posizioneCollider = transform.position;
            controllerMouse.rotazioneCollider = transform.rotation.eulerAngles;
            controllerMouse.colliderOK = true;
            resize = true;
            timeEffect = Time.time + timeRateEffect;
            colliderAiuto.SetActive(true);
        }
    }
    void OnTriggerExit(Collider other) {
        if(other.gameObject.name + "Sagoma" == gameObject.transform.name){
            for(int a = 0; a < partiElemento.Length; a++){
                partiElemento[a].enabled = false;
            }
            controllerMouse.posizioneCollider = Vector3.zero;
            controllerMouse.rotazioneCollider = Vector3.zero;
            controllerMouse.colliderOK = false;
            resize = false;
            colliderAiuto.SetActive(false);
        }
    }
}
