/*
 * Plays the attached AudioSource each time shootSound is called.
 */
using UnityEngine;

public class PlayRisata : MonoBehaviour {

	 public void shootSound(){
		audio.Play();
	}
}
