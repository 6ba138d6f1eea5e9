/*
 * When a Ghianda-tagged object enters while the wacko is not hidden, this plays the hit particles,
 * triggers the punch and resets the acorn through the game controller. Mouse control stays frozen
 * until a 1.65-second coroutine frees it and calls SporgiWacko.
 */
using UnityEngine;
using System.Collections;

public class GestWackoParco : MonoBehaviour {

	private GameControllerPacco gameControllerPacco;
	private ControlelrMousePacco mouseController;

	public GameObject particleColpito;

	private Animator wackoAnimator;

	void Start () {
		particleColpito.particleSystem.Stop();
		// Both controllers are found by scene object name, so those objects must exist when Start
		// runs.
		gameControllerPacco=GameObject.Find("zController").GetComponent<GameControllerPacco>();
		mouseController=GameObject.Find("yMouseController").GetComponent<ControlelrMousePacco>();
		wackoAnimator=transform.GetComponent<Animator>();
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag=="Ghianda" && !gameControllerPacco.wackoAnimNascosto){
			particleColpito.particleSystem.Play();
			mouseController.wackoFermo=true;
			StartCoroutine("MuoviWacko");
			wackoAnimator.SetTrigger("Pugno");
			gameControllerPacco.ResetGhianda();
			gameControllerPacco.AudioGhianda();
		}
	}

	IEnumerator MuoviWacko(){
		yield return new WaitForSeconds(1.65f);
		mouseController.wackoFermo=false;
		gameControllerPacco.SporgiWacko();
	}
}
