/*
 * Moves the object along the pointer ray and asks GameControllerPupazzo to deform the spring when
 * a vertical drag passes 40% of screen height. The mouse path runs when inputMouse is set and the
 * game is unpaused. The touch path runs in every other case, including whenever Time.timeScale is
 * 0.
 */
using UnityEngine;

public class MouseController : MonoBehaviour {
	public Camera CameraPrincipale;
	public GameControllerPupazzo gameControllerPupazzo;
	Ray ray;
	Vector3 tempPosizione, tempPosizioneNew;
	public bool inputMouse;
	float percentualeScreen;
	// Use this for initialization
	void Start () {
		gameControllerPupazzo = GameObject.Find("zController").GetComponent<GameControllerPupazzo>();
		// With integer division, a height of 1080 gives 10 * 40 = 400 pixels.
		percentualeScreen = (Screen.height / 100) * 40;
	}
	
	// Update is called once per frame
	void Update () {
		if(inputMouse && Time.timeScale != 0){
			if(Input.GetMouseButtonDown(0)){
				tempPosizione = Input.mousePosition;
			}
			if(Input.GetMouseButton(0)){
				ray = CameraPrincipale.ScreenPointToRay(Input.mousePosition);
				transform.position = ray.GetPoint(1);
				// The two branches together check the absolute vertical distance from the press
				// point.
				if(tempPosizione.y > Input.mousePosition.y){
					if((tempPosizione.y - Input.mousePosition.y) > percentualeScreen)
						AttivaDeformazioneMolla();
				}else if(Input.mousePosition.y - tempPosizione.y > percentualeScreen)
					AttivaDeformazioneMolla();
			}
		}else{
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					// Records only the first touch's start point, with z set to 0.
					tempPosizione = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0); 
				}
			}
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Moved){
					ray = CameraPrincipale.ScreenPointToRay(Input.GetTouch(0).position);
					transform.position = ray.GetPoint(1);
					tempPosizioneNew = Input.GetTouch(0).position;
					if(tempPosizione.y > tempPosizioneNew.y){
						if((tempPosizione.y - tempPosizioneNew.y) > percentualeScreen)
							AttivaDeformazioneMolla();
					}else if(tempPosizioneNew.y - tempPosizione.y > percentualeScreen)
						AttivaDeformazioneMolla();
					
				}
			}
		}
	}
	/// <summary>
	/// Acts only while nGameAttivo is 1. It moves the reference point to Input.mousePosition, so
	/// the next deformation needs another full threshold drag from there.
	/// </summary>
	public void AttivaDeformazioneMolla(){
		if(gameControllerPupazzo.nGameAttivo == 1){
			gameControllerPupazzo.ripristinaMolla = false;
			tempPosizione = Input.mousePosition;
			gameControllerPupazzo.DeformaMolla();
		}
	}
}
