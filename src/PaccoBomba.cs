/*
 * Tracks what the package overlaps while its explosion is armed. Each tagged target it overlaps is
 * animated as hit, counted into GameControllerPacco, and has its collider disabled and its tag
 * changed so it counts once. The primary target also gets splash audio, a wet material restored
 * after five seconds, a splat effect and a delayed Ride trigger on the wacko. ResetPacco restores
 * this state and stops coroutines.
 */
using UnityEngine;
using System.Collections;

public class PaccoBomba : MonoBehaviour {
		//se esplosione è attiva
	public bool attivaEsplosione;
	private int nBersagliColpitiPacco;
	private int nBersagliErratiColpitiPacco;
	private GameControllerPacco gcPacco;
	public GameObject bersaglioPrimario;
	public Material materialeBagnata;
	public Material materialeInizio;
	private Animator wackoAnimator;
	public GameObject effettoSplat;
	private bool bersaglioPrimarioPreso;
	public GameObject idrante;
	public bool posizioneOk;
	private bool visIndicatoreEsplosione;

	private bool tutorialTap;
	private int nvolteDentro;
	private int livelloAtt;
	
	void Awake(){
		gcPacco=GameObject.Find("zController").GetComponent<GameControllerPacco>();
		wackoAnimator=gcPacco.wacko.GetComponent<Animator>();
		// RipristinaTexture and ResetPacco restore this material, so ResetPacco has to run after
		// this line.
		materialeInizio=bersaglioPrimario.renderer.material;
		ResetPacco();
	}

	public void ResetPacco(){
		visIndicatoreEsplosione=false;
		posizioneOk=false;
		tutorialTap=false;
		nvolteDentro=0;
		nBersagliColpitiPacco=0;
		nBersagliErratiColpitiPacco=0;
		attivaEsplosione=false;
		bersaglioPrimarioPreso=false;
		effettoSplat.SetActive(false);
		bersaglioPrimario.renderer.material=materialeInizio;
		idrante.collider.enabled=true;
		idrante.collider.isTrigger=true;
		// The tutorial check in OnTriggerStay uses the level captured at the last reset.
		livelloAtt=gcPacco.livello;
		// This cancels pending texture, splat, Ride and root-motion coroutines left over from a
		// previous run.
		StopAllCoroutines();
	}



	void OnTriggerEnter(Collider other) {
		//se indicatore esplosione non è attivo ma stanno cadendo in collisione col collider suo
		//lo faccio vedere
		if(!visIndicatoreEsplosione && other.tag=="BersaglioPrimario"){
			gcPacco.AttivaIndicatoreEsplosione();
			visIndicatoreEsplosione=true;
		}
		}
	void OnTriggerExit(Collider other){
		if(visIndicatoreEsplosione && other.tag=="BersaglioPrimario"){
			gcPacco.DisattivaIndicatoreEsplosione();
			visIndicatoreEsplosione=false;
			if(tutorialTap){
				NascondiTapIdrante();
			}
		}
	}

	public void NascondiTapIdrante(){
		tutorialTap=false;
		// Nothing else raises nvolteDentro, and 10 stays above 1, so tutorialTap cannot be set
		// again until ResetPacco runs.
		nvolteDentro=10;
	}

