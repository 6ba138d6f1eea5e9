using UnityEngine;

public class Contatore:MonoBehaviour
{
	 private float inizioContatore;
	 private int secondi;
	 private bool stop = true;
	  
	 /// <summary>
	 /// Unity builds MonoBehaviours without calling this constructor, so secondi stays 0 when added
	 /// as a component.
	 /// </summary>
	 public Contatore(int secondi)
	{
		this.secondi = secondi;
	}
	
	public float GetInizioContatore()
	{
		return inizioContatore;
	}
	
	public int GetSecondi()
	{
		return secondi;
	}
	
	//ritorna il tempo trascorso dallo start del counter 
	public float TempoReale()
	{
		
		return Time.time - inizioContatore;
		
	}
	
	//ritorna true se il tempo di contatore è scaduto
	public bool TempoScaduto()
	{
		 // Never reports expiry while stopped, even past the deadline.
		 if (secondi - TempoReale() <= 0  && stop==false)
			 return true;
		 else
			 return false;
	}
	
	
	//fa partire il contatore
	public void StartContatore()
	{
		inizioContatore = Time.time;
		stop = false;
	}
	
	
	
	public void Stoppa()
	{
		stop = true;
	}
	
	
	public bool  GetStop(){
		
		
		return stop;
	}
	
	
}
