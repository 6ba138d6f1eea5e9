/*
 * Each frame copies the target's position and keeps its x tilt, fixes yaw at 180 and negates its z
 * roll.
 */
using UnityEngine;

public class TestaMolla : MonoBehaviour {
	public GameObject posizioneTestaMolla;
	
	// Update is called once per frame
	void Update () {
		transform.position = posizioneTestaMolla.transform.position;
		transform.rotation = Quaternion.Euler(posizioneTestaMolla.transform.rotation.eulerAngles.x,180, -posizioneTestaMolla.transform.rotation.eulerAngles.z );
	}
}
