/*
 * Restarts this object's particle system and its children every time the object is enabled.
 */
using UnityEngine;

public class PiumeOnEnable : MonoBehaviour {

	void OnEnable () {
		particleSystem.Play(true);
	}
}
