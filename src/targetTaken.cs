/*
 * Passes sceneToLoad to the startController on zController while this renderer is enabled, and
 * once it is disabled, clears the scene only if it still holds this object's name.
 */
using UnityEngine;

public class targetTaken : MonoBehaviour {
	
	public string sceneToLoad;
	
	private startController startScript;
	
	void Start () {
		startScript = GameObject.Find("zController").GetComponent<startController>();	
	}
	
	void Update () {
		if (renderer.enabled) {
			startScript.scene = sceneToLoad;
		} else if (startScript.scene == sceneToLoad) {
			startScript.scene = string.Empty;
		}
	}
}
