/*
 * Mirrors the hit trigger: once gm.inizia is set, an entering "talco" collider is frozen, moved to
 * gm.pullTalco and reported through gm.Fuori.
 */
using UnityEngine;

public class BersaglioMancato : MonoBehaviour {

	public GameObject gameController;
	private GameControllerGioco2 gm;
	
	void Start()
	{
		gm = gameController.GetComponent<GameControllerGioco2>();
	}
	
	void OnTriggerEnter(Collider hit)
	{
		if(gm.inizia){
			
		
		
			if(hit.tag == "talco")
			{
				hit.rigidbody.isKinematic=true;
				hit.transform.position=gm.pullTalco;
				gm.Fuori();
			}
		}
	}
}