	void OnTriggerStay(Collider other) {
		//posiziona pacco nel centro bersaglio primario
		if(other.tag=="OverCollisioni"){
			gcPacco.PosizionaPaccoDef();
		}
		if(attivaEsplosione){
			if(other.name=="telecomando" || other.name=="ColliderEsclamativo"){
				//non far colpire colliders di questi oggetti
			}else{
			// OnTriggerStay fires on every physics step, and this flag keeps the branch to once
			// per reset.
			if(!bersaglioPrimarioPreso && other.tag=="BersaglioPrimario"){
				//in questo modo non sarà + preso per evitare inclinamento eccessivo
				bersaglioPrimarioPreso=true;

				// Every movement bool is cleared before Bersagliocolpito sets a Colpito bool.
				Animator animatorPrimario=other.GetComponent<Animator>();
				animatorPrimario.SetBool("Camminata1",false);
				animatorPrimario.SetBool("Camminata2",false);
				animatorPrimario.SetBool("Camminata3",false);
				animatorPrimario.SetBool("NonColpito1",false);
				animatorPrimario.SetBool("NonColpito2",false);
				animatorPrimario.SetBool("NonColpito3",false);
				animatorPrimario.SetBool("Esultanza1",false);
				animatorPrimario.SetBool("Esultanza2",false);
				animatorPrimario.SetBool("Esultanza3",false);
				animatorPrimario.SetBool("GuardaIntorno1",false);
				animatorPrimario.SetBool("GuardaIntorno2",false);
				animatorPrimario.SetBool("GuardaIntorno3",false);

				gcPacco.AudioSplashPrimario();
				Bersagliocolpito(other);
				gcPacco.bersaglioPrimarioColpito=true;
				StartCoroutine("WackoRide");
				StartCoroutine("RipristinaTexture");
				bersaglioPrimario.renderer.material=materialeBagnata;
				effettoSplat.transform.position=other.transform.position;
				// The splat sits 2 units higher and 2 units toward negative z, e.g. (0,1,5)
				// becomes (0,3,3).
				effettoSplat.transform.position=new Vector3(effettoSplat.transform.position.x,
				                                            effettoSplat.transform.position.y+2f,
				                                            effettoSplat.transform.position.z-2f);
				effettoSplat.SetActive(true);
				StartCoroutine("SpegniParticle");
				gcPacco.IquadraBersaglio();

			}
				//bersaglio colpito e ok
				if(other.tag=="Bersaglio"){
				Bersagliocolpito(other);
				nBersagliColpitiPacco+=1;
				gcPacco.nBersagliColpiti=nBersagliColpitiPacco;
				}
				//bersaglio errato colpito
				if(other.tag=="BersaglioErrato"){
				Bersagliocolpito(other);
				nBersagliErratiColpitiPacco+=1;
				gcPacco.nBersagliErratiColpiti=nBersagliErratiColpitiPacco;
				}
				//se c'è bersaglio casuale nascondi
				if(other.tag=="BersaglioNascondi"){
					other.gameObject.SetActive(false);
				}
				// The totals are pushed again on every counted overlap, so the controller matches
				// the local counts.
				gcPacco.nBersagliColpiti=nBersagliColpitiPacco;
				gcPacco.nBersagliErratiColpiti=nBersagliErratiColpitiPacco;
				//in ogni caso metti collider a falso
				other.collider.enabled=false;
				//li trasferisco nel tag colpito per non colpirli + volte
				other.tag="BersaglioColpito";
			}
		}

		// This shows the indicator again while the primary target stays inside, e.g. after
		// ResetPacco has cleared the flag.
		if(!visIndicatoreEsplosione && other.tag=="BersaglioPrimario"){
			gcPacco.AttivaIndicatoreEsplosione();
			visIndicatoreEsplosione=true;
		}

		// The tap hint is armed only at level 1 or below, and only until NascondiTapIdrante raises
		// nvolteDentro.
		if(other.tag=="BersaglioPrimario" && nvolteDentro<=1 && livelloAtt<=1){
			tutorialTap=true;
		}
	}

	void Bersagliocolpito(Collider other){
		// Integer Random.Range excludes the upper bound, so rand is 1 or 2 and picks Colpito1 or
		// Colpito2. On 1, root motion is also turned on for one second.
		int rand=Random.Range(1,3);
		if(rand==1){
		other.GetComponent<Animator>().applyRootMotion=true;
		StartCoroutine(RipristinaRootMotion(1f,other));}
		other.GetComponent<Animator>().SetBool("Colpito"+rand,true);
	}

	IEnumerator RipristinaRootMotion(float timeAttesa,Collider other) {
	yield return new WaitForSeconds(timeAttesa);
		other.GetComponent<Animator>().applyRootMotion=false;
	}

	IEnumerator BagnaBersaglio(){
		for (float i =0;i<1;i+=0.1f) {
			bersaglioPrimario.renderer.material.Lerp(materialeInizio,materialeBagnata,i);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator SpegniParticle(){
		yield return new WaitForSeconds(1.5f);
		effettoSplat.SetActive(false);
	}
	IEnumerator RipristinaTexture(){
		//ripristina texture
		yield return new WaitForSeconds(5f);
		bersaglioPrimario.renderer.material=materialeInizio;
	}


	/// <summary>
	/// The wacko gets Idle 0.1 seconds after the hit and Ride 0.2 seconds after that.
	/// </summary>
	IEnumerator WackoRide() {
		yield return new WaitForSeconds(0.1f);
		wackoAnimator.SetTrigger("Idle");
		yield return new WaitForSeconds(0.2f);
		wackoAnimator.SetTrigger("Ride");
	}
}
