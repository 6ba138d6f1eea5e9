using UnityEngine;
using Vuforia;

/// <summary>
/// One per printed card of the scan scene: told by the card's Vuforia trackable when the camera
/// finds or loses it, it tells arGUI and turns the game's scene "RootScene/nGioco" on and off, whose
/// arController plays the card's animation. Cards are numbered 1..40 in the "owned_cards" order:
/// (nGioco-1)*4 + (forza-1).
/// </summary>
public class arTrackableHandler : MonoBehaviour {

	[Range(1, 10)]
	public int nGioco = 1;
	[Range(2, 5)]
	public int forza = 2;

	private arGUI arGui;
	private GameObject root;
	private Trackable trackable;
	private bool trovata;

	void Start () {
		arGui = GameObject.Find("GUI").GetComponent<arGUI>();
		// Transform.Find trova anche i figli spenti, quindi l'ordine tra i quattro handler del gioco non conta
		root = GameObject.Find("RootScene").transform.Find(nGioco.ToString()).gameObject;
		// La scena della carta resta spenta finche' la carta non e' inquadrata
		root.SetActive(false);
		Mostra(false);

		trackable = Trackable.Card(NumeroCarta());
		trackable.Found += Trovata;
		trackable.Lost += Persa;
	}

	void OnDestroy () {
		if(trackable != null) {
			trackable.Found -= Trovata;
			trackable.Lost -= Persa;
		}
	}

	public int NumeroCarta () {
		return (nGioco - 1) * 4 + (forza - 1);
	}

	private void Trovata () {
		if(trovata) return;
		trovata = true;
		arGui.TrackedCard(nGioco, forza);
		root.SetActive(true);
		Mostra(true);
	}

	private void Persa () {
		if(!trovata) return;
		trovata = false;
		root.SetActive(false);
		Mostra(false);
		arGui.UntrackedCard();
	}

	// Come il gestore di Vuforia: i renderer sotto la carta (targetTaken li legge) si vedono solo con la carta inquadrata
	private void Mostra (bool visibile) {
		foreach(Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = visibile;
	}
}
