/*
 * Draws a full-screen immediate-mode overlay in one of three modes, checked in priority order: a
 * scene-loading picture, a dimmed "ajax" loading spinner, or a modal popup. The component is
 * enabled only to show a mode, so OnGUI runs only then. Start turns the percentage settings into
 * pixel rectangles from the screen size once. Other GUI scripts call GuiEnabling in their own
 * OnGUI to keep the spinner in step with NetworkGalvalixBased.isLoading and to grey out their
 * controls under the overlay.
 */
using UnityEngine;

public class SystemGUI : MonoBehaviour {
	
	public GUISkin skin;
	public Texture[] bgLoadScene;
	public Texture bgAjax;
	public Color alphaAjax;
	public Texture bgPopup;
	public Color alphaPopup;
	public Texture loading;
	
	private NetworkGalvalixBased nkagn;
	
	public bool loadScene = false;
	public bool loadAjax = false;
	public bool popup = false;
	public GUIContent popupTitle;
	public GUIContent popupMsg;
	public GUIContent popupConfirm;
	public GUIContent popupCancel;
	private string popupCallbackName;
	private GameObject popupCallbackTarget;
	
	private int rndLoadImg;
	private int rndLoadText;
	
	/// <summary>
	/// The spinner size is a percentage of screen height; popupW and popupH are percentages of
	/// screen width and height.
	/// </summary>
	public float loadDim = 25f;
	private float percWidth, percHeight;
	private Rect bgSize, loadSize;
	private Vector2 rot;
	private float ang;
	public float popupW = 50f, popupH = 50f;
	private float popupWPerc, popupHPerc;
	
	
	
	void Start () {
		nkagn = GetComponentInChildren<NetworkGalvalixBased>();
		
		// The int overload excludes the upper bound, so the pick is 0 to Length-1, chosen once per
		// Start.
		rndLoadImg = Random.Range(0,bgLoadScene.Length);
		
		// Config
		
		// LoadAjax desing
		percWidth = Screen.width * 0.01f;
		percHeight = Screen.height * 0.01f;
		
		// With loadDim 25 on an 800 px tall screen, percHeight is 8 and the spinner is a centred
		// 200 px square.
		float loadDimPx = loadDim*percHeight;
		
		loadSize = new Rect(
			Screen.width * 0.5f - (loadDimPx*0.5f),
			Screen.height * 0.5f - (loadDimPx*0.5f),
			loadDimPx,
			loadDimPx
		);
		
		rot = new Vector2(Screen.width*0.5f, Screen.height*0.5f);
		
		// Background
		
		if(Screen.width > Screen.height) { // Landscape
			// The background is a square with the longer side's length, centred, so it covers the
			// screen and is cropped. On 1280x720 the rect is (0, -280, 1280, 1280).
			bgSize = new Rect(0, Screen.height*0.5f - (Screen.width*0.5f), Screen.width, Screen.width);
		} else { // Portrait
			bgSize = new Rect(Screen.width*0.5f - (Screen.height*0.5f), 0, Screen.height, Screen.height);
		}
		
		// Popup
		
		popupWPerc = popupW * percWidth;
		// With popupW 50 on a 1280 px wide screen, the popup is 640 px wide.
		popupHPerc = popupH * percHeight;
	}
	
	public void LoadScene(string sceneName) {
		loadScene = true;
		enabled = true;
		Application.LoadLevel(sceneName);
	}
	
	// The loading picture covers only the change of scene.
	void OnLevelWasLoaded(int level) {
		loadScene = false;
	}
	
	public void LoadAjax(bool onoff) {
		loadAjax = onoff;
		// The spinner only toggles the component while no popup or scene load is showing, so
		// turning it off cannot hide those.
		if(!popup && !loadScene) {
			enabled = onoff;
		}
	}
	
	public void OpenPopup (GUIContent msg, GUIContent title = null, GUIContent confirm = null , GameObject callbackTarget = null, string callbackName = "", GUIContent cancel = null) {
		if(cancel == null) {
			cancel = new GUIContent("Cancel");
		}
		
		if(title == null) {
			title = GUIContent.none;
		}
		
		popupTitle = title;
		popupMsg = msg;
		popupConfirm = confirm;
		popupCallbackTarget = callbackTarget;
		popupCallbackName = callbackName;
		popupCancel = cancel;
		
		if(popupCallbackTarget != null) {
			// With a callback target but no confirm label, confirm becomes the cancel content.
			// PopupWindow then sees them as equal and draws one centred button that fires the
			// callback.
			if(popupConfirm == null || popupConfirm == GUIContent.none) {
				popupConfirm = popupCancel;
			}
		}
		
		
		popup = true;
		enabled = true;
	}
	
	private void ClosePopup () {
		popup = false;
		enabled = false;
	}
	
