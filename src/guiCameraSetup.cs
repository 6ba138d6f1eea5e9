/*
 * Shows a settings screen with one labelled text field per tuning value and a toggle, filled from
 * defaults or from saved PlayerPrefs. The button parses every field to a float, saves each one and
 * the toggle under matching keys, and loads scene 1.
 */
using UnityEngine;

public class guiCameraSetup : MonoBehaviour {

	/// <summary>
	/// Values are kept as strings because GUI.TextField edits text; they become floats only when
	/// saved.
	/// </summary>
	public string level;
	public string tcolla;
	public string tcollalvl;
	public string tcollaact;
	public string tcollaactdec;
	public string tpiume;
	public string tlevel;
	public string tleveldec;
	public string rabbia;
	public string rabbiainc;
	public string points;
	
	public float grid;
	public float height;

	/// <summary>
	/// While once is set, the button does not call SaveAndLaunch again.
	/// </summary>
	private bool once;
	private bool rabbiaend; 
	void Start () {
	
		// Rows are placed grid pixels apart and are height pixels tall, so row 5 starts at y 300
		// and the button row 12 at y 720.
		grid = 60;
		height = 50;
		
		level = "1";
		tcolla = "30";
		tcollalvl = "0.2";
		tcollaact = "10";
		tcollaactdec = "0.1";
		tpiume = "0.3";
		tlevel = "60";
		tleveldec = "0.1";
		rabbia = "0.1";
		rabbiainc ="0.05";
		points = "100";
		rabbiaend = false;
		// The saved set is loaded only when the key level exists, and GetFloat returns 0 for any
		// other key missing from it. rabbiaend is not read back, so the toggle always starts
		// unchecked.
		if(PlayerPrefs.HasKey("level"))
		{
			level = PlayerPrefs.GetFloat("level").ToString();
			tcolla = PlayerPrefs.GetFloat("tcolla").ToString();
			tcollalvl = PlayerPrefs.GetFloat("tcollalvl").ToString();
			tcollaact = PlayerPrefs.GetFloat("tcollaact").ToString();
			tcollaactdec = PlayerPrefs.GetFloat("tcollaactdec").ToString();
			tpiume = PlayerPrefs.GetFloat("tpiume").ToString();
			tlevel = PlayerPrefs.GetFloat("tlevel").ToString();
			tleveldec = PlayerPrefs.GetFloat("tleveldec").ToString();
			rabbia = PlayerPrefs.GetFloat("rabbia").ToString();
			rabbiainc = PlayerPrefs.GetFloat("rabbiainc").ToString();
			points = PlayerPrefs.GetFloat("points").ToString();
		}
	}

	void SaveAndLaunch()
	{
		// once is reset first, so that the button works again after a refused value, and when
		// this screen is shown again.
		once = false;
		// float.Parse throws on text it cannot read, which ends the call before LoadLevel; keys
		// written before the bad field keep their new values.
		PlayerPrefs.SetFloat("level", float.Parse(level));
		PlayerPrefs.SetFloat("tcolla", float.Parse(tcolla));
		PlayerPrefs.SetFloat("tcollalvl", float.Parse(tcollalvl));
		PlayerPrefs.SetFloat("tcollaact", float.Parse(tcollaact));
		PlayerPrefs.SetFloat("tcollaactdec", float.Parse(tcollaactdec));
		PlayerPrefs.SetFloat("tpiume", float.Parse(tpiume));
		PlayerPrefs.SetFloat("tlevel", float.Parse(tlevel));
		PlayerPrefs.SetFloat("tleveldec", float.Parse(tleveldec));
		PlayerPrefs.SetFloat("rabbia", float.Parse(rabbia));
		PlayerPrefs.SetFloat("rabbiainc", float.Parse(rabbiainc));
		PlayerPrefs.SetFloat("points",float.Parse(points));
		// The toggle is stored as the text from bool.ToString, True or False.
		PlayerPrefs.SetString("rabbiaend", rabbiaend.ToString());
		
        // Loads the scene at build index 1.
        Application.LoadLevel(1);
	}

