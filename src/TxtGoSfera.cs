using UnityEngine;

public class TxtGoSfera : MonoBehaviour {
	
	public GameControllerTromba gameController;

	// Use this for initialization
	void Start () {
		
		
		// Looks up "zGameController", not "zController" as the other scripts do.
		gameController=GameObject.Find("zGameController").GetComponent<GameControllerTromba>();
		
	}
	
	void OnMouseDown(){
		
		gameController.AttivaSfera();
		
		
		
	}

}
