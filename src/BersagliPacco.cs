/*
 * Component with an empty trigger-enter handler, so entering colliders cause no reaction.
 */
using UnityEngine;

public class BersagliPacco : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
	}
}
