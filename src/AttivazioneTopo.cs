/*
 * Enables the ControllerTopo script on any Topo-tagged collider entering this trigger.
 */
using UnityEngine;

public class AttivazioneTopo : MonoBehaviour {
	
	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Topo" ) {
				hit.GetComponent<ControllerTopo>().enabled = true;

		}
	}
}
