using UnityEngine;
using System.Collections;

/// <summary>
/// Per draggable fridge item: shows the matching hint outline when the item is dragged close,
/// reports the target pose to the mouse controller, and reacts to breaking or falling out of the
/// play area.
/// </summary>
public class GestElemento : MonoBehaviour {
	
	private GameObject[] suggerimenti;
	private MeshRenderer[] sagomeSuggerimenti;
	
	private MouseControllerTromba controllerMouse;
	
	private GameControllerTromba gameControllerTromba;
	
	private PosizioniFrigo posizioniFrigo ;
	
	private int i;
	
	private int tempIndice;
	
	private bool suggerimentoAttivo; //controllo se la sagoma sottostante der controller e l'attivo
	private bool sugerimentiAttivi;//controlla se gli elementi del livello, e quindi i sugg sono attivi
		
	public bool isBreakableOnSphere;
	public GameObject particleRottura;
	public GameObject particleCollisione;
	
	public GameObject effettoBlob;
	
	public bool inSuggerimento;//flag che passa a true quando l'elemento e' sopra il bersaglio
	
	public bool inAreaGioco; //controllo se l'ele e' nell'area gioco
	 private bool inDrag;//controlla se l'oggetto ele e' spostabile
	
	private Quaternion rotazioneOrig; //variabile che mantiene la rotazione originale dell'ele
	private Vector3 posizioneOrig;
	
	
	// Use this for initialization
	 void Awake(){
		
		inDrag=false;
		sugerimentiAttivi=false;
        rotazioneOrig=transform.rotation;
        posizioneOrig = transform.position;

        controllerMouse = GameObject.Find("yMouseController").GetComponent<MouseControllerTromba>();

        gameControllerTromba = GameObject.Find("zController").GetComponent<GameControllerTromba>();
	}
	
	
	
	public void SetSuggerimenti(){
        sugerimentiAttivi =true;
        suggerimentoAttivo=false;
        
		tempIndice=0;
		
		
		
		// Needs livelloAttivo already set by the game controller, which calls this after setting
		// it.
		posizioniFrigo = (PosizioniFrigo)GameObject.Find(gameControllerTromba.livelloAttivo).GetComponent(typeof(PosizioniFrigo));
		
		suggerimenti=new GameObject[posizioniFrigo.elementiSagomeSuggerimenti.Length];
		sagomeSuggerimenti=new MeshRenderer[posizioniFrigo.elementiSagomeSuggerimenti.Length];
		
		
        for(i=0; i < posizioniFrigo.elementiSagomeSuggerimenti.Length; i++){
				
				// An outline belongs to this item only when its name is the item name plus
				// "Sagoma"; other entries stay null but their renderers are still stored so any
				// one can be switched off.
				if(posizioniFrigo.elementiSagomeSuggerimenti[i].name == transform.name+"Sagoma"){
					
					suggerimenti[i]=posizioniFrigo.elementiSagomeSuggerimenti[i];
					
					// An item already placed within sqrt(0.5), about 0.71 units, of its outline
					// counts as in place from the start.
					if((transform.position-suggerimenti[i].transform.position).sqrMagnitude < 0.5f)
					{
						inSuggerimento=true;
					}
				}else{
					
					suggerimenti[i]=null;
				}
				sagomeSuggerimenti[i]=posizioniFrigo.elementiSagomeSuggerimenti[i].GetComponent<MeshRenderer>();
		}
	
    }
	
