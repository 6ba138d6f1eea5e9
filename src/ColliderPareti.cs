/*
 * Acts as a wall: a Laser-tagged trigger is stopped, pushed downward, then after two seconds
 * stopped again and parked at (300,0,300); a colliding Igienica object is frozen as kinematic and
 * moved to (500,0,500).
 */
using UnityEngine;
using System.Collections;

public class ColliderPareti : MonoBehaviour {

	public GameObject gameController;
	private ControllerGioco7 gm;
	void Start () {
		gm=gameController.GetComponent<ControllerGioco7>();
	}
	
	void OnTriggerEnter (Collider hit) {
		if (hit.tag=="Laser") {
				//colpita la parete dietro,la corsa si ferma e si reimposta la position
				hit.rigidbody.velocity=Vector3.zero;
				//laser pullato indietro
				hit.rigidbody.AddForce(Vector3.down*(gm.velLaser-2.5f),ForceMode.Impulse);
				StartCoroutine("Pulla",hit);
		}
	}
	
	IEnumerator Pulla(Collider hit){
		yield return new WaitForSeconds(2f);
		hit.rigidbody.velocity=Vector3.zero;
		hit.transform.position=new Vector3(300f,0f,300f);
	}
	void OnCollisionEnter(Collision hit){
		if (hit.gameObject.tag=="Igienica") {
			if(!hit.gameObject.rigidbody.isKinematic){
				hit.gameObject.rigidbody.velocity=Vector3.zero;
				
			}
			hit.gameObject.rigidbody.isKinematic=true;
			hit.gameObject.transform.position=new Vector3(500f,0f,500f);
		}
		
	}	
}