	public void ChangeFont(Font newFont) {
		if(skin != null) {
			skin.font = newFont;
		}
	}
	
	void OnGUI () {
		GUI.skin = skin;
		GUI.depth = -10;
		if(loadScene) {
			GUI.DrawTexture(bgSize, bgLoadScene[rndLoadImg]);
		}
		else if(loadAjax) {
			
			GUI.color = alphaAjax;
			GUI.DrawTexture(bgSize, bgAjax);
			GUI.color = Color.white;
			// A loader twice as tall as it is wide holds two images. The lower half turns at half
			// speed in the opposite direction, and its rotation is undone before the upper half is
			// drawn.
			if(loading.height == 2*loading.width) {
				GUIUtility.RotateAroundPivot(ang*-0.5f, rot);
				GUI.DrawTextureWithTexCoords(loadSize, loading, new Rect(0,0,1,0.5f));
				GUIUtility.RotateAroundPivot(ang*0.5f, rot);
			}
			GUIUtility.RotateAroundPivot(ang, rot);
			
			if(loading.height == 2*loading.width) { // 2 image in one
				GUI.DrawTextureWithTexCoords(loadSize, loading, new Rect(0, 0.5f, 1, 0.5f));
			} else {
				GUI.DrawTexture(loadSize, loading);
			}
			// The spinner turns 20 degrees per second of frame time.
			ang += 20*Time.deltaTime;
			
		} 
		else if(popup) {
			if(bgPopup != null) {
				GUI.depth = -10;
				GUI.color = alphaPopup;
				GUI.DrawTexture(bgSize, bgPopup);
				GUI.color = Color.white;
			}
			
			GUI.color = Color.white;
			GUI.depth = 1;
			GUI.Window(0, new Rect(Screen.width*0.5f - popupWPerc*0.5f, Screen.height*0.5f - popupHPerc*0.5f, popupWPerc, popupHPerc), PopupWindow, popupTitle);
		}
	}
	
	private void PopupWindow (int windowID) {
		 
		GUI.color = Color.white;
		
		// Layout units are 1% of the popup size, and the padding is 10% of its width.
		float onePercW = popupWPerc * 0.01f;
		float onePercH = popupHPerc * 0.01f;
		
		float padding = onePercW*10;
		
		Rect cancelBtn, confirmBtn;
		float btnW;
		float btnH = onePercH*10;
		// In single-button mode, one button 50% wide is centred and serves as both confirm and
		// cancel.
		if(popupCallbackTarget == null || (popupCallbackTarget != null && popupConfirm == popupCancel)) {
			btnW= onePercW*50;
			
			cancelBtn = new Rect(
				popupWPerc*0.5f - btnW*0.5f,
				popupHPerc - btnH - padding,
				btnW,
				btnH
			);
			
			confirmBtn = cancelBtn;
		} else {
			// Two buttons 35% wide sit either side of the centre, confirm on the left. For a 640
			// px popup, padding is 64 and btnW 224, so cancel x is 352 and confirm x is 64.
			btnW = onePercW*35;
			
			cancelBtn = new Rect(
				popupWPerc*0.5f + padding*0.5f,
				popupHPerc - btnH - padding,
				btnW,
				btnH
			);
			
			confirmBtn = new Rect(
				popupWPerc*0.5f - btnW - padding*0.5f,
				popupHPerc - btnH - padding,
				btnW,
				btnH
			);
		}
		
		float labelW = popupWPerc - (2*padding);
		float labelH = popupHPerc - (3*padding) - btnH;
		
		
		GUI.Label(new Rect(popupWPerc*0.5f - labelW*0.5f, padding, labelW, labelH), popupMsg);
		
		// Confirm exists only with a target. Pressing it sends PopupCallback with the stored name
		// before closing.
		if(popupCallbackTarget != null && GUI.Button(confirmBtn, popupConfirm)) {
			popupCallbackTarget.SendMessage("PopupCallback", popupCallbackName);
			ClosePopup();
		}
		
		// The equality check compares references, so cancel is skipped only when it is the same
		// object as confirm, which is the single-button case.
		if(popupConfirm != popupCancel && GUI.Button(cancelBtn, popupCancel)) {
			ClosePopup();
		}
		
	}
	
	// Ajax/LoadScene integration
	public void GuiEnabling() {
		
		// isLoading drives the spinner in both directions, and LoadAjax is called only when the
		// state actually changes.
		if(nkagn.isLoading && !loadAjax) { // se è attivo e c'è il preload attivo
			LoadAjax(true);
		} else if(!nkagn.isLoading && loadAjax) { // se è spento e non c'è il preload
			LoadAjax(false);
		}
		
		if(loadAjax || loadScene || popup) {
			// This greys out only the caller's controls drawn after this call, and depth 10 keeps
			// them behind the overlay's -10.
			GUI.enabled = false;
		}
		
		GUI.depth = 10;
	}
}
