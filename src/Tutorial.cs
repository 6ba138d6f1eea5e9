/*
 * Shows a swipeable how-to-play screen drawn with immediate-mode GUI. Awake registers this object
 * as the parent guiController's tutorialGO, deactivates it, and picks the pages by parsing the
 * loaded scene's name as a game number. While active, it turns off the guiController and the main
 * camera, and disabling restores both. Update turns a touch or mouse drag into a horizontal scroll
 * offset and snaps to the nearest page on release. OnGUI draws one page per step, then the
 * lastStep page, then a row of page dots.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public Texture bg, stepCircle, stepCircleCurrent;
	
	public Texture[] gioco1, gioco2, gioco3, gioco4, gioco5, gioco6, gioco7, gioco8, gioco9, gioco10;
	public string[] giocoText1, giocoText2, giocoText3, giocoText4, giocoText5, giocoText6, giocoText7, giocoText8, giocoText9, giocoText10;
	public Texture[] step1, step2 , step3, step4;
	public string[] stepText1, stepText2, stepText3, stepText4;

	public Texture lastStep;
	public string lastStepText;
	
	public Color titleColor, titleShadow, textColor, textShadow;
	
	public GUISkin style;
	
	int step = 0;
	
	public int gameNum;
	
	Texture[] stepCurrentGame;
	string[] stepTextCurrentGame;
	Camera mainCam;
	guiController guiScript;
	float percWidth, percHeight;
	
	Vector3 originPosition;
	Vector3 panInput;
	Vector3 deltaPosition;
	bool pressing;
	float originX;
	float scrollPageX;
	float maxScrolling;
	
	void Awake () {
		mainCam = Camera.main;
		guiScript = transform.parent.GetComponent<guiController>();
		guiScript.tutorialGO = this.gameObject;
		gameObject.SetActive(false);
		percWidth = Screen.width*0.01f;
		percHeight = Screen.height*0.01f;
		
		// The scene name must parse as an integer. A value outside 1–10 leaves stepCurrentGame
		// null, and the Length read below then throws.
		gameNum = int.Parse(Application.loadedLevelName);
		
		switch(gameNum){
		case 1:
			stepCurrentGame = gioco1;
			stepTextCurrentGame = giocoText1;
			break;
		case 2:
			stepCurrentGame = gioco2;
			stepTextCurrentGame = giocoText2;
			break;
		case 3:
			stepCurrentGame = gioco3;
			stepTextCurrentGame = giocoText3;
			break;
		case 4:
			stepCurrentGame = gioco4;
			stepTextCurrentGame = giocoText4;
			break;
		case 5:
			stepCurrentGame = gioco5;
			stepTextCurrentGame = giocoText5;
			break;
		case 6:
			stepCurrentGame = gioco6;
			stepTextCurrentGame = giocoText6;
			break;
		case 7:
			stepCurrentGame = gioco7;
			stepTextCurrentGame = giocoText7;
			break;
		case 8:
			stepCurrentGame = gioco8;
			stepTextCurrentGame = giocoText8;
			break;
		case 9:
			stepCurrentGame = gioco9;
			stepTextCurrentGame = giocoText9;
			break;
		case 10:
			stepCurrentGame = gioco10;
			stepTextCurrentGame = giocoText10;
			break;
		}
		
		useGUILayout = false;
		
		// The extra lastStep page is reachable: with 3 steps on an 800-pixel screen, the limit is
		// -2400, which is the left edge of page index 3.
		maxScrolling = -Screen.width*stepCurrentGame.Length;
	}
	
	void OnEnable () {
		guiScript.enabled = false;
		mainCam.enabled = false;
	}
	
	void OnDisable () {
		guiScript.enabled = true;
		mainCam.enabled = true;
	}
	
	void Update () {
		if ( Input.touchCount > 0 ){
			panInput = new Vector3(Input.touches[0].position.x,Input.touches[0].position.y,0);
		}else{
			panInput = new Vector3(Input.mousePosition.x,Input.mousePosition.y,0);
		}
		
		// && binds tighter than ||, so this reads as a touch beginning or a mouse press.
		if ( Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began || Input.GetMouseButtonDown(0) ){
			originPosition = panInput;
			pressing = true;
		} else if ( pressing && ( Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved || Input.GetMouseButton(0) ) ){
			deltaPosition = panInput - originPosition;
			// The drag moves the pages twice as far as the finger. Offsets outside [maxScrolling,
			// 0] are ignored rather than clamped.
			float newX = originX+deltaPosition.x * 2;
			if ( newX <= 0 && newX >= maxScrolling ){
				scrollPageX = newX;
			}
			// Picks the nearest page. At 800 pixels wide, an offset of -1300 gives round(1.625) =
			// 2.
			step = Mathf.RoundToInt(-scrollPageX/Screen.width);
		} else if ( Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0) ){
			pressing = false;
			
			originX = scrollPageX;
		}
		
		if ( !pressing && scrollPageX != -step*Screen.width ){
			// Moves 35 pixels per frame toward the page edge: from -1300 to -1600 takes about 9
			// frames. originX follows, so the next drag starts from where the page is now.
			scrollPageX = Mathf.MoveTowards(scrollPageX,-step*Screen.width,35f);
			originX = scrollPageX;
		}
	}
	
	void OnGUI () {
		GUI.skin = style;
		
		// Recomputed every frame so the layout follows resolution changes.
		percWidth = Screen.width*0.01f;
		percHeight = Screen.height*0.01f;
		
		GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.height*0.5f , 0 ,Screen.height , Screen.height) , bg);
		
		style.label.fontSize = Mathf.FloorToInt(percWidth*9);
		TextShadowed(new Rect(percWidth*5 , percWidth*5 , percWidth*90 , percWidth*15) , "Come giocare" , titleColor , titleShadow);
		
		if(GUI.Button(new Rect(percWidth*80 , percWidth*5 , percWidth*15 , percWidth*15) , string.Empty , style.customStyles[0])){
			// Deactivating triggers OnDisable, which gives control back to the guiController and
			// the main camera.
			gameObject.SetActive(false);
		}
		
		style.label.fontSize = Mathf.FloorToInt(percWidth*8);
		
		for(int i = 0; i < stepCurrentGame.Length; i ++){
			
			float imageH = percWidth*50;
			float imageW;
			
			if(stepCurrentGame[i] != null){
				// The image is 50% of the screen width tall, with width from the texture's aspect
				// ratio. A null slot gets zero width, so nothing visible is drawn.
				// stepTextCurrentGame must have at least as many entries as there are step
				// textures.
				imageW = imageH * stepCurrentGame[i].width/stepCurrentGame[i].height;
			}else{
				imageW = 0;
			}

			GUI.DrawTexture(new Rect(scrollPageX+Screen.width*i+(percWidth*100-imageW)*0.5f , percHeight*55-imageH , imageW , imageH) , stepCurrentGame[i]);
			TextShadowed(new Rect(scrollPageX+Screen.width*i+percWidth*10 , percHeight*50+percWidth*5 , percWidth*80 , percWidth*50) , stepTextCurrentGame[i] , textColor , textShadow);
		}
		
		GUI.DrawTexture(new Rect(scrollPageX+Screen.width*stepCurrentGame.Length+percWidth*20 , percHeight*50-percWidth*35 , percWidth*60 , percWidth*30) , lastStep);
		TextShadowed(new Rect(scrollPageX+Screen.width*stepCurrentGame.Length+percWidth*10 , percHeight*50+percWidth*5 , percWidth*80 , percWidth*40) , lastStepText , textColor , textShadow);
		
		int pageCount = stepCurrentGame.Length+1;
		for(int i = 0; i < pageCount; i ++){
			Texture currentStepTexture;
			
			if(i == step){
				currentStepTexture = stepCircleCurrent;
			}else{
				currentStepTexture = stepCircle;
			}
			
			float space = percWidth*2.5f;
			float size = percWidth*5;
			// Centres the dot row. With 4 pages on a 1000-pixel screen, size 50 and space 25 give
			// a row 275 wide that starts at 362.5.
			GUI.DrawTexture(new Rect(percWidth*50-(size*pageCount+space*(pageCount-1))*0.5f+(size+space)*i , percHeight*100-percWidth*10 , size , size) , currentStepTexture);
		}
	}
	
	void TextShadowed (Rect pos , string text , Color main , Color shadow) {
		
		// The two offset shadow copies are drawn before the main text so it sits on top. The label
		// colour is left set to main afterwards.
		style.label.normal.textColor = shadow;
		GUI.Label(new Rect(pos.x-1 , pos.y-1 , pos.width , pos.height) , text);
		GUI.Label(new Rect(pos.x+1 , pos.y+1 , pos.width , pos.height) , text);
		style.label.normal.textColor = main;
		GUI.Label(pos , text);
	}
}
