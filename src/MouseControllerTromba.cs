/*
 * Turns mouse or first-touch input into drag-and-drop for items tagged "Elemento", a pull-down
 * lever and an SOS button. While time is not paused, Update detects a grab of "leva" on layer 14
 * and ends the level if the release point is far enough below the press; otherwise GestioneInput
 * rebuilds the shared ray each frame and sets attivaLuce once a press has been held timeRateHold
 * seconds. While attivaLuce is set, GetElementoDrageDrop picks an element, and GesitoneDrageDrop
 * in FixedUpdate moves it to the ray point, or eases it onto posizioneCollider when lerpaElemento
 * is set.
 */
using UnityEngine;

public class MouseControllerTromba : MonoBehaviour {
	
	public Transform tranformVuota;	
	public Camera CameraPrincipale;
	
	private float percentualeScreenW;
	private float percentualeScreenH;	

	private Ray ray;
	private RaycastHit hit;
	
	private Renderer luceMouse;
	public float timeRateHold;				//tempo per il quel si deve tenerv premuto andita per far apparire la luceperò
	
	private float timeHold;
	
	public bool  attivaLuce  =false;
	
	private Vector3 tempPosizone;
	private Vector3 tempPosizone2;
	
	public bool usaMouse;
	
	
	private Vector3 posizioneRay;
	
	
	public Transform elementoSelezionato;
	
	private bool spostaElemento=false;
	
	private float zTemp;
	
	//--------------------------------
	
	//richiede una gestione di ingresso/uscita e posizionamento  
	public bool colliderOK=false;
	public Vector3 posizioneCollider;
	public Quaternion rotazioneCollider;
	public bool lerpaElemento=false;
	public float timeLerp;
	
	
	
	
	//gestore degli elementi
	GestElemento gestElemento;
	
	//game controller per settare punteggi e info
	private GameControllerTromba gameControllerTromba;

	//parametri riferiti alla rettifica dell'area di tocco imprecisa del dito
	
	private bool disattivaKinematic =false;	
	
	private bool premutoLeva=false;
	
	public float shiftX;
	public float shiftY;
	
	public GameObject ombraGen;

	//collegamento al render ottico
	public GameObject trialRender;
	
	//--------------------------------
	void Awake(){
		
		gameControllerTromba=GameObject.Find("zController").GetComponent<GameControllerTromba>();
		
		
		lerpaElemento=false;
		timeLerp=10000f;
		zTemp=0;
		attivaLuce=false;
		// Integer division: a 1080-pixel height gives 1080/100 = 10, times 30 = 300, not 324.
		percentualeScreenW=Screen.width/100*30;
		percentualeScreenH=Screen.height/100*30;
		luceMouse=renderer;
		spostaElemento=false;
		colliderOK=false;
		// Infinity means no press is pending, so the hold check in GestioneInput stays false.
		timeHold=Mathf.Infinity;
		premutoLeva=false;
		// Starting on tranformVuota gives FixedUpdate a non-null target before anything is picked.
		elementoSelezionato=tranformVuota;
		
		disattivaKinematic=false;
		
		
		
		// Update does nothing while timeScale is 0, so it is set back to 1 here.
		Time.timeScale=1;

		
	}
	
