/*
 * Shows a paged gallery of ten groups of four card textures, with cards not yet unlocked drawn
 * darkened and covered by a lock image. Start reads a forty-character owned-cards string from the
 * shared prefs script and turns each character into an unlocked flag for one group and slot.
 * Update turns touch or mouse drags into a horizontal scroll offset and the nearest page index,
 * then slides back to that page after release. OnGUI draws every page at that offset, a row of
 * page dots, and a back button that loads another scene.
 */
using UnityEngine;

public class Collector : MonoBehaviour {

	public GUISkin style;
	public Texture bg;
	public Texture loading;
	public Texture locked;
	public Texture stepCircle;
	public Texture stepCircleCurrent;
	public string[] nomeGioco;
	public Texture[] gioco1;
	public Texture[] gioco2;
	public Texture[] gioco3;
	public Texture[] gioco4;
	public Texture[] gioco5;
	public Texture[] gioco6;
	public Texture[] gioco7;
	public Texture[] gioco8;
	public Texture[] gioco9;
	public Texture[] gioco10;
	public Color titleColor;
	public Color titleShadow;
	public Color textColor;
	public Color textShadow;
	
	/// <summary>
	/// allCards holds the ten per-group texture arrays; allCardsStatus mirrors it with one unlocked
	/// flag per card, indexed [group][slot].
	/// </summary>
	private Texture[][] allCards;
	private bool[][] allCardsStatus;
	/// <summary>
	/// Index of the page nearest the current scroll; it drives the snapping and which dot is
	/// highlighted.
	/// </summary>
	private int step;
	private float percWidth;
	private float percHeight;
	
	private Vector3 originPosition;
	private Vector3 panInput;
	private Vector3 deltaPosition;
	private bool pressing;
	
	private bool isLoading;
	
	/// <summary>
	/// originX is the offset a drag starts from; scrollPageX is the live offset, kept between 0 and
	/// maxScrolling.
	/// </summary>
	private float originX;
	private float scrollPageX;
	private float maxScrolling;

	private SystemaScript sysScript;
	private string ownedCards;
	private char[] ownedArray;		// flattened array
	
	void Start () {
		// dimensione generica
		percWidth = Screen.width *0.01f;
		percHeight = Screen.height *0.01f;
		useGUILayout = false;
		
		// Ten pages each one screen wide, so the furthest offset is nine widths to the left: on a
		// 1000 px screen, -9000.
		maxScrolling = -( Screen.width ) * 9;
		
		sysScript = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		// recupero tutti gli owned
		ownedCards = sysScript.ppScript.GetString("owned_cards", false);
		// With nothing stored, forty '0' characters are used, so every card starts locked.
		if(string.IsNullOrEmpty(ownedCards)){
			for(int i = 0; i < 40; i++){
				ownedCards +="0";
			}
		}
		ownedArray = ownedCards.ToCharArray();		// flatten
		
		// preparo l'array per ogni forza
		allCards = new Texture[10][];	// 10 mondi di 4 forze
		allCards[0] = gioco1;
		allCards[1] = gioco2;
		allCards[2] = gioco3;
		allCards[3] = gioco4;
		allCards[4] = gioco5;
		allCards[5] = gioco6;
		allCards[6] = gioco7;
		allCards[7] = gioco8;
		allCards[8] = gioco9;
		allCards[9] = gioco10;
		allCardsStatus = new bool[10][];
		for(int i = 0; i<allCardsStatus.Length ; i++){
			allCardsStatus[i] = new bool[4];
		}
		// controllo gli unlock
		for(int i = 0; i < 40 ; i++){
			int indiceBlocco = Mathf.FloorToInt(i/4);
			int indiceForza = i%4;
			
			if( ownedArray[i] == '1' || ownedArray[i] == '2' ){
				allCardsStatus[indiceBlocco][indiceForza] = true;
			}
			
		}
	}
	
