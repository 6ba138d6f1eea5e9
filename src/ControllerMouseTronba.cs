/*
 * Drags objects tagged "Elemento" with the mouse or a touch. A press starts a hold timer; once
 * timeRateHold seconds pass, attivaLuce turns on, the light is enabled and the element under the
 * pointer is picked, made kinematic and moved each frame to the point 13 units along the pointer
 * ray, keeping its original z. Horizontal and Vertical input snaps the selected element's z
 * rotation to a right angle. On release, if SuggerimentoPosizione has set colliderOK and
 * posizioneCollider, the element takes rotazioneCollider and eases to that position; otherwise it
 * gets back the rotation it had when picked.
 */
using UnityEngine;

public class ControllerMouseTronba : MonoBehaviour {

    public Transform tranformVuota;

    public Camera CameraPrincipale;
    private float percentualeScreenW;
    private float percentualeScreenH;

    private Ray ray;
    private RaycastHit hit;

    private Light luceMouse;

    public float timeRateHold;
    /// <summary>
    /// Time after which the current press counts as a hold; 10000 serves as a far-off time, so the
    /// hold check stays false until the next press.
    /// </summary>
    private float timeHold;

    public bool attivaLuce;

    private Vector3 tempPosizone;
    private Vector3 tempPosizone2;

    public bool usaMouse;

    void Start () {
        rotazioneCollider = new Vector3(0,0,0);
        lerpaElemento = false;
        timeLerp = 10000;
        attivaLuce = false;
        percentualeScreenW = Screen.width / 100 * 30;
        percentualeScreenH = Screen.height / 100 * 30;
        luceMouse = GetComponent<Light>();
        spostaElemento = false;
        colliderOK = false;
        timeHold = 10000;
        // Update reads elementoSelezionato's rigidbody every frame, so tranformVuota fills the
        // slot before any element is picked.
        elementoSelezionato = tranformVuota;

    }

    private Vector3 posizioneRay;
    public Transform elementoSelezionato;

    private bool spostaElemento;

    private float zTemp;

    public bool colliderOK;
    public Vector3 posizioneCollider;
    public Vector3 rotazioneCollider;
    private Vector3 rotazioneTemp;

    public bool lerpaElemento;
    private float timeLerp;

    void Update () {
        ray = CameraPrincipale.ScreenPointToRay(Input.mousePosition);

        // Vector3.zero in posizioneCollider means no target. Each frame covers 70% of the
        // remaining gap, so 10 units becomes 3, then 0.9; the ease ends when the normalized
        // directions match or one second after release, then it snaps and clears the target so
        // this block stops running.
        if(lerpaElemento && posizioneCollider != Vector3.zero){
            elementoSelezionato.transform.position = Vector3.Lerp(elementoSelezionato.transform.position,posizioneCollider,0.7f);
            if(elementoSelezionato.transform.position.normalized == posizioneCollider.normalized || Time.time > timeLerp){
                lerpaElemento = false;
                elementoSelezionato.transform.position = posizioneCollider;
                posizioneCollider = Vector3.zero;
            }
        }
        if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0){
            if(elementoSelezionato){
                // Right sets z to 270, left 90, up 0, down 180, keeping x and y; with both axes
                // past 0.7, the vertical one wins because it is applied last.
                if(Input.GetAxis("Horizontal") >= 0.7f ){
                    elementoSelezionato.transform.rotation = Quaternion.Euler(elementoSelezionato.transform.rotation.eulerAngles.x,elementoSelezionato.transform.rotation.eulerAngles.y,270);
                }
                if(Input.GetAxis("Horizontal") <= -0.7f ){
                    elementoSelezionato.transform.rotation = Quaternion.Euler(elementoSelezionato.transform.rotation.eulerAngles.x,elementoSelezionato.transform.rotation.eulerAngles.y,90);
                }
                if(Input.GetAxis("Vertical") >= 0.7f ){
                    elementoSelezionato.transform.rotation = Quaternion.Euler(elementoSelezionato.transform.rotation.eulerAngles.x,elementoSelezionato.transform.rotation.eulerAngles.y,0);
                }
                if(Input.GetAxis("Vertical") <= -0.7f ){
                    elementoSelezionato.transform.rotation = Quaternion.Euler(elementoSelezionato.transform.rotation.eulerAngles.x,elementoSelezionato.transform.rotation.eulerAngles.y,180);
                }
            }

        }

        if(Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
            // A press at 5.0 s with timeRateHold 0.5 turns the light on at the first frame after
            // 5.5 s.
            timeHold = Time.time + timeRateHold;
            if(!usaMouse){
                if ( Input.touchCount > 0) {  
                    if(Input.GetTouch(0).phase == TouchPhase.Ended){
                        tempPosizone = Input.GetTouch (0).position;
                    }
                }
                    
            }else{
                tempPosizone = Input.mousePosition;
            }
        }
        if(Time.time > timeHold){
            attivaLuce = true;
        }
        
        if(Input.GetMouseButtonUp(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) {
            attivaLuce = false;
            timeHold = 10000;
            // colliderOK and posizioneCollider are written by SuggerimentoPosizione while the
            // element overlaps its matching slot.
            if(colliderOK){
                if(posizioneCollider != Vector3.zero){
                    lerpaElemento = true;
                    timeLerp = Time.time + 1f;
                    elementoSelezionato.transform.rotation = Quaternion.Euler(rotazioneCollider);
                }
                    
            }else{
                elementoSelezionato.transform.rotation = Quaternion.Euler(rotazioneTemp);
                lerpaElemento = false;
            }
        }

        // Picking is skipped while spostaElemento is set, so one element stays selected for the
        // whole hold.
        if(attivaLuce  && Physics.Raycast(ray,out hit) && hit.transform.tag == "Elemento" && !spostaElemento){
            elementoSelezionato = hit.transform;
        }

        if(attivaLuce ){
            luceMouse.enabled = true;
            if(Physics.Raycast(ray,out hit) && hit.transform.tag == "Elemento" && !spostaElemento){
                spostaElemento = true;
                elementoSelezionato = hit.transform;
                // Saved so a drop outside any slot can restore this rotation on release.
                rotazioneTemp = elementoSelezionato.transform.rotation.eulerAngles;
                elementoSelezionato.rigidbody.isKinematic = true;
                zTemp = elementoSelezionato.position.z;
            }
        }else{
            luceMouse.enabled = false;
            spostaElemento = false;
        }
        // Kinematic while dragged so physics does not fight the position set here; once not
        // dragging, the selected element gets physics back every frame.
        if(spostaElemento){
            elementoSelezionato.transform.position = new Vector3(posizioneRay.x,posizioneRay.y,zTemp);
            elementoSelezionato.rigidbody.isKinematic = true;
            
        }else{
            elementoSelezionato.rigidbody.isKinematic = false;
        }

        // Computed after the move above, so the dragged element follows the previous frame's ray
        // point.
        posizioneRay = ray.GetPoint(13);

       
        if(Input.GetMouseButton(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) {
            transform.position = posizioneRay;

        }
    }
}
