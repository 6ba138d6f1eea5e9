/*
 * Gathers the children of two position parents into one array, eases the main camera toward the
 * active one each frame, and moves to the next one on mouse release, wrapping back to the first.
 */
using UnityEngine;

public class zGameControllerTestDevice : MonoBehaviour {
	
	public GameObject cameraPrincipale;
	public GameObject gameObjectPosizioni;
	public GameObject gameObjectPosizioni2;
	
	private Transform[] posizioniCamera;
	private int posizioneAttiva;
	private int totPosizioni;
	private int k,h;
	
	void Start () {
		posizioneAttiva = 0;
		posizioniCamera = new Transform[gameObjectPosizioni.transform.childCount + gameObjectPosizioni2.transform.childCount];
		totPosizioni = gameObjectPosizioni.transform.childCount + gameObjectPosizioni2.transform.childCount;
		// The first parent's children fill the front of the array and the second's follow from
		// offset k; for example, 3 and 2 children fill indices 0 to 2, then 3 to 4.
		k = 0;
		for (int i = 0; i < gameObjectPosizioni.transform.childCount; i++) {
			posizioniCamera[i] = gameObjectPosizioni.transform.GetChild(i);
			k++;
		}
		
		for (int j = 0; j < gameObjectPosizioni2.transform.childCount; j++) {
			Debug.Log (gameObjectPosizioni2.transform.GetChild(j));
			posizioniCamera[j+k] = gameObjectPosizioni2.transform.GetChild(j);
		}
	}
	
	void Update () {
		// The camera does not move on the release frame itself; easing toward the new target
		// starts on the next frame.
		if (Input.GetMouseButtonUp(0)) {
			posizioneAttiva++;
			if (posizioneAttiva >= totPosizioni) {
				posizioneAttiva = 0;
			}
		} else {	
			// Movimento Camera Intelligente da Posizione Attiva a Successiva
			cameraPrincipale.transform.position = Vector3.Lerp(cameraPrincipale.transform.position, posizioniCamera[posizioneAttiva].position, Time.deltaTime);
			cameraPrincipale.transform.rotation = Quaternion.Lerp(cameraPrincipale.transform.rotation, posizioniCamera[posizioneAttiva].rotation, Time.deltaTime);			
		}
	}
}
