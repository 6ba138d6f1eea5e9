/*
 * Removes Bullet or Topo colliders entering this trigger: it halts their motion, moves them to a
 * fixed far point and disables their collider.
 */
using UnityEngine;

public class Collisioni : MonoBehaviour {

	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Bullet") {
			hit.gameObject.transform.position = new Vector3 (100, 0, 100);
			hit.animation.Stop();
			hit.rigidbody.velocity = Vector3.zero;
			// A disabled collider raises no further trigger events.
			hit.collider.enabled = false;
		}
		else if(hit.tag == "Topo" ) {
			hit.rigidbody.velocity = Vector3.zero;
			hit.rigidbody.angularVelocity = Vector3.zero;
			hit.gameObject.transform.position = new Vector3 (200, 0, 200);
			hit.collider.enabled = false;
	
		}
	}
}