	// Update is called once per frame
	
	
	void Update() {
		
		if(Time.timeScale!=0){
			
			if(!premutoLeva){
				if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)||Input.GetMouseButton(0)){
			
					// This ray was built by GestioneInput on an earlier frame, and the mask limits
					// hits to layer 14.
					if(Physics.Raycast(ray,out hit,Mathf.Infinity,1<<14))
					{
						if(hit.transform.name=="leva"){
						
							premutoLeva=true;						
				
							if(Input.touchCount>0){					
							tempPosizone=Input.GetTouch(0).position;						
							}else{							
							tempPosizone=Input.mousePosition;								
							}
						}
					
					}
				}
			}
		
			
			if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)||Input.GetMouseButtonUp(0)){
				
				premutoLeva=false;				
	
				if(Input.touchCount>0){					
				tempPosizone2=Input.GetTouch(0).position;						
				}else{							
				tempPosizone2=Input.mousePosition;								
				}
				
				// The release must be below the press by more than a third of percentualeScreenH,
				// e.g. 100 pixels for a 1080-pixel height; the level then ends and this component
				// is disabled, which stops Update and FixedUpdate.
				if(tempPosizone.y>tempPosizone2.y && (tempPosizone.y-tempPosizone2.y)>(percentualeScreenH/3)){
					
					gameControllerTromba.FineLivello();
					
					
					this.enabled=false;
					
					
				}					
				
				
			}
		
			
			//GESTIONE DELL CLICK E APPARIZIONE PELLICOLA
			if(!premutoLeva)GestioneInput();
			
			if(attivaLuce){
				
				luceMouse.enabled=true;
							
				GetElementoDrageDrop();
				
			}
			
			
			else{								
				luceMouse.enabled=false;
				// Ending the drag lets the next FixedUpdate restore physics on the element through
				// disattivaKinematic.
				spostaElemento=false;
			}
			
			
			//GESTIONE BOTTONE SOS
			
			if((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)||Input.GetMouseButtonUp(0)){
				
				//rimando attivazione all'activator del oggetto
				if(Physics.Raycast(ray,out hit)){				
					if(hit.transform.name=="BottoneSOS"){
						gameControllerTromba.bottonSos();
					}
				
				}
			
			}
			

			
			
			
		}
	}
	
	
	void FixedUpdate(){
		
		
		if(elementoSelezionato)GesitoneDrageDrop();
		
	}
	
	
	
	//gestisce il movimento dell'elemento selezionato 
	
	public void GesitoneDrageDrop() {
		
		
		
		//prendo elemento
		if(lerpaElemento && posizioneCollider!=Vector3.zero){
			
			
			// A Lerp factor of 0.7 closes 70% of the remaining gap each physics step: 10 units
			// become 3, then 0.9.
			elementoSelezionato.transform.position=Vector3.Lerp(elementoSelezionato.transform.position,posizioneCollider,0.7f);			
			
			// Compares directions from the origin, not positions; when they match or timeLerp
			// passes, the element is snapped exactly and posizioneCollider cleared, and scoring
			// runs only if the press has been released.
			if(elementoSelezionato.transform.position.normalized==posizioneCollider.normalized ||Time.time>timeLerp){				
				
				lerpaElemento=false;
				elementoSelezionato.transform.position=posizioneCollider;
				elementoSelezionato.transform.rotation=rotazioneCollider;
				
				posizioneCollider=Vector3.zero;
				
				
				if(!attivaLuce){
					gameControllerTromba.PuntiMossa();
					gameControllerTromba.TutoriaSliderLeftOFF(true);
				}
				
				
			}
			
			
			
			
		}else{
			posizioneCollider=Vector3.zero;
		}
		
		
	
		
		//applica movimento
		if(spostaElemento){
			
			//fa muovere il frigo solo nello schermo
			
			if(posizioneRay.x>-4f || posizioneRay.x<-7.35f || posizioneRay.y<1.5f || posizioneRay.y>5.9f){
				elementoSelezionato.transform.position=elementoSelezionato.transform.position;
			}else{
			elementoSelezionato.transform.position=new Vector3(posizioneRay.x-shiftX,posizioneRay.y+shiftY,zTemp);		
			}
			//--------------
			
			ombraGen.transform.position=elementoSelezionato.transform.position;
		}
		
		else if(disattivaKinematic){		
			disattivaKinematic=false;
			elementoSelezionato.rigidbody.isKinematic=false;
			elementoSelezionato.collider.enabled=true;	
			
		}
		
	}
	
	
	public void DisattivaOmbra(){
		ombraGen.SetActive(false);
	}
	
	
	//raycast per attivare oggetti
	public void GetElementoDrageDrop() {
		
		
		
		// Only layers 0, 1 and 3 can be picked.
		if(Physics.Raycast(ray,out hit,100f,1<<0|1<<1|1<<3))
		{
			
	
			
			// While spostaElemento is set no other element can be grabbed; the picked one becomes
			// kinematic with its collider off for the drag.
			if(hit.transform.tag=="Elemento" && !spostaElemento){
				
				
				spostaElemento=true;
				elementoSelezionato=hit.transform;

				
				elementoSelezionato.rigidbody.isKinematic=true;				
				elementoSelezionato.collider.enabled=false;
				
			
				zTemp=elementoSelezionato.position.z;
				
				ombraGen.SetActive(true);
				
				disattivaKinematic =true;
				
			}
			
			
		}
		
	
		
	}
	
	
	//gestisce il movimento dell'area di selezione per il drag and drop

	
	public void	GestioneInput(){
		
		
		
		if(Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)){				
			
		
			if(Input.touchCount>0){					
				tempPosizone=Input.GetTouch(0).position;						
			}else{							
				tempPosizone=Input.mousePosition;								
			}
			
			//linea di spazio per la verificadell'oggetto colpito dal raycast			
			ray = CameraPrincipale.ScreenPointToRay(tempPosizone);
			// The drag target is 13 units along the ray, while this object itself sits 1 unit
			// along it.
			posizioneRay=ray.GetPoint(13f);
			
		}

		
		
		// Example: with timeRateHold 0.5 and a press at t = 3, attivaLuce turns on once Time.time
		// passes 3.5.
		if(Input.GetMouseButtonDown(0) || Input.touchCount > 0 &&Input.GetTouch(0).phase == TouchPhase.Began){
			
		
			timeHold= Time.time+timeRateHold;
			
		}
		
		if(Time.time>timeHold){						
			attivaLuce=true;
		}
		
		
		
		
		
		if (Input.GetMouseButton(0) || Input.touchCount > 0 &&Input.GetTouch(0).phase == TouchPhase.Moved) {			
				transform.position = ray.GetPoint(1f);
		}


		
		
		if(Input.GetMouseButtonUp(0) ||Input.touchCount > 0 &&Input.GetTouch(0).phase == TouchPhase.Ended){
			
		
			attivaLuce=false;
			
			timeHold=Mathf.Infinity;
			
			
		}
		
		
		
		
	}
	
	public void SpegniTrialRender(){
		
		trialRender.SetActive(false);
	}
	
	
	public void AttivaTrialRender(){
		
		trialRender.SetActive(true);
	}
	
	
	
}
