using UnityEngine;
using System.Collections;

public class PosizioniFrigo : MonoBehaviour {
	
	
	public GameObject trombaLivello;
	private Vector3 []posizioniElementiFrigo;
	private Quaternion []rotazioneElementiFrigo;
	
	
	public GameObject[]elementiFrigo;	
	public GameObject[]elementiSagomeSuggerimenti;
	
	
	
	private GameControllerTromba gameControllerTromba;
	
	GameObject[] aiuti;
	
	bool aiutoAttivato;
	
	
	public GameObject[] elementiInGioco;
	
	public GameObject[] elementiFuorigioco;
	
	public GameObject areaGioco;
	
	public bool vittoriaOk=false;
	
	public AttivaTromba atitvatromba;
	
	public GameObject stopper1;
	public GameObject stopper2;
	
	
	
	void Awake () {
		
		
		
		vittoriaOk=false;
		
		gameControllerTromba=GameObject.Find("zController").GetComponent<GameControllerTromba>();
		
		
		
		// Start poses are captured once in Awake and are what RiposizionaElementi restores to.
		posizioniElementiFrigo=new Vector3[elementiFrigo.Length];
		rotazioneElementiFrigo=new Quaternion[elementiFrigo.Length];
		
		
		
		
		//memorizzo le posizioni di partenza degli elementi
		for(int i=0;i<elementiFrigo.Length;i++){
			
			posizioniElementiFrigo[i]=elementiFrigo[i].transform.position;
			rotazioneElementiFrigo[i]=elementiFrigo[i].transform.rotation;
			
		}
		
		
		
		
		//istanzio gli aiuti
		
		aiuti=new GameObject[elementiSagomeSuggerimenti.Length];
		
		for(int i=0;i<elementiSagomeSuggerimenti.Length;i++){
			
			// Hint copies are parented here and start hidden; AttivaAiuto reveals them one at a
			// time.
			aiuti[i]=Instantiate(elementiSagomeSuggerimenti[i],elementiSagomeSuggerimenti[i].transform.position,elementiSagomeSuggerimenti[i].transform.rotation) as GameObject;
			aiuti[i].transform.parent=this.transform;
				
				
			aiuti[i].SetActive(false);

			
			
			
		}
		
		
		
		//posiziono gli elementi
		
		RiposizionaElementi();
		

		
		

		
		
	}
	
	public bool  ElementiFermi(){
		
		
		for(int i=0;i<elementiFrigo.Length;i++){
			
			if(elementiFrigo[i].rigidbody.velocity.sqrMagnitude>0.01f){
				
				return false;
				
			}
			
		}
		
		
		return true;
		
	}
	
	
	public void RiposizionaElementi() {
		

		
		//ri-posiona gli elementi nella posizioni originali
		for(int i=0;i<elementiFrigo.Length;i++){
			
			//DISATTIVAZIONE SCRIPT ELEMENTI
			
			if(i<elementiFrigo.Length-1 && elementiFrigo[i].tag!="Molla") elementiFrigo[i].GetComponent<GestElemento>().ResetElemento();
			
			//RIPOSIZIONAMENTO ELEMENTI E RIATTIVAZIONE FISICIA

			elementiFrigo[i].SetActive(false);
			// Turning kinematic on while moving keeps the teleport from producing velocity.
			elementiFrigo[i].rigidbody.isKinematic = true;
			elementiFrigo[i].transform.position=posizioniElementiFrigo[i];
			elementiFrigo[i].transform.rotation=rotazioneElementiFrigo[i];
			elementiFrigo[i].rigidbody.isKinematic = false;
			elementiFrigo[i].SetActive(true);
			
			
		}
		
		
		if(elementiFrigo.Length>0){
			
			//assicura la stasi dell'ultimo elemento (palla) prima che inizi il gioco
			elementiFrigo[elementiFrigo.Length-1].rigidbody.isKinematic=true;		
			
			//GIOCO, passo assegno inizialmente la sfera che andrà selezionata per il gioco
			gameControllerTromba.CambiaSfera(elementiFrigo[elementiFrigo.Length-1]);		
	
			
		}
		
		
		//disattivo i flag di vittoria

		vittoriaOk=false;

		gameControllerTromba.trombaAttiva=trombaLivello;
		
		trombaLivello.SetActive(true);
		stopper1.SetActive(true);
		stopper2.SetActive(true);
		
		atitvatromba.ResetTromba();

		
		
	}
	
	
	public void AttivaAiuto(){
		
		
		aiutoAttivato=false;
		
		for(int i=0;i<elementiSagomeSuggerimenti.Length;i++){
			
			// Shows only the first hidden hint per call; when all are shown it does nothing.
			if(!aiuti[i].activeInHierarchy && !aiutoAttivato){
			
				aiuti[i].SetActive(true);
				aiuti[i].renderer.enabled=true;
			
				aiutoAttivato=true;
			
			}
		}
		
		
		
		
	}
		
	
	
	
	IEnumerator Verificavittoria2222() {
		
		yield return new WaitForSeconds(1f);
		
	
		yield return new WaitForSeconds(1.5f);
		
	
	}
	
	
	
	/// <summary>
	/// Fails if any out-of-play item is in the area, or any required item lacks area or hint
	/// position.
	/// </summary>
	public bool VerificaVittoria(){

		
		//abilita l'area di gioco
		areaGioco.collider.enabled = true;
		
		vittoriaOk =true;
		
		//verifica se ci sono elementi al di fuori dell'area di gioco che andrebbbero posizionati dentro
		
		
		for(int i=0;i<elementiFuorigioco.Length;i++){
			
			if(elementiFuorigioco[i].GetComponent<GestElemento>().inAreaGioco)vittoriaOk =false;
			
		
		}
		
		//verifica la presenza di tutti gli elementi nella giusta posizione
		for(int i=0;i<elementiInGioco.Length;i++){
			
			if(!elementiInGioco[i].GetComponent<GestElemento>().inAreaGioco || !elementiInGioco[i].GetComponent<GestElemento>().inSuggerimento)vittoriaOk =false;
						
			
			
		}
		
	

		if(vittoriaOk){
			
			// Stoppers are removed only on victory, letting the ball move on.
			stopper1.SetActive(false);
			stopper2.SetActive(false);
			
			
		}
		
		
		return vittoriaOk;
		
		
	}
	
	
	
}
