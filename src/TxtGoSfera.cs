/*
 * Clicking this object's collider calls AttivaSfera on the GameControllerTromba found on
 * zController at Start.
 */
using UnityEngine;

public class TxtGoSfera : MonoBehaviour {
	
	public GameControllerTromba gameController;

	// Use this for initialization
	void Start () {
		
		
		gameController=GameObject.Find("zController").GetComponent<GameControllerTromba>();
		
	}
	
	void OnMouseDown(){
		
		gameController.AttivaSfera();
		
		
		
	}

}
