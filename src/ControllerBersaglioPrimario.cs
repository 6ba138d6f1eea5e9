/*
 * Watches the package's z position and yaw each frame and sets the semaphore state on
 * GameControllerPacco. Once the package is within z 3, a 10-second timer forces a new arrival.
 * Trigger contacts with targets or the exclamation collider fire further controller calls.
 */
using UnityEngine;

public class ControllerBersaglioPrimario : MonoBehaviour {
	GameControllerPacco controllerPacco;
	float zParcoController, timeForzaPacco, timeRatePacco;
	bool wackoInquadrato, inAreaWacko;
	public ControlelrMousePacco mouseController;
	// Use this for initialization
	void Start () {
		mouseController = GameObject.Find("yMouseController").GetComponent<ControlelrMousePacco>();
		controllerPacco = GameObject.Find("zController").GetComponent<GameControllerPacco>();
		// The halfway depth of the park, below which a package facing the camera counts as framed.
		zParcoController = controllerPacco.zParco / 2;
		wackoInquadrato = false;
		inAreaWacko = false;
		timeForzaPacco = 10000;
		timeRatePacco = 10;
	}
	// Update is called once per frame
	void Update () {
		
		if(transform.position.z <= 3){
			controllerPacco.GestioneSemaforo(1);
			// The timer starts only on entry. Because inAreaWacko is cleared after forcing, a
			// package still at z 3 or less restarts it, so an entry at 20 s forces at 30 s and
			// again at 40 s.
			if(!inAreaWacko){
				inAreaWacko = true;
				timeForzaPacco = Time.time + timeRatePacco;
			}
		}else{
			inAreaWacko = false;
			// A yaw strictly between 135 and 225 degrees means roughly turned by 180.
			if(transform.rotation.eulerAngles.y > 135 && transform.rotation.eulerAngles.y < 225){
				if(transform.position.z < zParcoController){
					controllerPacco.GestioneSemaforo(2);
					wackoInquadrato = true;
				}else{
					controllerPacco.GestioneSemaforo(3);
					wackoInquadrato = false;
				}
			}else{
				controllerPacco.GestioneSemaforo(3);
				wackoInquadrato = false;
			}
		}
		
		if(inAreaWacko && Time.time > timeForzaPacco){
			controllerPacco.forzaArrivoPacco = true;
			controllerPacco.NuovoArrivoPrimario();
			inAreaWacko = false;
		}
	}
	void OnTriggerEnter(Collider other){
		if(other.tag == "Bersaglio" || other.tag == "BersaglioErrato"){
			controllerPacco.NuovoArrivoPrimario();
		}
		// The exclamation fires only for a framed package and only while the mouse light is off.
		if(other.tag == "ColliderEsclamativo" && wackoInquadrato && !mouseController.attivaLuce){
			controllerPacco.AttivaEsclamativo();                
		}
	}
}
