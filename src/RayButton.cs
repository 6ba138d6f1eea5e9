/*
 * On a left click or the start of a first touch, casts a ray from this object's camera. It then
 * acts on the name of the first collider hit, calling menu, level and pause methods on the three
 * components looked up once in Start.
 */
using UnityEngine;

public class RayButton : MonoBehaviour {
	
	private Ray ray;
	private RaycastHit hit;
	private Camera thisCam;
	private TelbeTorMover kam;
	private seCondShooter sCS;
	private ControllerPausa cP;
	
	// Use this for initialization
	void Start () {
	
		thisCam = transform.GetComponent<Camera>();
		kam = GameObject.Find("Finalpos").GetComponent<TelbeTorMover>();
		sCS = GameObject.Find("zController").GetComponent<seCondShooter>();
		cP = GameObject.Find("GUI").GetComponent<ControllerPausa>();
		// GameObject.Find only returns active objects, so the GUI object is looked up before it is
		// hidden; it is shown again when GuiGioca is hit.
		cP.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) 
		{
            ray = thisCam.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit)) 
			{
				
				// The names compared below are all different, so at most one branch runs for a
				// hit.
				if (hit.transform.name == "GuiGioca")
				{
					hit.transform.gameObject.SetActive(false);
					kam.StartGame();
					sCS.RestartGame();
					cP.gameObject.SetActive(true);
				}
				if (hit.transform.name == "GuiHaiVinto") 
				{
					sCS.NextLevel();
				}
				if (hit.transform.name == "GuiRestart")
				{
					sCS.RestartGame();
				}
				if (hit.transform.name == "GuiPausa")
				{
					cP.inPausa();
				}
				if (hit.transform.name == "GuiRiprendi")
				{
					cP.noPausa();
				}
				if (hit.transform.name == "GuiRicominciaLivello")
				{
					cP.TogliGui();
					cP.noPausa();
					sCS.SetLevel();
					sCS.RestartGame();
				}
				if (hit.transform.name == "GuiLivelloSucessivo")
				{
					sCS.NextLevel();
					cP.TogliGui();
				}
				
			}
			
		}
		
	}
}