	// Update is called once per frame
	void Update () {
        if (sugerimentiAttivi)
        {
        
        //controllo se oggetto nell'area drag e luce attiva
	if(controllerMouse.attivaLuce && controllerMouse.elementoSelezionato.name==transform.name){
		
		
		suggerimentoAttivo=false;
		
		for(i=0; i < suggerimenti.Length; i++){
			//una volta che un elemento e' attivo il ciclo non continua
		
		if(suggerimenti[i]!=null && !suggerimentoAttivo){
			
			//se sono in raggio(confrontando le distanze di questo elemento con tutti i sugg)
			if((transform.position-suggerimenti[i].transform.position).sqrMagnitude>0.3f){
				sagomeSuggerimenti[i].enabled=false;
				controllerMouse.lerpaElemento=false;
				suggerimentoAttivo=false;
				
					inSuggerimento =false;
					inDrag =false;
				
			}else{
				
				//mostro la sagoma sotto l'ele
				sagomeSuggerimenti[i].enabled=true;
				
				//info coord
				controllerMouse.posizioneCollider=suggerimenti[i].transform.position;
				controllerMouse.rotazioneCollider=suggerimenti[i].transform.rotation;
				
				controllerMouse.lerpaElemento=true;
				
				controllerMouse.timeLerp=Time.time+1;
				
				tempIndice=i;
				
				suggerimentoAttivo=true;
			
				inSuggerimento =true;
				inDrag =true;
				
			}
		}
		}//fine for
					// While dragged the item keeps its original rotation and depth, so only x and
					// y follow the pointer.
					transform.rotation=rotazioneOrig;
					transform.position= new Vector3(transform.position.x,transform.position.y, posizioneOrig.z);
		
	}else if(!controllerMouse.attivaLuce){
		//spegno il suggerimento sotto l'oggetto
		
		sagomeSuggerimenti[tempIndice].enabled=false;
		
		suggerimentoAttivo=false;
		}
		
	} //fine SQQ
		
	}
	
	
	
void OnTriggerEnter(Collider other){
	
	// Hitting an OverCollisioni trigger ends the level with the walking game-over, with the blob
	// effect only on items that have one.
	if(other.tag == "OverCollisioni" ){
			rigidbody.isKinematic=true;
        //calssa effetto blob 
        if(effettoBlob!=null){
        	effettoBlob.transform.position= new Vector3(transform.position.x,0,transform.position.z);
        
				StartCoroutine(BlobTexture(other.transform.localPosition.y));
				
				
				gameControllerTromba.audioRottura();
        }
				
        
			gameControllerTromba.sferaAttiva=false;

			gameControllerTromba.CallGameOverCammina();
		}
	
	if(other.tag=="AreaLimite" && !inDrag){
		if(other.name == "AreaDelimitaDx" ||other.name=="AreaDelimitaSx"){
			transform.position = new Vector3(-2.3f,transform.position.y,transform.position.z);
			transform.rotation=rotazioneOrig;
			// The x set above is overwritten at once by the original position.
			transform.position=posizioneOrig;
			}
		}
	
	}

	 void OnCollisionEnter(Collision collision){
	
	//collisione
		
	if( isBreakableOnSphere && collision.gameObject.tag == "Sfera"){
		gameControllerTromba.AudioSplat();
			
			rigidbody.isKinematic=true;
			particleCollisione.SetActive(true);
			collider.isTrigger = true;
			particleRottura.SetActive(true);
	
				
		}
	
	controllerMouse.DisattivaOmbra ();
	
			}
	//**AREA EFFETTO BLOB**//
	//*********************//
	private  IEnumerator BlobTexture(float newY){
		
		particleCollisione.SetActive(true);
		particleCollisione.transform.position= new Vector3(particleCollisione.transform.position.x,1,particleCollisione.transform.position.z);
		
		effettoBlob.transform.localScale= new Vector3(1.5f,1.5f,1.5f);
		
		
		float grow = 0.01f;
		
		do{
				// Grows by 0.01 each frame from 1.5 to 2, about 50 frames, then the item is hidden
				// 1.8 seconds later.
				effettoBlob.transform.localScale= new Vector3(effettoBlob.transform.localScale.x+grow ,effettoBlob.transform.localScale.y+grow ,effettoBlob.transform.localScale.y+grow);
			yield return new WaitForEndOfFrame();
				
		}while(effettoBlob.transform.localScale.x<2);
	
	yield return new WaitForSeconds(1.8f);
	
	this.gameObject.SetActive(false);
	
	}
	/**END AREA**/
	
	
	
	
	//reset elemento
	
	public void ResetElemento(){
		
		collider.isTrigger=false;
		
		if(particleCollisione!=null){particleCollisione.SetActive(false);}
		// The blob is parked far out of view instead of being disabled.
		if(effettoBlob!=null){effettoBlob.transform.position= new Vector3(500,500,500);}
		
		
		if(particleRottura!=null){particleRottura.SetActive(false);}
		
		}
}
