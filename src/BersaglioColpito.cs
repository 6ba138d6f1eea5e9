/*
 * Once gm.inizia is set, any "talco"-tagged collider entering this trigger is made kinematic,
 * moved to gm.pullTalco and reported through gm.Riempi.
 */
using UnityEngine;

public class BersaglioColpito : MonoBehaviour{
	
	public GameObject gameController;
	private GameControllerGioco2 gm;
	
	private int scorePos;
	
	private float rapportoBarra;
	
	void Start()
	{
		gm = gameController.GetComponent<GameControllerGioco2>();
	}
	
	void OnTriggerEnter(Collider hit)
	{

		if(gm.inizia){
		
			if (hit.tag == "talco")
			{
				hit.rigidbody.isKinematic=true;
				hit.transform.position=gm.pullTalco;
				gm.Riempi();
			}
		}

	}
	
	
	
	
}
