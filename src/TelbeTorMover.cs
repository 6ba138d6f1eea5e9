/*
 * Moves the SecondCamera into the Camerapos pose once StartGame is called. StartGame also hands
 * the scene object to this object's parent, moves it to the "mortale" layer and starts the
 * seCondShooter on zController. Update then eases the camera toward Camerapos while it looks at
 * targeting.
 */
using UnityEngine;

public class TelbeTorMover : MonoBehaviour {

	GameObject campos;
	GameObject cam;
	GameObject scene;
	GameObject scam;
	GameObject itar;
	Transform target;
	
	seCondShooter seco;
	
	private bool cameraMoving;
	private bool reson;
	private bool ok;

	void Awake () {
		
		scam = GameObject.Find("SecondCamera");
		campos = GameObject.Find("Camerapos");
		scene = GameObject.Find("scene");
		itar = GameObject.Find("ImageTargetReal");
		target = GameObject.Find("targeting").transform;
		seco = GameObject.Find("zController").GetComponent<seCondShooter>();
		
	}
	
	// Update is called once per frame
	void Update () {
		if(cameraMoving){
			// This lerp closes a fraction 10*deltaTime of the gap each frame, so the camera slows
			// as it nears the target. Within 0.01 units it snaps to the exact position and
			// rotation and stops.
			scam.transform.position = Vector3.Lerp(scam.transform.position, campos.transform.position, 10*Time.deltaTime);
			scam.transform.LookAt(target.position);
			if(Vector3.Distance(scam.transform.position, campos.transform.position)<=.01f){
				cameraMoving = false;
				scam.transform.position = campos.transform.position;
				scam.transform.rotation = campos.transform.rotation;
			}
		}
	}
	
	public void ResponseTaker(bool reso){
		if(reso)
			reson = true;
	}
	
	public void StartGame(){
		
		scene.transform.parent = transform.parent;
		// Objects already on layer 9 keep their layer.
		scene.transform.ChangeLayersRecursively("mortale" , 9);
		cameraMoving = true;
		seco.start = true;
		ok=true;
		seco.cam.camera.enabled = true;
		
	}
}
