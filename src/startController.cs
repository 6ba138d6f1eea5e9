/*
 * Enables the start button while scene holds a name, and when a mouse press or a new touch hits
 * it, shows the loading image and loads that scene; targetTaken sets and clears scene.
 */
using UnityEngine;

public class startController : MonoBehaviour {
	
	public string scene;
	
	private GUITexture gioca;  
	private GUITexture loading;
	
	private bool inputDown;
	private Vector3 inputPosition;
	
	void Start () {
		gioca = GameObject.Find("Gioca").guiTexture;
		loading = GameObject.Find("Loading").guiTexture;
		
		// The button's inset scales with screen width and the square loading image with screen
		// height, and negative offsets center both.
		gioca.pixelInset = new Rect(-Screen.width*0.2f,-Screen.width*0.1f,Screen.width*0.4f,Screen.width*0.2f);
		loading.pixelInset = new Rect(-Screen.height*0.5f,-Screen.height*0.5f,Screen.height,Screen.height);
		
		gioca.enabled = false;
		loading.enabled = false;
	}
	
	void Update () {
		if (scene != string.Empty) {
			
			gioca.enabled = true;
			
			// Input
			if(Input.GetMouseButtonDown(0)) {
				inputDown = true;
				inputPosition = Input.mousePosition;
			} else if(Input.touchCount > 0) {
				// Only a touch in its Began phase counts, so a held finger triggers just once.
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					inputDown = true;
					inputPosition = Input.GetTouch(0).position;
				} else {
					inputDown = false;
				}
			} else {
				inputDown = false;
			}
			if (inputDown) {
				if (gioca.HitTest (inputPosition)) {
					loading.enabled = true;
					Application.LoadLevel(scene);
				}
			}
		} else {
			gioca.enabled = false;
		}
	}
}
