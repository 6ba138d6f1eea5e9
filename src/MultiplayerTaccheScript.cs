/*
 * Works out how many charges a player has for each multiplayer key and saves them to player prefs.
 * CheckForUpdatedRecharge must run after the server has supplied the last-update and current-time
 * strings. For each key in chiaviPP it loads the stored count into the shared tacchedapp field,
 * then LeggoAggiornoTacche adds one charge per elapsed refill period. UsoTacca spends charges.
 * RecuperaDati and RipristinaCard turn the 40-character owned_cards string into per-game limits in
 * maxes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerTaccheScript : MonoBehaviour 
{
	public TimeSpan unixTimeDaServer;
	public TimeSpan unixTimeUser;
	public TimeSpan lastKnownUpdate;
	private NetworkGalvalixBased nkagn;
	private NetworkGalvalixLogin nlogin;
	private SystemaScript zSystem;
	
	public int unixTimeRiporto;
	public int tacchedapp = 10;
	public int maxTacche = 16;
	public float timeToRefillOne = 60f;
	

	public String[] chiaviPP;
	public int[] maxes;
	public bool test;
	public bool starter;
	public int taccheComprate;
	
	void Start()
	{
		nkagn  = GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixBased> ();
		nlogin = GameObject.Find("zSystem/Core").GetComponent<NetworkGalvalixLogin> ();
		zSystem = GameObject.Find("zSystem").GetComponent<SystemaScript> ();

		// Every entry starts at 1, so a game with no '2' cards keeps a base limit of 1.
		maxes = new int[chiaviPP.Length];
		for (int i = 0; i < maxes.Length; i++) 
			maxes [i] = 1;
	}
		
	public void RecuperaDati()
	{
		String stringCarte = zSystem.ppScript.GetString ("owned_cards",false);
		Debug.Log (zSystem.ppScript.GetString ("owned_cards",false));
		// Appending 40 zeros guarantees at least 40 characters, so the 40-step loop below can
		// index safely; those extra cards count as not owned.
		if(string.IsNullOrEmpty(stringCarte) || stringCarte.Length < 40)
		{
			for(int i = 0;i < 40; ++i)
			{
				stringCarte+="0";
			}
		}
		
		char[] charCarta = stringCarte.ToCharArray ();
		
		maxes = new int[chiaviPP.Length];
		for (int i = 0; i < maxes.Length; i++) 
			maxes [i] = 1;
		
		Debug.Log (charCarta.Length);
		// Each game gets four cards, and a card marked '2' adds its position plus two. For
		// example, index 5 is game 1, position 1, so it adds 3 and maxes[1] becomes 4.
		for(int i =0; i < 40; ++i)
		{
			int gioco = Mathf.FloorToInt(i/4);
			int posizione = i % 4;

			if(charCarta[i] == '2')
			{
				maxes[gioco]+=posizione+2;
			}
		}

	}

	public IEnumerator CheckForUpdatedRecharge()
	{
		TimeSetup();
		
		for (int i = 0; i < chiaviPP.Length; i++) 
		{
			// tacchedapp is shared state: it is overwritten here for each key before that key is
			// updated.
			tacchedapp = zSystem.ppScript.GetInt (chiaviPP [i],false);
			bool salva = false;
			if (i + 1 == chiaviPP.Length)
				salva = true;
			yield return StartCoroutine (LeggoAggiornoTacche (chiaviPP [i],salva));
		}
	}

	public void HandleTaccheString(int tacca, string key)
	{
		zSystem.ppScript.SetInt (key,tacca,false,false);
	}
	
	public void UsoTacca(int differenza, string key)
	{
		StartCoroutine (nkagn.MultiplayerFromDB (true));

		// Stored counts never go below zero, even when differenza is larger than the current
		// count.
		tacchedapp-=differenza;
		if(tacchedapp < 0)
		{
			tacchedapp = 0;
		}
		HandleTaccheString(tacchedapp,key);
		
	}
	
	private void FillOneBar(int tacche)
	{
		Debug.LogWarning ("Salva su playerPrefs che le nuove tacche sono: " + tacche);
	}

	private IEnumerator LeggoAggiornoTacche(String key,bool salva)
	{
		// The all-zero timestamp means no recharge time is recorded, and TimeSetup did not fill
		// the time fields.
		if (nkagn.mplast_update	 != "0000-00-00 00:00:00") {
			double diff = unixTimeDaServer.Subtract (unixTimeUser).TotalSeconds;
			float secondsToWait = timeToRefillOne;
			
			// Refilling needs strictly more than one period. With diff 150, a carry of 20 and 60
			// seconds per charge, 170 / 60 adds 2 charges, capped at maxTacche. The carry then
			// becomes 170 % 60 = 50.
			if (tacchedapp < maxTacche && diff + unixTimeRiporto > secondsToWait) {
				int division = Mathf.FloorToInt ((float)(diff + unixTimeRiporto) / secondsToWait);
				
				for (int i = 0; i < division; ++i) {
					if (tacchedapp < maxTacche)
						tacchedapp++;
				}
				
				// Sommo i secondi riportati dall'avvio precedente dell'app
				if (salva)
					unixTimeRiporto = (int)((diff + unixTimeRiporto) % secondsToWait);
				// A full bar discards the leftover seconds, so the next refill period starts
				// fresh.
				if (tacchedapp == maxTacche)
					unixTimeRiporto = 0;
				
				if (salva)
					yield return StartCoroutine (nkagn.MultiplayerFromDB (true));
				
				HandleTaccheString (tacchedapp,key);
			}
		} else {
			if(salva)
				StartCoroutine (nkagn.MultiplayerFromDB (true));
		}
	}
	
	private void TimeSetup () 
	{
		// LeggoAggiornoTacche checks the same value, so the time fields are never read when this
		// returns early.
		if (nkagn.mplast_update == "0000-00-00 00:00:00") return; // no recharge saved yet: nothing to count from
		//Converto la stringa proveniente dal server per calcolare i secondi
		DateTime dtLast = Convert.ToDateTime (nkagn.mplast_update);
		// Both times become spans from 1970-01-01, so subtracting them gives the elapsed seconds.
		unixTimeUser = dtLast.Subtract (new DateTime (1970, 1, 1));
		
		// Converto la stringa ricevuta che mi informa del tempo attuale server
		DateTime dtServer = Convert.ToDateTime (nkagn.serverTime [1]);
		
		unixTimeDaServer = dtServer.Subtract (new DateTime (1970, 1, 1));
		
		// Ottengo la differenza in secondi tra l'ultimo aggiornamento e il tempo server
		double diff =  unixTimeDaServer.Subtract (unixTimeUser).TotalSeconds;


		return;
	}
	
	public void SvuotaCard()
	{
		//Controllo se è un nuovo giorno, capito il giorno corrente e estraggo il giorno da playerPrefs
		//Se è diverso, resetto la carta e aggiorno il playerPrefs con la data attuale.
		
		DateTime dtLast = Convert.ToDateTime (nkagn.serverTime [1]);
		string[] dataSplit = zSystem.ppScript.GetString("dataCardSvuotate",false).Split ('-');
		
		// The stored value has the form "day-month". A change in either part counts as a new day,
		// which records today and resets the cards.
		if (dtLast.Day.ToString () != dataSplit [0]) {
			zSystem.ppScript.SetString("dataCardSvuotate", dtLast.Day.ToString () + "-" + dtLast.Month.ToString (),true,false);
			RipristinaCard ();
		}else if(dtLast.Month.ToString() != dataSplit[1])
		{
			zSystem.ppScript.SetString("dataCardSvuotate", dtLast.Day.ToString () + "-" + dtLast.Month.ToString (),true,false);
			RipristinaCard ();
		}
	}

	private void RipristinaCard()
	{
		// A string shorter than the 40 cards is read with the missing cards not owned.
		string stringCarte = zSystem.ppScript.GetString ("owned_cards",false).PadRight (40, '0');
		
		char[] charCarta = stringCarte.ToCharArray ();
		string chiave = string.Empty;
		
		for (int i = 0; i < 40; i++) {
			// Cards marked '2' fall back to '1' and '1' stays '1', so a card stays owned but loses
			// its bonus.
			if(charCarta[i] == '2' || charCarta[i] == '1')
			{
				charCarta [i] = '1';
			}
		}
		
		// Resets the first ten limits to 1 and saves them under power_001 to power_010.
		for(int i = 0; i < 10; i++)
		{
			maxes[i] = 1;
			chiave = "power_"+(i+1).ToString().PadLeft(3,'0');
			zSystem.ppScript.SetInt(chiave, maxes[i],false,false);
		}
		
		stringCarte = new string (charCarta);
		zSystem.ppScript.SetString ("owned_cards", stringCarte,true,false);
	}
}