	void Update(){
		if(Input.touchCount>0) {
			panInput = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
		}else{
			panInput = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
		}
		
		if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)) {
			originPosition = panInput;
			pressing = true;
		}else if ( pressing && ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved) || Input.GetMouseButton(0) )) {
			deltaPosition = panInput - originPosition;
			// A drag that would pass either end is ignored for that frame, so the offset stays at
			// its last in-range value.
			if(originX + deltaPosition.x <= 0 && originX + deltaPosition.x >= maxScrolling ){
				scrollPageX = originX + deltaPosition.x;
			}
			// Rounds to the nearest page, e.g. offset -1400 on a 1000 px screen gives 1.4, so page
			// 1.
			step = Mathf.RoundToInt( -scrollPageX / Screen.width);
		}else if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0)) {
			pressing = false;
			// Saving the offset on release lets the next drag continue from here instead of
			// jumping.
			originX = scrollPageX;
		}
		// While not pressed, the offset moves at most 20 px per frame toward the exact page
		// position; originX follows so a new drag starts where the slide stopped.
		if(!pressing && scrollPageX != -step * Screen.width){
			scrollPageX = Mathf.MoveTowards(scrollPageX, -step * Screen.width, 20);
			originX = scrollPageX;
		}
	}
	
	void OnGUI () {
		GUI.skin = style;
		// Recomputed on every GUI pass so the layout follows screen size changes.
		percWidth = Screen.width *0.01f;
		percHeight = Screen.height *0.01f;
		
		// After the back button sets isLoading, only the loading image is drawn while the scene
		// loads.
		if(isLoading){
			GUI.DrawTexture ( new Rect(Screen.width*0.5f-Screen.height*0.5f,0,Screen.height,Screen.height), loading);
		}else{
			GUI.DrawTexture ( new Rect(Screen.width*0.5f-Screen.height*0.5f,0,Screen.height,Screen.height), bg);
			
			// titolo
			style.label.fontSize =  Mathf.FloorToInt( percHeight * 5 );
			TextShadowed( new Rect(percWidth*5,percHeight*3,percWidth*90,percHeight*9) , "Le tue card", titleColor, titleShadow);
		
			// back to menu
			if(GUI.Button(new Rect(percWidth*100-(percHeight * 12),percHeight*3,(percHeight * 9),(percHeight * 9)),string.Empty, style.customStyles[0])){
				// Time.timeScale is global and outlives the scene, so it is reset to normal before
				// leaving.
				Time.timeScale = 1;
				isLoading = true;
				Application.LoadLevel("Wackattack");
			}
			
			// valori base
			style.label.fontSize =  Mathf.FloorToInt( percHeight * 5 );
			// Page i sits i screen widths right of the offset: four cards in a 2x2 grid around the
			// screen centre with a 2% height gap, each 25% of the height wide and 35% tall, and
			// the name near the bottom.
			for(int i = 0; i<nomeGioco.Length; i++){
				float sizeCard = percHeight*35;
				float spaceBetween = percHeight*25;
				float halfSpaceBetween = percHeight;
				
				ShowCard (new Rect(scrollPageX+Screen.width*i + (percWidth*50 -halfSpaceBetween -spaceBetween) ,percHeight*50 - halfSpaceBetween - sizeCard, spaceBetween ,sizeCard), i, 0 );
				ShowCard (new Rect(scrollPageX+Screen.width*i + (percWidth*50 +halfSpaceBetween) ,percHeight*50 - halfSpaceBetween - sizeCard, spaceBetween ,sizeCard), i, 1 );
				ShowCard (new Rect(scrollPageX+Screen.width*i + (percWidth*50 -halfSpaceBetween -spaceBetween) ,percHeight*50 + halfSpaceBetween, spaceBetween ,sizeCard), i, 2 );
				ShowCard (new Rect(scrollPageX+Screen.width*i + (percWidth*50 +halfSpaceBetween) ,percHeight*50 + halfSpaceBetween, spaceBetween ,sizeCard), i, 3 );
				TextShadowed( new Rect(scrollPageX+Screen.width*i + percWidth*5,percHeight*100-(percHeight*14),percWidth*90,percHeight*9) , nomeGioco[i], textColor, textShadow);
				
			}
			
			// Dots are centred: total width is count*size + (count-1)*gap; with percHeight 10 that
			// is 10*30 + 9*10 = 390, so the first dot starts 195 px left of centre.
			int numStep = allCards.Length;
			for(int j = 0; j<numStep; j++){

				Texture stepImg;
				if(j==step){	stepImg=stepCircleCurrent;	}else{	stepImg=stepCircle; }
				float spaceStepBetween = percHeight*1;
				float sizeStep = percHeight*3;
				GUI.DrawTexture (new Rect(percWidth*50-((sizeStep*numStep+spaceStepBetween*(numStep-1))*0.5f ) + (sizeStep+spaceStepBetween)*j,percHeight*100-sizeStep-spaceStepBetween,sizeStep,sizeStep), stepImg);
			}
		}
		
	}
	
	void ShowCard(Rect pos, int numGame, int forzaInd){
		// carta non sbloccata
		if(!allCardsStatus[numGame][forzaInd]){	GUI.color = new Color(0.4f, 0.4f, 0.4f, 0.85f);	}
		
		GUI.DrawTexture (pos, allCards[numGame][forzaInd]);
		GUI.color = Color.white;
		if(!allCardsStatus[numGame][forzaInd]){	GUI.DrawTexture (pos, locked);	}
	}
	
	/// <summary>
	/// Draws the text twice in the shadow colour, one pixel up-left and one down-right, then in the
	/// main colour on top; the skin's label colour is left set to the main colour.
	/// </summary>
	void TextShadowed(Rect pos, string text, Color main, Color shadow){
		style.label.normal.textColor = shadow;
		GUI.Label( new Rect(pos.x-1,pos.y-1,pos.width,pos.height),text);
		GUI.Label( new Rect(pos.x+1,pos.y+1,pos.width,pos.height),text);
		style.label.normal.textColor = main;
		GUI.Label( pos,text);
	}
}