	void OnGUI()
	{
		// Each row pairs a label over the left three quarters of the screen with a field in the
		// last fifth. Assigning the field's return value keeps what the player typed from one
		// OnGUI call to the next.
		GUI.Label(new Rect(10, 0 * grid,Screen.width*0.75f, height),"Scelta livello");
		level = GUI.TextField(new Rect(Screen.width*0.8f,0 * grid,Screen.width*0.2f,height),level);

		GUI.Label(new Rect(10,1 * grid,Screen.width*0.75f, height),"Velocita' bersaglio durante lancio Colla");
		tcolla = GUI.TextField(new Rect(Screen.width*0.8f,1 * grid, Screen.width*0.2f, height),tcolla);
		
		GUI.Label(new Rect(10,2 * grid, Screen.width*0.75f, height),"Incremento velocita' per livello durante lancio Colla \n(0.2 = +20%)");
		tcollalvl = GUI.TextField(new Rect(Screen.width*0.8f,2 * grid, Screen.width*0.2f, height),tcollalvl);
		
		GUI.Label(new Rect(10,3 * grid, Screen.width*0.75f, height),"Tempo di attivita' Colla");
		tcollaact = GUI.TextField(new Rect(Screen.width*0.8f,3 * grid, Screen.width*0.2f, height),tcollaact);
		
		GUI.Label(new Rect(10,4 * grid, Screen.width*0.75f, height),"Decremento per livello tempo di attivita' Colla (0.1 = -10%)");
		tcollaactdec = GUI.TextField(new Rect(Screen.width*0.8f,4 * grid, Screen.width*0.2f, height),tcollaactdec);
		
		GUI.Label(new Rect(10,5 * grid, Screen.width*0.75f, height),"Incremento velocita' bersaglio durante lancio piume rispetto a colla (0.3 = +30%)");
		tpiume = GUI.TextField(new Rect(Screen.width*0.8f,5 * grid, Screen.width*0.2f, height),tpiume);
		
		GUI.Label(new Rect(10,6 * grid, Screen.width*0.75f, height),"Tempo a disposizione primo livello (in secondi)");
		tlevel = GUI.TextField(new Rect(Screen.width*0.8f,6 * grid, Screen.width*0.2f, height),tlevel);
		
		GUI.Label(new Rect(10,7 * grid, Screen.width*0.75f, height),"Decremento tempo a disposizione per livello (0.1 = -10%)");
		tleveldec = GUI.TextField(new Rect(Screen.width*0.8f,7 * grid, Screen.width*0.2f, height),tleveldec);
		
		GUI.Label(new Rect(10,8 * grid, Screen.width*0.75f, height),"Bersaglio arrabbiato: possibilita' (0.1 = 10%)");
		rabbia = GUI.TextField(new Rect(Screen.width*0.8f,8 * grid, Screen.width*0.2f, height),rabbia);
		
		GUI.Label(new Rect(10,9 * grid, Screen.width*0.75f, height),"Bersaglio arrabbiato: incremento per livello (0.05 = +5%)");
		rabbiainc = GUI.TextField(new Rect(Screen.width*0.8f,9 * grid, Screen.width*0.2f, height),rabbiainc);
		
		GUI.Label(new Rect(10,10 * grid, Screen.width*0.75f, height),"Moltiplicatore punteggio");
		points = GUI.TextField(new Rect(Screen.width*0.8f,10 * grid, Screen.width*0.2f, height),points);
		
		rabbiaend = GUI.Toggle(new Rect(10,11*grid, Screen.width*0.75f, height),rabbiaend,"Arrabbiati terminano gioco");
		
		
		// The button is centred, half the screen wide, on row 12 below the toggle.
		if(GUI.Button(new Rect(Screen.width*0.25f, 12 * grid, Screen.width*0.5f, height), "Salva ed inizia as giocare"))
		{
			if(!once)
			{
				once = true;
				SaveAndLaunch();
			}
		}
		
	}

	
}
