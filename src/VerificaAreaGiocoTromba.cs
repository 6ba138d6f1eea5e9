/*
 * Keeps each "Elemento" collider's GestElemento.inAreaGioco true while it stays inside this
 * trigger and false once it leaves.
 */
using UnityEngine;

public class VerificaAreaGiocoTromba : MonoBehaviour {
	
	
	
	
		void OnTriggerStay(Collider other) { 
			
	
			if(other.tag=="Elemento"){
				
				
				other.GetComponent<GestElemento>().inAreaGioco=true;
				
			}
	
	}
	
	void OnTriggerExit(Collider other) { 
		
		
		
		if(other.tag=="Elemento"){
			
			other.GetComponent<GestElemento>().inAreaGioco=false;
			
		}
		
	}
		
		

}
