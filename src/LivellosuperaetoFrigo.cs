/*
 * When a collider tagged "Sfera" enters this trigger, the object deactivates itself, which
 * prevents repeat triggers, and calls CambiaLivello on zController's GameControllerTromba.
 */
using UnityEngine;

public class LivellosuperaetoFrigo : MonoBehaviour {
	
	private GameControllerTromba gameControllerTromba;
	
	// Use this for initialization
	void Start () {
	
		gameControllerTromba=GameObject.Find("zController").GetComponent<GameControllerTromba>();
	}

	
	void OnTriggerEnter (Collider other) {
		
		if(other.tag=="Sfera"){
			Debug.Log("LIVELLO SUPERATO");
			
			gameObject.SetActive(false);
			gameControllerTromba.CambiaLivello();
		}

	}

}
