/*
 * Drives one enemy tagged Topo in a Unity scene, working with the ControllerGame9 found on the
 * object named zController. While that controller reports the match as started, Update casts a ray
 * forward each frame and stops the rigidbody when another Topo is close ahead. OnTriggerEnter
 * handles a Bullet hit or a Trappola catch: it sets the colpito flag, notifies the controller and
 * starts the MorteTopo coroutine. After a delay, MorteTopo calls Restart, which parks the object
 * and clears the flags so it can be hit again.
 */
using UnityEngine;
using System.Collections;

public class ControllerTopo : MonoBehaviour {
	
	Animator animatorRatto;
	GameObject controller;
	ParticleSystem effettoColpito;
	ControllerGame9 cg;
	RaycastHit hit;
	Ray ray;
	Vector3 oldVelocity;
	
	Transform posTrappola;
	
	float forzaTopo;
	
	bool colpito;
	bool inTrappola;
	
	// Use this for initialization
	void Start () {
		posTrappola = transform.FindChild("posTrappola");
		controller = GameObject.Find("zController");
		cg = controller.GetComponent<ControllerGame9>();
		colpito = false;
		inTrappola  = false;
		animatorRatto = GetComponent<Animator>();
		effettoColpito = transform.FindChild("Colpito").gameObject.GetComponent<ParticleSystem>();
		// Keeps the hit effect from playing until OnTriggerEnter calls Play.
		effettoColpito.Stop();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Once the match is not started, the component disables itself, so Update stops running
		// until something re-enables it.
		if(cg.GetInziaPartita()){
					ray = new Ray(transform.position , transform.forward);
			
					if (Physics.Raycast(ray , out hit))
					{
						if(!colpito){
							// Only a nonzero velocity is stored, so oldVelocity keeps the last
							// real motion while stopped: moving at (0,0,2) with a Topo 2 units
							// ahead sets velocity to zero but keeps (0,0,2), which is restored
							// once the ray meets something else.
							if(rigidbody.velocity != Vector3.zero){
								oldVelocity = rigidbody.velocity;
							}
							
							if(hit.collider.gameObject.tag == "Topo" && hit.distance < 3.5f){
								rigidbody.velocity = Vector3.zero;
							}else{
								// Restoring happens only when the ray hits some collider; with no
								// hit the object stays stopped.
								if(rigidbody.velocity == Vector3.zero){
									rigidbody.velocity = oldVelocity;
								}
							}
						}
					}
		}else{
			this.enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider hit){
		// The colpito and inTrappola checks make each death count once: both stay set until
		// Restart clears them.
		if( hit.tag == "Bullet" && !inTrappola && !colpito){
			effettoColpito.Play();
			
			if(animatorRatto != null )
				animatorRatto.SetTrigger("triggerColpito");

			// Parks the bullet at (100,0,100) with its collider, animation and velocity off, so
			// the same bullet cannot trigger another hit.
			hit.gameObject.transform.position = new Vector3(100 , 0 , 100);
			hit.collider.enabled = false;
			hit.animation.Stop();
			hit.rigidbody.velocity = Vector3.zero;
			rigidbody.velocity = Vector3.zero;
			colpito = true;
			cg.TopoColpito();
			
			StartCoroutine( MorteTopo(2.0f , null) );
			

		}else if(hit.tag == "Trappola" && cg.GetInziaPartita() && !colpito){
			// Unlike the bullet branch, this branch also requires the match to be started. The
			// trap is aligned to this object's rotation and moved to the posTrappola child before
			// its animation plays.
			transform.Translate(new Vector3(0f,0.1f,0));
			animatorRatto.SetTrigger("triggerTrappola");
			hit.transform.eulerAngles = transform.eulerAngles;
			hit.transform.position = posTrappola.position;
			hit.animation.Play();
			hit.collider.enabled = false;
			inTrappola = true;
			colpito = true;
			cg.PlaySuoniZController(cg.suonoTrappola);
			cg.TrappolaScattata();
			cg.IncrementaRumore();
			cg.RuotaArmadio();
			rigidbody.velocity = Vector3.zero;
			StartCoroutine( MorteTopo(2.0f , hit.gameObject) );
		}
	}
	
	IEnumerator MorteTopo (float tempoFermo,GameObject trappola){
		// With the 2.0 s that both callers pass, Restart runs about 2.2 s after the hit, counted
		// in scaled time.
		yield return new WaitForSeconds(0.2f);
		cg.PlaySuoniZController(cg.suonoTopo);
		yield return new WaitForSeconds(tempoFermo);
		Restart();
		if(trappola != null){
			// Only a trap catch passes a trap object; it is returned to the controller's pool
			// position with its collider off.
			trappola.transform.position = cg.poolTrappole;
			trappola.collider.enabled = false;
		}
		
	}
	
	public void Restart()
	{
			// Leaves the collider disabled and parks the object at (200,0,200).
			collider.enabled = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			transform.position = new Vector3(200 , 0, 200);
			if(animatorRatto != null )
				animatorRatto.SetTrigger("triggerIdle");
			
			inTrappola = false;
			colpito = false;
	}
	
	
	public void StoppaTutto(){
		// This also cancels a pending MorteTopo, so Restart is not called and colpito stays set.
		StopAllCoroutines();
	}
	
	

}
