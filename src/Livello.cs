using UnityEngine;

public class Livello : MonoBehaviour
{	
	public int livello;

	private GameControllerGioco2 gmScript;
	private GameController2Gioco2 gm2Script;
	
	private float velocitaFon,dCXZBecFon;
	private int to,limiteTalcoFuori,probIniziale,incrementoProb,frequenzaMin,frequenzaMax,tempoPerSpegnereScintilla,parametroPunteggio;

	void Start ()
	{	gmScript = GetComponent<GameControllerGioco2>();
		gm2Script = GetComponent<GameController2Gioco2>();		
		livello = 1;
		velocitaFon = 0.4f; 
		dCXZBecFon = 0.12f;
		to = 50;//i cm (intesi come numeri) che sforiamo rispetto all'ottimo ideale
		limiteTalcoFuori = 80;
        probIniziale = 5;
		incrementoProb = 3;//è l'incremento di probIniziale da un livello all'altro
		frequenzaMin = 10;//al livello 1
		frequenzaMax = 12;//sempre al primo livello
		tempoPerSpegnereScintilla = 7;//ad ogni livello questo varia
		parametroPunteggio = 1;
	}
	
	/// <summary>
	/// Difficulty scales with the level. The tolerance and the spill limit shrink by 10 percent per
	/// level (level 1: to 45, limiteTalcoFuori 72).
	/// </summary>
	public void ScegliLivello(int livello)
	{	
		this.livello = livello;
		gm2Script.SetParametri(probIniziale*livello,incrementoProb*livello,velocitaFon*livello/3.5f, dCXZBecFon);
		
		// From level 3 sparks come twice as often, and from level 5 three times as often, with a
		// fixed 4 s countdown and one tap per level to put a spark out.
		if (livello >= 3) 
		{
			if (livello >= 5)			
				gmScript.SetParametri( to * (10*(11 - livello))/100, limiteTalcoFuori * (10*(11 - livello))/100,parametroPunteggio * livello,tempoPerSpegnereScintilla - 3,frequenzaMin / 3, frequenzaMax / 3, livello);				
			else
				gmScript.SetParametri( to * (10*(11 - livello))/100, limiteTalcoFuori * (10*(11 - livello))/100,parametroPunteggio * livello,tempoPerSpegnereScintilla - livello,frequenzaMin/ 2, frequenzaMax / 2, livello);
		}
		
		else
			gmScript.SetParametri( to * (10*(11 - livello))/100, limiteTalcoFuori * (10*(11 - livello))/100,parametroPunteggio * livello,tempoPerSpegnereScintilla - livello,frequenzaMin, frequenzaMax, livello);
			
	}     
}
