/*
 * Draws the app's menu screens with Unity's immediate-mode GUI and turns button presses into page
 * changes and into calls on the sibling MultiWackAttack component and on the scripts held by the
 * zSystem object. Start builds every layout rectangle and font size from one percent of the screen
 * height, reads the audio preferences, may resume a stored login, and copies the card definition
 * files into persistent storage. OnGUI runs each GUI event and picks what to draw from the page
 * field; PageSwitcher changes pages and resets per-page state before it stores the new value.
 * nGalvalix.isLoading and showPopup act as shared locks: while either is set, guarded buttons
 * still draw but do nothing, and a loading window or popup is layered over the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Start looks up a MultiWackAttack component on this same GameObject, the AudioSource of this
/// object and of the main camera, and a scene object named zSystem carrying SystemaScript, so all
/// of them must exist before this component starts.
/// </summary>
public class WackoGUI : MonoBehaviour
{
	/// <summary>
	/// Selects what OnGUI draws: 0 login choices, 1 audio settings, 2 e-mail login or password
	/// recovery, 3 home, 4 account, 5 game list, 6 opponent search or friend lists, 7 weapon
	/// choice, 8 ranking, 9 registration, 10 power choice, 11 attack, defence or result summary.
	/// Any other value, such as the -1 set in Start, draws only the background and any popup or
	/// loading window. Change it through PageSwitcher so the per-page resets run.
	/// </summary>
	public int page;

	/// <summary>
	/// Index into avatar chosen on the account page; the arrow buttons wrap it within 0 to
	/// avatar.Length - 1, and PageSwitcher(4) resets it to 0.
	/// </summary>
	public int selectAvatar;

	public Texture2D backgroundBlue;

	public Texture2D backgroundYellow;

	public Texture2D loadTexture;

	public Texture2D bigLoadTexture;

	public Texture2D black;

	public Texture2D boxMusicSetting;

	public Texture2D boxBigMenu;

	public Texture2D lineBarBlue;

	public Texture2D winIcon;

	public Texture2D loseIcon;

	public Texture2D lenteIcon;

	public Texture2D vsIcon;

	public Texture2D powerIcon;

	public Texture2D borderTexture;

	public Texture2D avatarFBTexture;

	/// <summary>
	/// Indices 0 to 5 are drawn: 0 to 2 on the first page, 2 again as the panel backdrop on several
	/// pages, 3 as the home drop-down menu, and 4 and 5 as the home logo and collection box.
	/// </summary>
	public Texture2D[] login;

	/// <summary>
	/// Indexed by the numeric avatar ids that come with player, friend, ranking and suggestion
	/// data, as well as by selectAvatar, so each id in that data must be below avatar.Length.
	/// </summary>
	public Texture2D[] avatar;

	/// <summary>
	/// Read by the same index as attacksName and multiScript.forzaCartaCollector in
	/// SelectAttackWindow; DefenseWindow also indexes it, and defenseIcon, with
	/// multiScript.datiAvversario[0].
	/// </summary>
	public Texture2D[] attackIcon;

	public Texture2D[] defenseIcon;

	public GUISkin guiskin;

	/// <summary>
	/// Shadow colours handed to TextShadowed; indices 0 to 3 are used.
	/// </summary>
	public Color[] textStyleColor;

	/// <summary>
	/// Only index 0 is played, as the click sound of each accepted press.
	/// </summary>
	public AudioClip[] audioSound;

	/// <summary>
	/// Game picked from the "your turn" rows of MenuWindow; DefenseWindow passes it back to
	/// RispondiAttacco when the player defends or gives up.
	/// </summary>
	public Partita pDifesa;

	public SystemaScript zSystem;

	public NetworkGalvalixBased nGalvalix;

	public NetworkGalvalixLogin nLogin;

	public SystemPlayerPrefs ppScript;

	/// <summary>
	/// Each entry becomes one row in SelectAttackWindow, so its length sets how many slots of
	/// attackIcon and forzaCartaCollector are read.
	/// </summary>
	public string[] attacksName;

	/// <summary>
	/// Slot 0 is the popup body text and slot 1 the label of its single button; Start replaces the
	/// array with two empty slots, and Update writes slot 0 for the quit prompt.
	/// </summary>
	public string[] popupMessage;

	/// <summary>
	/// Shared toggle: on the home page it tracks whether the corner menu is expanding or collapsing
	/// (OpenMenu), and on page 11 whether the help strip is shown. PageSwitcher clears it on every
	/// change.
	/// </summary>
	public bool open;

	/// <summary>
	/// When set, page 2 shows the password-recovery form; the back button then clears this flag
	/// first and only leaves the page on a second press.
	/// </summary>
	public bool recoveryEmail;

	/// <summary>
	/// Persisted under the "music" preference and applied by AudioGameStyle.
	/// </summary>
	public bool musicEffect;

	/// <summary>
	/// Persisted under the "sound" preference and applied by AudioGameStyle.
	/// </summary>
	public bool soundEffect;

	/// <summary>
	/// While set, OnGUI draws PopupWindow, and every button guarded with !showPopup ignores
	/// presses.
	/// </summary>
	public bool showPopup;

	/// <summary>
	/// Makes the popup button simply close the popup instead of calling multiScript.Riprova; the
	/// press also clears this flag.
	/// </summary>
	public bool fbFail;

	/// <summary>
	/// Switches PopupWindow to its two-button form whose first button quits the application; set by
	/// the Escape key in Update.
	/// </summary>
	public bool closeGame;

	/// <summary>
	/// gameStateOpen, gameStateCloseWin, gameStateDefense and gameStateWaitOtherPlayer are read
	/// only by DefenseWindow to choose which of its layouts and buttons to draw.
	/// </summary>
	public bool gameStateOpen;

	public bool gameStateCloseWin;

	public bool gameStateDefense;

	public bool gameStateWaitOtherPlayer;

	/// <summary>
	/// With facebookFriendList, picks what page 6 lists: this flag shows the in-app friends,
	/// facebookFriendList alone the Facebook ones, and both false the search view.
	/// </summary>
	public bool telbetorFriendList;

	public bool facebookFriendList;

	/// <summary>
	/// Value of the power slider on page 10, from 1 up to the chosen card's strength; PageSwitcher
	/// resets it to 1.
	/// </summary>
	public float hSliderValue;

	private MultiWackAttack multiScript;

	/// <summary>
	/// These five lists are the list objects that MultiWackAttack's fields held when Start ran;
	/// this class only reads them, so later changes to those objects show up on the next GUI event.
	/// </summary>
	private List<Partita> myGameFrom;

	private List<Partita> myGameTo;

	private List<Partita> myGameEnded;

	private List<Amico> myFriendList;

	private List<AmicoFacebook> myFriendListFB;

	/// <summary>
	/// Shared by the registration and account text fields; PageSwitcher(0) clears it along with the
	/// e-mail and password fields.
	/// </summary>
	private string usernameInput = string.Empty;

	private string user_email = string.Empty;

	private string user_password = string.Empty;

	private string findFriendInput = string.Empty;

	/// <summary>
	/// Number of owned cards as text, shown on the home page as this value followed by "/40".
	/// </summary>
	private string ownedCards = "0";

	/// <summary>
	/// Texture drawn behind every page; PageSwitcher sets it to the blue or yellow one per page.
	/// </summary>
	private Texture2D background;

	private Rect loginRectLogoDue;

	private Rect loginRectCollectBox;

	private Rect loginRectCollectBoxText;

	private Rect loginRectGuest;

	private Rect bgRect;

	private Rect loadRect;

	private Rect loadRectText;

	private Rect titleRect;

	private Rect scrollRect1;

	private Rect popupWindowRect;

	private Rect lenteRect;

	private Rect allScreenRect;

	private Rect avatarFBRect;

	private Rect creditsRect;

	private Rect downloadCardRect;

	private Rect titleClassificaRect;

	/// <summary>
	/// Thirty-six layout slots filled in Start, not in index order because later slots are built
	/// from earlier ones. Slot 10 is the animated home menu, slot 22 the large panel, slot 30 the
	/// full-screen rectangle used by GUI.Window, and slot 9 the top-right corner button that most
	/// pages use to go back.
	/// </summary>
	private Rect[] loginRect;

	private Rect[] settingRect;

	private Rect[] creaAccountRect;

	private Rect[] popupRect;

	private Rect[] menuRiepilogoRect;

	private Rect[] selectAttackRect;

	private Rect[] selectPowerRect;

	private Rect[] findButtonRect;

	private Rect[] defenseRect;

	private Rect[] buttonRankRect;

	private Rect[] shareButton;

	/// <summary>
	/// Twenty, twelve and six percent of the screen height; slot 1 is the vertical pitch of every
	/// list row and slot 2 half of it, used to centre avatars on rows.
	/// </summary>
	private float[] constCalculate;

	private string messageGameState;

	private string messageButtonGameState;

	private string gameTitleRiassunto;

	/// <summary>
	/// Display names for the avatar choices, indexed by selectAvatar; Start fills five entries.
	/// </summary>
	private string[] nameAvatar;

	/// <summary>
	/// One percent of Screen.height at Start; nearly every size and offset is a multiple of it. On
	/// a 1080-pixel-high screen it is 10.8, so a 7 * percHeight button is 75.6 pixels square.
	/// </summary>
	private float percHeight;

	/// <summary>
	/// Degrees the loading spinner is rotated; Update advances it only while loading and zeroes it
	/// otherwise.
	/// </summary>
	private float rotAngle;

	/// <summary>
	/// menuHeight and menuWidth hold the full size of the home drop-down; loginRect[10] itself
	/// starts at zero size and OpenMenu scales it between zero and these values.
	/// </summary>
	private float menuHeight;

	private float menuWidth;

	/// <summary>
	/// Two percent of the screen height, used as the margin from screen edges and between
	/// neighbouring controls.
	/// </summary>
	private float borderFix;

	/// <summary>
	/// Screen centre, the point the spinner rotates around.
	/// </summary>
	private Vector2 pivotPoint;

	/// <summary>
	/// Once set, the loading window shows a full-screen picture instead of the spinner; it is set
	/// right before Application.LoadLevel and never cleared in this class.
	/// </summary>
	private bool bigLoad;

	/// <summary>
	/// Lets the account page copy the current username into usernameInput only on its first draw,
	/// so later typing is not overwritten each frame.
	/// </summary>
	private bool checkName;

	/// <summary>
	/// Hides the search suggestions while set; it is set whenever the search text is under three
	/// characters and cleared when a suggestion request starts.
	/// </summary>
	private bool nosuggest;

	/// <summary>
	/// Chooses the global ranking (true) or the friends ranking (false) on page 8; PageSwitcher(8)
	/// starts on the friends one.
	/// </summary>
	private bool globalRank;

	/// <summary>
	/// One scroll offset shared by all scroll views and by the touch drag in Update; PageSwitcher
	/// zeroes it so one page's offset is not carried to the next.
	/// </summary>
	private Vector2 scrollPosition;

	private AudioSource musicSource;

	private AudioSource soundSource;

	/// <summary>
	/// Length of the search text when the last suggestion request started; a new request starts
	/// only when the length differs from it.
	/// </summary>
	private int len;

	/// <summary>
	/// musicButtonStyle and soundButtonStyle are customStyles indices, 15 when the option is on and
	/// 16 when off, set by AudioGameStyle.
	/// </summary>
	private int musicButtonStyle;

	private int soundButtonStyle;

	/// <summary>
	/// Index of the weapon chosen on page 7; SelectPowerWindow draws its icon.
	/// </summary>
	private int selectAttackType;

	/// <summary>
	/// fontNormal, fontBig and fontSmall are 3, 4 and 2 percent of the screen height rounded up; at
	/// 1080 pixels they are 33, 44 and 22.
	/// </summary>
	private int fontNormal;

	private int fontBig;

	private int fontSmall;

	/// <summary>
	/// Number of ranking rows RankWindow draws; 0 makes it read the count again from the active
	/// ranking list.
	/// </summary>
	private int nTotElement;

	public WackoGUI()
	{
	}

	private void Start()
	{
		// Replaces any Inspector value with two empty slots, so the popup always has a body and a
		// button label to read.
		popupMessage = new string[2];
		nameAvatar = new string[]{ "Wack'Jones", "Wack'Gringo", "Wack'Boss", "Wack'Speedy", "Wack'Joker" };
		// GameObject.Find returns null when no object has this name and the GetComponent call then
		// throws, so a zSystem object must be present in the scene.
		zSystem = GameObject.Find("zSystem").GetComponent<SystemaScript>();
		nGalvalix = zSystem.nkagn;
		nLogin = zSystem.loginScript;
		ppScript = zSystem.ppScript;
		multiScript = GetComponent<MultiWackAttack>();
		myGameFrom = multiScript.myGameFrom;
		myGameTo = multiScript.myGameTo;
		myGameEnded = multiScript.myGameEnded;
		myFriendList = multiScript.myFriendList;
		myFriendListFB = multiScript.myFriendListFB;
		// Everything below is computed once here; if Screen dimensions change afterwards, these
		// rectangles and font sizes keep their old values.
		percHeight = Screen.height * 0.01f;
		constCalculate = new float[]{ percHeight * 20f, percHeight * 12f, percHeight * 6f };
		popupWindowRect = new Rect(0f, 0f, Screen.width, Screen.height);
		// A 1x1 half-transparent black texture; set later as the window background, it dims the
		// page behind the popup and loading windows.
		black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		black.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));
		black.Apply();
		// Screen.width and Screen.height are ints, so the halves use integer division: a width of
		// 1081 gives 540.
		pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
		borderFix = 2f * percHeight;
		// Square of screen-height size centred horizontally: on 1920x1080 it starts at x = 420 and
		// is 1080 wide.
		bgRect = new Rect((Screen.width - Screen.height) * 0.5f, 0f, Screen.height, Screen.height);
		// Centred square of 20 percent of the height; its centre matches pivotPoint, which keeps
		// the spinner turning in place.
		loadRect = new Rect((Screen.width - constCalculate[0]) * 0.5f, (Screen.height - constCalculate[0]) * 0.5f, constCalculate[0], constCalculate[0]);
		// Same square shifted down by using 0.65 instead of 0.5: at 1080 high with a 216 side its
		// top is at 561.6 rather than 432, so the loading text sits below the spinner.
		loadRectText = new Rect((Screen.width - constCalculate[0]) * 0.5f, (Screen.height - constCalculate[0]) * 0.65f, constCalculate[0], constCalculate[0]);
		allScreenRect = new Rect(Screen.width * 0.5f - Screen.height * 0.5f, 0f, Screen.height, Screen.height);
		downloadCardRect = new Rect((Screen.width - percHeight * 35f) * 0.5f, Screen.height - percHeight * 20f, percHeight * 35f, percHeight * 9f);
		creditsRect = new Rect(0f, Screen.height - percHeight * 10f, Screen.width, percHeight * 10f);
		loginRect = new Rect[36];
		float imageSize = 45f;
		loginRect[0] = new Rect((Screen.width - percHeight * imageSize) * 0.5f, percHeight * 10f, percHeight * imageSize, percHeight * imageSize * 0.5f);
		loginRect[1] = new Rect((Screen.width - percHeight * imageSize) * 0.5f, percHeight * 21f, percHeight * imageSize, percHeight * imageSize);
		loginRect[2] = new Rect((Screen.width - percHeight * imageSize) * 0.5f, percHeight * 56f, percHeight * imageSize, percHeight * imageSize);
		float buttonWidth = 35f;
		float buttonLift = percHeight * 2f;
		// Slots 3 to 5 form a column of three buttons around the centre of the image in slot 2,
		// lifted by 2 percent. With percHeight 10: slot 2 is centred at y 785, a button is 87.5
		// high, slot 3 starts at 785 - 131.25 - 10 - 20 = 623.75, slot 4 at 721.25, and slot 5 at
		// 818.75, leaving a 10-pixel gap between buttons.
		loginRect[3] = new Rect((Screen.width - percHeight * buttonWidth) * 0.5f, loginRect[2].center.y - percHeight * buttonWidth * 0.25f * 1.5f - 1f * percHeight - buttonLift, percHeight * buttonWidth, percHeight * buttonWidth * 0.25f);
		loginRect[4] = new Rect((Screen.width - percHeight * buttonWidth) * 0.5f, loginRect[2].center.y - loginRect[3].height * 0.5f - buttonLift, loginRect[3].width, loginRect[3].height);
		loginRect[5] = new Rect((Screen.width - percHeight * buttonWidth) * 0.5f, loginRect[4].yMax + 1f * percHeight, loginRect[3].width, loginRect[3].height);
		// Guest button sits 8 percent below the second button, below the slot 5 button.
		loginRectGuest = new Rect((Screen.width - percHeight * buttonWidth) * 0.5f, loginRect[4].yMax + 8f * percHeight, loginRect[3].width, loginRect[3].height);
		loginRect[6] = new Rect(Screen.width * 0.5f - percHeight * 9f * 2.3f, percHeight * 22f, percHeight * 9f * 4.6f, percHeight * 9f);
		loginRect[7] = new Rect(loginRect[6].x, percHeight * 45f, loginRect[6].width, loginRect[6].height);
		// Backdrop panel 70 percent of the slot 2 height, placed so its top is 35 percent of that
		// height plus 1 percent above the second button.
		loginRect[8] = new Rect(loginRect[2].x, loginRect[4].y - 1f * percHeight - loginRect[2].height * 0.35f, loginRect[2].width, loginRect[2].height * 0.7f);
		float logoDueSize = 55f;
		loginRectCollectBox = new Rect(loginRect[2].x - loginRect[2].width * 0.14f, percHeight * 32f, loginRect[2].width * 1.14f, loginRect[2].width * 1.14f * 0.465f);
		loginRectCollectBoxText = new Rect(loginRect[2].x, percHeight * 36f, loginRect[2].width * 0.94f, loginRect[2].width * 1.14f * 0.465f);
		loginRectLogoDue = new Rect((Screen.width - percHeight * logoDueSize) * 0.5f, percHeight * 12f, percHeight * logoDueSize, percHeight * logoDueSize * 0.34f);
		// Top-right corner button, 7 percent square and inset by borderFix from the top and right
		// edges.
		loginRect[9] = new Rect(Screen.width - percHeight * 7f - borderFix, borderFix, percHeight * 7f, percHeight * 7f);
		// Drop-down area below the corner button, starting 1 percent above its centre line and
		// three buttons tall; Start later zeroes its size and OpenMenu animates it.
		loginRect[10] = new Rect(loginRect[9].x, loginRect[9].center.y - 1f * percHeight, percHeight * 7f, percHeight * 21f);
		// Slots 11 to 13 are in coordinates local to the slot 10 group, centred on its full width:
		// with percHeight 10 the width is 70 and a 60-wide button starts at x 35 - 30 = 5.
		loginRect[11] = new Rect(loginRect[10].width * 0.5f - constCalculate[2] * 0.5f, loginRect[10].width * 0.5f + 2f * percHeight, constCalculate[2], constCalculate[2]);
		loginRect[12] = new Rect(loginRect[11].x, loginRect[11].yMax + 1f * percHeight, constCalculate[2], constCalculate[2]);
		loginRect[13] = new Rect(loginRect[11].x, loginRect[12].yMax + 1f * percHeight, constCalculate[2], constCalculate[2]);
		loginRect[14] = new Rect(loginRect[9].x - percHeight * 28f, loginRect[9].y, percHeight * 28f, percHeight * 7f);
		loginRect[15] = new Rect(Screen.width - percHeight * 7f - borderFix, Screen.height - percHeight * 7f - borderFix, percHeight * 7f, percHeight * 7f);
		// Slots 16 to 18 are the three account-page panels at 12, 42 and 72 percent height; slots
		// 19 to 21 put a button over the bottom quarter of each panel.
		loginRect[16] = new Rect(loginRect[8].x, constCalculate[1], loginRect[8].width, percHeight * imageSize * 0.5f);
		loginRect[17] = new Rect(loginRect[8].x, percHeight * 42f, loginRect[8].width, percHeight * imageSize * 0.5f);
		loginRect[18] = new Rect(loginRect[8].x, percHeight * 72f, loginRect[8].width, percHeight * imageSize * 0.5f);
		loginRect[19] = new Rect(loginRect[3].x, loginRect[16].yMax - loginRect[3].height * 0.75f, loginRect[3].width, loginRect[3].height);
		loginRect[20] = new Rect(loginRect[3].x, loginRect[17].yMax - loginRect[3].height * 0.75f, loginRect[3].width, loginRect[3].height);
		loginRect[21] = new Rect(loginRect[3].x, loginRect[18].yMax - loginRect[3].height * 0.75f, loginRect[3].width, loginRect[3].height);
		// Slots 23 to 29 lay out the account page; they are assigned out of order because slot 24
		// is placed from slot 29.
		loginRect[23] = new Rect(loginRect[17].x, loginRect[17].y + 1.6f * percHeight, loginRect[17].width, percHeight * 7f);
		loginRect[26] = new Rect(loginRect[16].x + loginRect[16].width * 0.05f, 2f * percHeight + loginRect[16].y + (loginRect[19].y - loginRect[16].y) * 0.5f - percHeight * 5.5f, percHeight * 11f, percHeight * 11f);
		loginRect[27] = new Rect(loginRect[16].x + loginRect[16].width * 0.25f, loginRect[16].y + 2f * percHeight, loginRect[16].width * 0.75f, loginRect[19].y - loginRect[16].y);
		loginRect[28] = new Rect(loginRect[6].x, loginRect[17].center.y - loginRect[6].height * 0.5f, loginRect[6].width, loginRect[6].height);
		loginRect[29] = new Rect(loginRect[18].center.x - percHeight * 7f, loginRect[18].y + 2.25f * percHeight, percHeight * 14f, percHeight * 14f);
		// Avatar arrows sit just left and right of the avatar in slot 29, vertically centred on
		// it.
		loginRect[24] = new Rect(loginRect[29].x - borderFix - percHeight * 7f, loginRect[29].center.y - percHeight * 3.5f, percHeight * 7f, percHeight * 7f);
		loginRect[25] = new Rect(loginRect[29].xMax + borderFix, loginRect[24].y, loginRect[24].width, loginRect[24].height);
		loginRect[30] = new Rect(0f, 0f, Screen.width, Screen.height);
		// Large central panel, 66 percent wide and 87 percent high, starting just below the corner
		// button; the list pages draw their backdrop and border texture here.
		loginRect[22] = new Rect(Screen.width * 0.5f - percHeight * 33f, loginRect[9].yMax + borderFix, percHeight * 66f, percHeight * 87f);
		// 13.61 is half of 27.23, so this button is centred horizontally near the top of the
		// screen.
		loginRect[31] = new Rect(loginRect[30].width * 0.5f - percHeight * 13.61f, loginRect[30].height * 0.065f, percHeight * 27.23f, percHeight * 10f);
		loginRect[33] = new Rect(0f, loginRect[7].y - percHeight * 5f, Screen.width, percHeight * 7f);
		loginRect[34] = new Rect(loginRect[8].x, loginRect[8].y, loginRect[8].width, loginRect[2].height * 0.5f);
		loginRect[35] = new Rect(0f, loginRect[6].y - percHeight * 5f, Screen.width, percHeight * 7f);
		settingRect = new Rect[6];
		// 25.84 is half of 51.68, so the music box is centred horizontally and ends at 48 percent
		// height; the sound box below starts at 52 percent.
		settingRect[0] = new Rect(Screen.width * 0.5f - percHeight * 25.84f, percHeight * 48f - percHeight * 17f, percHeight * 51.68f, percHeight * 17f);
		settingRect[1] = new Rect(settingRect[0].x, percHeight * 52f, settingRect[0].width, settingRect[0].height);
		settingRect[2] = new Rect(settingRect[0].x + settingRect[0].width * 0.07f, settingRect[0].center.y - percHeight * 3.5f, percHeight * 15f, percHeight * 7f);
		settingRect[3] = new Rect(settingRect[2].x, settingRect[1].center.y - settingRect[2].height * 0.5f, settingRect[2].width, settingRect[2].height);
		// Toggle buttons are right-aligned inside each box, 7 percent of the box width from its
		// right edge.
		settingRect[4] = new Rect(settingRect[0].xMax - settingRect[0].width * 0.07f - constCalculate[0], settingRect[2].y, constCalculate[0], percHeight * 7f);
		settingRect[5] = new Rect(settingRect[4].x, settingRect[3].y, settingRect[4].width, settingRect[4].height);
		creaAccountRect = new Rect[7];
		creaAccountRect[0] = new Rect(loginRect[6].x, percHeight * 15f, loginRect[6].width, loginRect[6].height);
		creaAccountRect[1] = new Rect(loginRect[6].x, percHeight * 35f, loginRect[6].width, loginRect[6].height);
		creaAccountRect[2] = new Rect(loginRect[6].x, percHeight * 55f, loginRect[6].width, loginRect[6].height);
		// Slots 3 to 5 are full-width label strips 5 percent above each registration field in
		// slots 0 to 2.
		creaAccountRect[3] = new Rect(0f, percHeight * 10f, Screen.width, percHeight * 7f);
		creaAccountRect[4] = new Rect(0f, percHeight * 30f, Screen.width, creaAccountRect[3].height);
		creaAccountRect[5] = new Rect(0f, percHeight * 50f, Screen.width, creaAccountRect[3].height);
		creaAccountRect[6] = new Rect(loginRect[8].x, percHeight * 77f, loginRect[2].width, loginRect[2].height * 0.5f);
		titleRect = new Rect(Screen.width * 0.15f, loginRect[9].y, Screen.width * 0.7f, percHeight * 7.5f);
		titleClassificaRect = new Rect(titleRect.x, 0f, titleRect.width, titleRect.height);
		popupRect = new Rect[4];
		// Popup box centred at 50 percent height; slot 1 is a full-width button over its lower
		// edge and slots 2 and 3 split that width 49/49 with a 2 percent gap.
		popupRect[0] = new Rect(creaAccountRect[6].x, percHeight * 50f - creaAccountRect[6].height * 0.5f, creaAccountRect[6].width, creaAccountRect[6].height);
		popupRect[1] = new Rect(loginRect[5].x, popupRect[0].yMax - loginRect[5].height * 0.75f, loginRect[5].width, loginRect[5].height);
		popupRect[2] = new Rect(loginRect[5].x, popupRect[0].yMax - loginRect[5].height * 0.75f, loginRect[5].width * 0.49f, loginRect[5].height);
		popupRect[3] = new Rect(loginRect[5].x + loginRect[5].width * 0.51f, popupRect[0].yMax - loginRect[5].height * 0.75f, loginRect[5].width * 0.49f, loginRect[5].height);
		menuRiepilogoRect = new Rect[8];
		// Row templates for the list pages: only their x and size are used as they stand, and the
		// draw code replaces y for each row.
		menuRiepilogoRect[0] = new Rect(loginRect[30].width * 0.5f - percHeight * 24f, loginRect[22].height * 0.2f, percHeight * 48f, percHeight * 7f);
		menuRiepilogoRect[1] = new Rect(loginRect[30].width * 0.5f - menuRiepilogoRect[0].width * 0.5f, 0f, menuRiepilogoRect[0].width, percHeight * 8f);
		menuRiepilogoRect[2] = new Rect(menuRiepilogoRect[1].x, 0f, constCalculate[1], constCalculate[1]);
		menuRiepilogoRect[3] = new Rect(menuRiepilogoRect[1].xMax - percHeight * 16f, 0f, percHeight * 15f, percHeight * 5f);
		menuRiepilogoRect[4] = new Rect(menuRiepilogoRect[1].center.x - menuRiepilogoRect[1].width * 0.95f * 0.5f, menuRiepilogoRect[1].center.y - percHeight * 2.5f, menuRiepilogoRect[1].width * 0.95f, percHeight * 5f);
		menuRiepilogoRect[5] = new Rect(loginRect[30].width * 0.5f - percHeight * 24f, 0f, percHeight * 48f, percHeight * 1.5f);
		menuRiepilogoRect[6] = new Rect(menuRiepilogoRect[1].xMax - percHeight * 6.5f, 0f, constCalculate[2], constCalculate[2]);
		menuRiepilogoRect[7] = new Rect(menuRiepilogoRect[6].x - menuRiepilogoRect[1].width * 0.2f, 0f, menuRiepilogoRect[1].width * 0.2f, menuRiepilogoRect[4].height);
		// Scroll area spanning the screen width, starting 1.3 percent below the panel top and 2.8
		// percent shorter than the panel.
		scrollRect1 = new Rect(0f, loginRect[22].y + 1.3f * percHeight, loginRect[30].width, loginRect[22].height - percHeight * 2.8f);
		// Search field position depends on scrollRect1, so it is assigned only after that
		// rectangle exists.
		loginRect[32] = new Rect(loginRect[6].x, scrollRect1.y + percHeight * 5f, loginRect[6].width, loginRect[6].height);
		lenteRect = new Rect(loginRect[32].x + percHeight * 1.5f, loginRect[32].center.y - percHeight * 3.5f, percHeight * 7f, percHeight * 7f);
		selectAttackRect = new Rect[2];
		selectAttackRect[0] = new Rect(scrollRect1.center.x - menuRiepilogoRect[0].width * 0.5f, menuRiepilogoRect[0].height + scrollRect1.height * 0.08f, menuRiepilogoRect[0].width, menuRiepilogoRect[0].height);
		selectAttackRect[1] = new Rect(menuRiepilogoRect[1].x + percHeight * 0.5f, 0f, percHeight * 11f, percHeight * 11f);
		selectPowerRect = new Rect[4];
		// Power page: weapon icon above 45 percent height, slider 2.5 percent under it, value
		// label under the slider, and a backdrop around the second-button position.
		selectPowerRect[0] = new Rect(Screen.width * 0.5f - percHeight * 10f, percHeight * 45f - constCalculate[0], constCalculate[0], constCalculate[0]);
		selectPowerRect[1] = new Rect(Screen.width * 0.5f - constCalculate[0], selectPowerRect[0].yMax + percHeight * 2.5f, percHeight * 40f, percHeight * 10f);
		selectPowerRect[2] = new Rect(titleRect.x, selectPowerRect[1].yMax + percHeight * 2f, titleRect.width, titleRect.height);
		selectPowerRect[3] = new Rect(creaAccountRect[6].x, loginRect[4].center.y - creaAccountRect[6].height * 0.5f, creaAccountRect[6].width, creaAccountRect[6].height);
		// Slot 0 is recomputed each frame in FindNewFriendsWindow; slots 1 to 3 are group-local
		// with 8 percent gaps between buttons.
		findButtonRect = new Rect[4];
		findButtonRect[1] = new Rect(loginRect[3].x, 0f, loginRect[3].width, loginRect[3].height);
		findButtonRect[2] = new Rect(loginRect[3].x, percHeight * 8f + loginRect[3].height, loginRect[3].width, loginRect[3].height);
		findButtonRect[3] = new Rect(loginRect[3].x, percHeight * 16f + loginRect[3].height * 2f, loginRect[3].width, loginRect[3].height);
		buttonRankRect = new Rect[2];
		// Two 20 percent tabs either side of the panel centre with a 0.24 percent gap between
		// them, 6 percent above the panel top.
		buttonRankRect[0] = new Rect(loginRect[22].center.x - percHeight * 20.12f, loginRect[22].y - percHeight * 6f, percHeight * 20f, percHeight * 7f);
		buttonRankRect[1] = new Rect(loginRect[22].center.x + percHeight * 0.12f, buttonRankRect[0].y, buttonRankRect[0].width, buttonRankRect[0].height);
		// Half-size square centred inside the account avatar, leaving a 25 percent margin on every
		// side.
		avatarFBRect = new Rect(loginRect[26].x + loginRect[26].width * 0.25f, loginRect[26].y + loginRect[26].height * 0.25f, loginRect[26].width * 0.5f, loginRect[26].height * 0.5f);
		defenseRect = new Rect[11];
		// Slot 0 is a bottom-right help button and slot 1 the strip to its left; slot 2 holds the
		// versus icon at the centre, and slots 3 and 4 are 25 percent squares overlapping it by 30
		// percent of its width on each side.
		defenseRect[0] = new Rect(loginRect[9].x, Screen.height - loginRect[9].height - borderFix, loginRect[9].width, loginRect[9].height);
		defenseRect[1] = new Rect(borderFix, Screen.height - menuRiepilogoRect[1].height - borderFix, Screen.width - (borderFix * 2f + defenseRect[0].width), menuRiepilogoRect[1].height);
		defenseRect[2] = new Rect(Screen.width * 0.5f - percHeight * 5f, percHeight * 23f, percHeight * 10f, percHeight * 10f);
		defenseRect[3] = new Rect(defenseRect[2].xMax - defenseRect[2].width * 0.3f, defenseRect[2].center.y - percHeight * 12.5f, percHeight * 25f, percHeight * 25f);
		defenseRect[4] = new Rect(defenseRect[2].x + defenseRect[2].width * 0.3f - percHeight * 25f, defenseRect[2].center.y - percHeight * 12.5f, percHeight * 25f, percHeight * 25f);
		defenseRect[5] = new Rect(defenseRect[2].center.x - percHeight * 12.5f, defenseRect[2].yMax + percHeight * 5f, percHeight * 25f, percHeight * 25f);
		// Power value label placed over the lower part of the power icon, then the message strip,
		// then the two or three decision buttons below it.
		defenseRect[6] = new Rect(defenseRect[5].x, defenseRect[5].yMax - percHeight * 14f, defenseRect[5].width, percHeight * 10f);
		defenseRect[7] = new Rect(Screen.width * 0.025f, defenseRect[6].yMax, Screen.width * 0.95f, percHeight * 18f);
		defenseRect[8] = new Rect(defenseRect[2].center.x + percHeight * 4f, defenseRect[7].yMax, percHeight * 18f, percHeight * 11.76f);
		defenseRect[9] = new Rect(defenseRect[2].center.x - defenseRect[8].width - percHeight * 4f, defenseRect[8].y, defenseRect[8].width, defenseRect[8].height);
		defenseRect[10] = new Rect(defenseRect[2].center.x - defenseRect[8].width * 0.5f, defenseRect[8].y, defenseRect[8].width, defenseRect[8].height);
		shareButton = new Rect[2];
		// Backdrop centred in the gap between the second and third column buttons.
		shareButton[0] = new Rect(loginRect[8].x, (loginRect[5].y - loginRect[4].yMax) * 0.5f + loginRect[4].yMax - loginRect[8].height * 0.5f, loginRect[8].width, loginRect[8].height);
		shareButton[1] = new Rect(defenseRect[7].x, defenseRect[7].y, defenseRect[7].width, defenseRect[7].height * 0.5f);
		// These assignments change the shared GUISkin object itself, so every control drawn with
		// this skin sees the scaled padding, thumb and font sizes.
		guiskin.horizontalSliderThumb.fixedHeight = Mathf.FloorToInt(percHeight * 10f);
		guiskin.horizontalSliderThumb.fixedWidth = Mathf.FloorToInt(percHeight * 10f);
		guiskin.customStyles[2].padding = new RectOffset(Mathf.CeilToInt(percHeight * 1.5f), Mathf.CeilToInt(percHeight * 1.5f), 0, 0);
		guiskin.customStyles[18].padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f));
		guiskin.box.padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f));
		guiskin.customStyles[21].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);
		guiskin.customStyles[22].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);
		guiskin.customStyles[23].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);
		guiskin.customStyles[29].padding = new RectOffset(Mathf.CeilToInt(percHeight * 9.5f), Mathf.CeilToInt(percHeight * 1.5f), 0, 0);
		guiskin.customStyles[31].padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f), 0, 0);
		guiskin.customStyles[36].padding = new RectOffset(0, Mathf.CeilToInt(percHeight * 1f), 0, Mathf.CeilToInt(percHeight * 3f));
		guiskin.window.normal.background = black;
		len = 0;
		// Saves the full drop-down size, then collapses the rectangle so the home menu starts
		// closed; its group clips everything while it is zero-sized.
		menuHeight = loginRect[10].height;
		menuWidth = loginRect[10].width;
		loginRect[10].height = 0f;
		loginRect[10].width = 0f;
		fontSmall = Mathf.CeilToInt(percHeight * 2f);
		fontNormal = Mathf.CeilToInt(percHeight * 3f);
		fontBig = Mathf.CeilToInt(percHeight * 4f);
		guiskin.button.fontSize = fontSmall;
		guiskin.label.fontSize = fontNormal;
		guiskin.box.fontSize = fontNormal;
		guiskin.window.fontSize = fontNormal;
		guiskin.customStyles[0].fontSize = fontNormal;
		guiskin.customStyles[1].fontSize = fontNormal;
		guiskin.customStyles[2].fontSize = fontNormal;
		guiskin.customStyles[3].fontSize = fontSmall;
		guiskin.customStyles[4].fontSize = fontNormal;
		guiskin.customStyles[5].fontSize = fontNormal;
		guiskin.customStyles[6].fontSize = fontNormal;
		guiskin.customStyles[7].fontSize = fontNormal;
		guiskin.customStyles[8].fontSize = fontNormal;
		guiskin.customStyles[9].fontSize = fontNormal;
		guiskin.customStyles[10].fontSize = fontBig * 2;
		guiskin.customStyles[11].fontSize = fontNormal;
		guiskin.customStyles[12].fontSize = fontNormal;
		guiskin.customStyles[13].fontSize = fontNormal;
		guiskin.customStyles[14].fontSize = fontNormal;
		guiskin.customStyles[15].fontSize = fontNormal;
		guiskin.customStyles[16].fontSize = fontNormal;
		guiskin.customStyles[17].fontSize = fontBig;
		guiskin.customStyles[18].fontSize = fontNormal;
		guiskin.customStyles[19].fontSize = fontNormal;
		guiskin.customStyles[20].fontSize = fontNormal;
		guiskin.customStyles[21].fontSize = fontSmall;
		guiskin.customStyles[22].fontSize = fontSmall;
		guiskin.customStyles[23].fontSize = fontSmall;
		guiskin.customStyles[24].fontSize = fontNormal;
		guiskin.customStyles[25].fontSize = fontSmall;
		guiskin.customStyles[26].fontSize = fontSmall;
		guiskin.customStyles[27].fontSize = fontBig;
		guiskin.customStyles[28].fontSize = fontSmall;
		guiskin.customStyles[29].fontSize = fontNormal;
		guiskin.customStyles[30].fontSize = fontNormal;
		guiskin.customStyles[31].fontSize = fontSmall;
		guiskin.customStyles[32].fontSize = fontBig;
		guiskin.customStyles[33].fontSize = fontNormal;
		guiskin.customStyles[34].fontSize = fontNormal;
		guiskin.customStyles[35].fontSize = fontSmall;
		guiskin.customStyles[36].fontSize = fontBig;
		// Music plays from the main camera's AudioSource and click sounds from this object's, so
		// AudioGameStyle can mute each one on its own.
		musicSource = Camera.main.audio;
		soundSource = audio;
		background = backgroundBlue;
		musicEffect = zSystem.ppScript.GetBool("music", false);
		soundEffect = zSystem.ppScript.GetBool("sound", false);
		// A stored login flag moves to page -1, which draws only the background, instead of the
		// login choices.
		if (zSystem.ppScript.GetBool("login", false))
		{
			PageSwitcher(-1);
		}
		// The guest button stores "email" as the address, so a guest session is never resumed
		// here; any other non-empty address triggers a fresh login, or a restart when loginScript
		// already reports success.
		if (zSystem.loginScript.currentUser.email.Length > 0 && zSystem.loginScript.currentUser.email != "email")
		{
			if (!zSystem.loginScript.login_ok)
			{
				StartCoroutine(multiScript.LoggingIn(false));
			}
			else
			{
				StartCoroutine(multiScript.RestartLogin());
			}
		}
		musicSource.Play();
		// Applies the saved preferences to both volumes and to the toggle styles right after
		// playback starts.
		AudioGameStyle();
		nGalvalix.isLoading = false;
		// The owned-card count is read once here and again whenever the home page opens (after
		// every login too).
		ownedCards = GetCards();
		// Runs in the background; the menu stays usable while the card definition files are being
		// copied.
		StartCoroutine(LoadDataSet());
	}

	/// <summary>
	/// Counts the characters of the "owned_cards" preference that are not '0'; for example "01101"
	/// gives "3" and an empty string gives "0".
	/// </summary>
	private string GetCards()
	{
		int owned = 0;
		string cards = ppScript.GetString("owned_cards", false);
		for (int i = 0; i < cards.Length; i++)
		{
			if (cards[i] != '0')
			{
				owned++;
			}
		}
		return owned.ToString();
	}

	/// <summary>
	/// Copies the two card definition files from streaming assets into a QCAR folder under
	/// persistentDataPath on each start, overwriting earlier copies. Reading through WWW instead of
	/// File lets this also work where streaming assets sit inside the app package.
	/// </summary>
	private IEnumerator LoadDataSet()
	{
		// The directory must exist before File.WriteAllBytes, which does not create missing
		// folders.
		if (!Directory.Exists(Application.persistentDataPath + "/QCAR/"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/QCAR/");
			Debug.Log("Directory QCAR created!");
		}
		string xmlUrl = Application.streamingAssetsPath + "/QCAR/WackosCardDef.xml";
		WWW www = new WWW(xmlUrl);
		yield return www;
		// A failed read is only logged, and the second file is still attempted.
		if (www != null && string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(Application.persistentDataPath + "/QCAR/WackosCardDef.xml", www.bytes);
			Debug.Log("XML success!");
		}
		else
		{
			Debug.Log("XML error!");
		}
		string datUrl = Application.streamingAssetsPath + "/QCAR/WackosCardDef.dat";
		www = new WWW(datUrl);
		yield return www;
		if (www != null && string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(Application.persistentDataPath + "/QCAR/WackosCardDef.dat", www.bytes);
			Debug.Log("DAT success!");
		}
		else
		{
			Debug.Log("DAT error!");
		}
	}

	private void Update()
	{
		if (nGalvalix.isLoading)
		{
			// Turns the spinner at 50 degrees per second of frame time while loading.
			rotAngle = rotAngle + Time.deltaTime * 50f;
		}
		else
		{
			rotAngle = 0f;
		}
		// Escape opens the quit prompt only when nothing is loading and no popup is already shown,
		// so it cannot replace a message already on screen.
		if (Input.GetKeyDown(KeyCode.Escape) && !nGalvalix.isLoading && !showPopup)
		{
			popupMessage[0] = "Vuoi chiudere l'applicazione?";
			closeGame = true;
			showPopup = true;
		}
		if (Input.touchCount > 0)
		{
			// Only the first touch is read; a finger moving up gives a positive deltaPosition.y,
			// which raises the scroll offset at twice the finger speed and moves the shared scroll
			// views down their content.
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y += touch.deltaPosition.y * 2f;
			}
		}
	}

	private void OnGUI()
	{
		// The skin is reassigned on every GUI event because GUI.skin applies only to the OnGUI
		// call in which it is set.
		GUI.skin = guiskin;
		// Drawn first so every control of the page sits above it.
		GUI.DrawTexture(bgRect, background);
		if (page == 0)
		{
			GUI.DrawTexture(loginRect[0], login[0]);
			GUI.DrawTexture(loginRect[2], login[2]);
			GUI.DrawTexture(loginRect[1], login[1]);
			// GUI.Button is evaluated first, so the button is always drawn; the isLoading and
			// showPopup checks only drop the press while the app is busy or a popup is open.
			if (GUI.Button(loginRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				GoogleAnalytics.Client.SendSocialHit("login", "facebook", "/home");
				soundSource.PlayOneShot(audioSound[0]);
				nGalvalix.isLoading = true;
				zSystem.FacebookLogin(gameObject);
			}
			TextShadowed(loginRect[3], "login con Facebook", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(2);
			}
			TextShadowed(loginRect[4], "login con account", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRect[5], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(9);
			}
			TextShadowed(loginRect[5], "crea account", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRectGuest, string.Empty, guiskin.customStyles[32]) && !nGalvalix.isLoading && !showPopup)
			{
				// Guest session: the placeholder address "email" set here is what Start checks to
				// skip resuming a login.
				zSystem.loginScript.SetCurrentUser(new string[] { "email", "none", "nullica", "inApp", "0" });
				soundSource.PlayOneShot(audioSound[0]);
				nGalvalix.isLoading = true;
				bigLoad = true;
				// The next scene is loaded with isLoading and bigLoad set, so the full-screen
				// loading picture covers the screen until the scene changes.
				Application.LoadLevel("AR_Start");
			}
			TextShadowed(loginRectGuest, "o gioca come ospite", guiskin.label, textStyleColor[2]);
		}
		else if (page == 1)
		{
			TextShadowed(titleRect, "Impostazioni", guiskin.customStyles[17], textStyleColor[0]);
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(3);
			}
			GUI.DrawTexture(settingRect[0], boxMusicSetting);
			TextShadowed(settingRect[2], "Musica", guiskin.label, textStyleColor[1]);
			// The style index comes from AudioGameStyle, so the toggle's look follows the stored
			// setting.
			if (GUI.Button(settingRect[4], string.Empty, guiskin.customStyles[musicButtonStyle]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				musicEffect = !musicEffect;
				zSystem.ppScript.SetBool("music", musicEffect, true, false);
				AudioGameStyle();
			}
			GUI.DrawTexture(settingRect[1], boxMusicSetting);
			TextShadowed(settingRect[3], "Effetti Sonori", guiskin.label, textStyleColor[1]);
			if (GUI.Button(settingRect[5], string.Empty, guiskin.customStyles[soundButtonStyle]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				soundEffect = !soundEffect;
				zSystem.ppScript.SetBool("sound", soundEffect, true, false);
				AudioGameStyle();
			}
			if (GUI.Button(downloadCardRect, string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				zSystem.MoreGamesOpen();
			}
			TextShadowed(downloadCardRect, "Scarica le prime card", guiskin.label, textStyleColor[2]);
			TextShadowed(creditsRect, "Wack'Attack\n © 2014 Example Snack Group", guiskin.label, textStyleColor[1]);
		}
		else if (page == 2)
		{
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				if (!recoveryEmail)
				{
					PageSwitcher(0);
				}
				else
				{
					recoveryEmail = false;
				}
			}
			if (!recoveryEmail)
			{
				TextShadowed(titleRect, "Accedi", guiskin.customStyles[17], textStyleColor[0]);
				GUI.SetNextControlName("email");
				TextShadowed(loginRect[35], "e-mail", guiskin.label, textStyleColor[1]);
				// Fields are limited to 50 characters, and newlines and spaces are removed after
				// each edit, so the stored value never contains them.
				user_email = GUI.TextField(loginRect[6], user_email, 50, guiskin.customStyles[2]);
				user_email = user_email.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
				TextShadowed(loginRect[33], "password", guiskin.label, textStyleColor[1]);
				GUI.SetNextControlName("password");
				user_password = GUI.PasswordField(loginRect[7], user_password, '*', 50, guiskin.customStyles[2]);
				user_password = user_password.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
				GUI.DrawTexture(loginRect[8], login[2]);
				if (GUI.Button(loginRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					// Checks run in order: the address shape, then a password of at least 4
					// characters; each failure shows a popup message and sends nothing.
					if (IsValid(user_email))
					{
						if (user_password.Length <= 3)
						{
							multiScript.Messaggio("La password deve contenere almeno 4 caratteri.");
							showPopup = true;
						}
						else
						{
							// The address is lowercased before it is stored, so login does not
							// depend on the letter case typed.
							zSystem.loginScript.SetCurrentUser(new string[] { user_email.ToLower(), string.Empty, user_password, "inApp", "0" });
							StartCoroutine(multiScript.LoggingIn(false));
							// Recounts owned cards at the moment the login starts.
							ownedCards = GetCards();
						}
					}
					else
					{
						multiScript.Messaggio("Inserisci un'e-mail valida.");
						showPopup = true;
					}
				}
				TextShadowed(loginRect[3], "login", guiskin.label, textStyleColor[2]);
				if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					recoveryEmail = true;
				}
				TextShadowed(loginRect[4], "password dimenticata?", guiskin.label, textStyleColor[2]);
			}
			else
			{
				TextShadowed(titleRect, "Recupera password", guiskin.customStyles[17], textStyleColor[0]);
				TextShadowed(creaAccountRect[4], "e-mail", guiskin.label, textStyleColor[1]);
				user_email = GUI.TextField(creaAccountRect[1], user_email, 50, guiskin.customStyles[2]);
				user_email = user_email.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
				GUI.DrawTexture(loginRect[34], login[2]);
				if (GUI.Button(loginRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					if (IsValid(user_email))
					{
						// Sends the recovery request with the lowercased address; showPopup is not
						// set on this path.
						multiScript.RicordamiPassword(user_email.ToLower());
					}
					else
					{
						multiScript.Messaggio("Inserisci un'e-mail valida.");
						showPopup = true;
					}
				}
				TextShadowed(loginRect[3], "invia nuova password", guiskin.label, textStyleColor[2]);
			}
		}
		else if (page == 3)
		{
			GUI.DrawTexture(loginRectLogoDue, login[4]);
			GUI.DrawTexture(loginRect[8], login[2]);
			GUI.DrawTexture(loginRectCollectBox, login[5]);
			// The shared label style is enlarged and right-aligned only for the card count and
			// restored right after, since other pages use the same style.
			guiskin.label.fontSize = Mathf.CeilToInt(fontBig * 1.3f);
			guiskin.label.alignment = TextAnchor.MiddleRight;
			TextShadowed(loginRectCollectBoxText, ownedCards + "/40", guiskin.label, textStyleColor[2]);
			guiskin.label.fontSize = fontNormal;
			guiskin.label.alignment = TextAnchor.MiddleCenter;
			// An invisible button laid over the collection box image makes the whole box
			// clickable.
			if (GUI.Button(loginRectCollectBox, string.Empty, guiskin.customStyles[32]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				nGalvalix.isLoading = true;
				bigLoad = true;
				Application.LoadLevel("Collector");
			}
			if (GUI.Button(loginRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				nGalvalix.isLoading = true;
				bigLoad = true;
				Application.LoadLevel("AR_Start");
			}
			TextShadowed(loginRect[3], "inquadra card", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(5);
			}
			TextShadowed(loginRect[4], "Wack'Attack", guiskin.label, textStyleColor[2]);
			TextShadowed(loginRect[14], "ciao\n" + nLogin.currentUser.username + "!", guiskin.customStyles[6], textStyleColor[1]);
			// The group is clipped to loginRect[10]; while OpenMenu grows it, the fixed-size menu
			// texture and the buttons are revealed a tenth at a time.
			GUI.BeginGroup(loginRect[10]);
			GUI.DrawTexture(new Rect(0f, 0f, menuWidth, menuHeight), login[3], ScaleMode.StretchToFill);
			if (GUI.Button(loginRect[11], string.Empty, guiskin.customStyles[5]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(4);
			}
			if (GUI.Button(loginRect[12], string.Empty, guiskin.customStyles[9]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				multiScript.Classifica(84);
			}
			GUI.EndGroup();
			// The corner button starts OpenMenu, which flips open and animates the drop-down open
			// or closed.
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[4]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				StartCoroutine(OpenMenu());
			}
			if (GUI.Button(loginRect[15], string.Empty, guiskin.customStyles[7]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(1);
			}
		}
		else if (page == 4)
		{
			TextShadowed(titleRect, "Account", guiskin.customStyles[17], textStyleColor[0]);
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(3);
			}
			// Copies the username only once so the text field can be edited; PageSwitcher(4) also
			// sets it on entry.
			if (!checkName)
			{
				checkName = true;
				usernameInput = nLogin.currentUser.username;
			}
			GUI.DrawTexture(loginRect[16], login[2]);
			GUI.DrawTexture(loginRect[17], login[2]);
			GUI.DrawTexture(loginRect[18], login[2]);
			TextShadowed(loginRect[23], "Modifica username", guiskin.label, textStyleColor[1]);
			// The stored avatar is a numeric string; the Facebook URL form shows the first avatar.
			GUI.DrawTexture(loginRect[26], avatar[multiScript.EvitaErroriAvatar(nLogin.currentUser.avatar)]);
			TextShadowed(loginRect[27], nLogin.currentUser.username, guiskin.label, textStyleColor[1]);
			// Usernames are capped at 32 characters, with spaces and newlines removed.
			usernameInput = GUI.TextField(loginRect[28], usernameInput, 32, guiskin.customStyles[2]);
			usernameInput = usernameInput.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
			if (GUI.Button(loginRect[19], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(0);
			}
			TextShadowed(loginRect[19], "disconnetti", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRect[20], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// A username of 3 characters or fewer is refused with a popup; 4 or more is sent
				// to CambiaNome.
				if (usernameInput.Length <= 3)
				{
					multiScript.Messaggio("Il tuo username deve contenere almeno 4 caratteri.");
					showPopup = true;
				}
				else
				{
					multiScript.CambiaNome(usernameInput);
				}
			}
			TextShadowed(loginRect[20], "conferma", guiskin.label, textStyleColor[2]);
			GUI.DrawTexture(loginRect[29], avatar[selectAvatar]);
			if (GUI.Button(loginRect[24], string.Empty, guiskin.customStyles[0]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// Stepping below 0 wraps to the last avatar, and stepping past the last one wraps
				// to 0 in the next button.
				selectAvatar--;
				if (selectAvatar < 0)
				{
					selectAvatar = avatar.Length - 1;
				}
			}
			if (GUI.Button(loginRect[25], string.Empty, guiskin.customStyles[14]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				selectAvatar++;
				if (selectAvatar > avatar.Length - 1)
				{
					selectAvatar = 0;
				}
			}
			if (GUI.Button(loginRect[21], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// The current index is sent as a string, the same numeric form that
				// EvitaErroriAvatar reads back for the top image.
				if (selectAvatar != avatar.Length)
				{
					multiScript.CambiaAvatar(selectAvatar.ToString());
				}
				else
				{
					multiScript.CambiaAvatar(SA_Singleton<SPFacebook>.instance.userInfo.GetProfileUrl(FacebookProfileImageSize.small));
				}
			}
			if (selectAvatar != avatar.Length)
			{
				TextShadowed(loginRect[21], nameAvatar[selectAvatar], guiskin.label, textStyleColor[2]);
			}
			else
			{
				TextShadowed(loginRect[21], "Facebook", guiskin.label, textStyleColor[2]);
			}
		}
		else if (page == 5)
		{
			GUI.DrawTexture(loginRect[22], boxBigMenu);
			// Pages 5 to 8, 10 and 11 reuse window id 2 over the full screen; only one of them is
			// drawn per event, so the id does not clash.
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(MenuWindow), string.Empty, guiskin.customStyles[19]);
		}
		else if (page == 6)
		{
			GUI.DrawTexture(loginRect[22], boxBigMenu);
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(FindNewFriendsWindow), string.Empty, guiskin.customStyles[19]);
		}
		else if (page == 7)
		{
			GUI.DrawTexture(loginRect[22], boxBigMenu);
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(SelectAttackWindow), string.Empty, guiskin.customStyles[19]);
		}
		else if (page == 8)
		{
			GUI.DrawTexture(loginRect[22], boxBigMenu);
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(RankWindow), string.Empty, guiskin.customStyles[19]);
		}
		else if (page == 9)
		{
			TextShadowed(titleRect, "Registrati", guiskin.customStyles[17], textStyleColor[0]);
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(0);
			}
			GUI.SetNextControlName("username");
			TextShadowed(creaAccountRect[3], "username", guiskin.label, textStyleColor[1]);
			usernameInput = GUI.TextField(creaAccountRect[0], usernameInput, 32, guiskin.customStyles[2]);
			usernameInput = usernameInput.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
			GUI.SetNextControlName("email");
			TextShadowed(creaAccountRect[4], "e-mail", guiskin.label, textStyleColor[1]);
			user_email = GUI.TextField(creaAccountRect[1], user_email, 50, guiskin.customStyles[2]);
			user_email = user_email.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
			TextShadowed(creaAccountRect[5], "password", guiskin.label, textStyleColor[1]);
			GUI.SetNextControlName("password");
			user_password = GUI.PasswordField(creaAccountRect[2], user_password, '*', 50, guiskin.customStyles[2]);
			user_password = user_password.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
			GUI.DrawTexture(creaAccountRect[6], login[2]);
			if (GUI.Button(loginRect[5], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// Checks run in order: the address shape, then a username of at least 4
				// characters, then a password of at least 4.
				if (IsValid(user_email))
				{
					if (usernameInput.Length <= 3)
					{
						multiScript.Messaggio("Il tuo username deve contenere almeno 4 caratteri.");
						showPopup = true;
					}
					else if (user_password.Length <= 3)
					{
						multiScript.Messaggio("La password deve contenere almeno 4 caratteri.");
						showPopup = true;
					}
					else
					{
						zSystem.loginScript.SetCurrentUser(new string[] { user_email.ToLower(), usernameInput, user_password, "inApp", "0" });
						// Same login coroutine as page 2, with true passed for registration.
						StartCoroutine(multiScript.LoggingIn(true));
					}
				}
				else
				{
					multiScript.Messaggio("Inserisci un'e-mail valida.");
					showPopup = true;
				}
			}
			TextShadowed(loginRect[5], "conferma", guiskin.label, textStyleColor[2]);
		}
		else if (page == 10)
		{
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(SelectPowerWindow), string.Empty, guiskin.customStyles[19]);
		}
		else if (page == 11)
		{
			loginRect[30] = GUI.Window(2, loginRect[30], new GUI.WindowFunction(DefenseWindow), string.Empty, guiskin.customStyles[19]);
		}
		// The popup is drawn after the page window and the loading window last, so the loading
		// window covers both.
		if (showPopup)
		{
			popupWindowRect = GUI.Window(1, popupWindowRect, new GUI.WindowFunction(PopupWindow), string.Empty);
		}
		if (nGalvalix.isLoading)
		{
			// ModalWindow blocks input to every other window while isLoading is set.
			popupWindowRect = GUI.ModalWindow(0, popupWindowRect, new GUI.WindowFunction(loadWindows), string.Empty);
		}
	}

	/// <summary>
	/// Draws one ranking, friends or global, as a scrolling list with a tab for each; rows whose
	/// GetIo() is "1" use the other text styles.
	/// </summary>
	private void RankWindow(int windowID)
	{
		if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			// Zeroing the count on leaving makes the next visit read the row count again.
			nTotElement = 0;
			PageSwitcher(3);
		}
		TextShadowed(titleClassificaRect, "Classifica generale", guiskin.customStyles[17], textStyleColor[0]);
		// nTotElement is 0 both on first entry and for an empty list. In either case it is read
		// again from the ranking shown, so a list that fills in later appears without leaving
		// the page.
		if (nTotElement == 0)
		{
			nTotElement = globalRank ? multiScript.classifica.Count : multiScript.classificaAmici.Count;
		}
		// The selected tab is drawn with style 12 and its press is ignored; only the other tab
		// switches rankings, resets the scroll and reloads the row count.
		if (!globalRank)
		{
			GUI.Button(buttonRankRect[0], string.Empty, guiskin.customStyles[12]);
			TextShadowed(buttonRankRect[0], "Amici", guiskin.label, textStyleColor[1]);
			if (GUI.Button(buttonRankRect[1], string.Empty, guiskin.customStyles[13]))
			{
				soundSource.PlayOneShot(audioSound[0]);
				scrollPosition = Vector2.zero;
				globalRank = true;
				nTotElement = multiScript.classifica.Count;
			}
			TextShadowed(buttonRankRect[1], "Globale", guiskin.label, textStyleColor[1]);
		}
		else
		{
			if (GUI.Button(buttonRankRect[0], string.Empty, guiskin.customStyles[13]))
			{
				soundSource.PlayOneShot(audioSound[0]);
				scrollPosition = Vector2.zero;
				globalRank = false;
				nTotElement = multiScript.classificaAmici.Count;
			}
			TextShadowed(buttonRankRect[0], "Amici", guiskin.label, textStyleColor[1]);
			GUI.Button(buttonRankRect[1], string.Empty, guiskin.customStyles[12]);
			TextShadowed(buttonRankRect[1], "Globale", guiskin.label, textStyleColor[1]);
		}
		// The content is 4 percent plus one 12 percent row per entry: 10 rows at percHeight 10
		// give 40 + 1200 = 1240 pixels.
		float contentHeight = percHeight * 4f + constCalculate[1] * nTotElement;
		scrollPosition = GUI.BeginScrollView(scrollRect1, scrollPosition, new Rect(scrollRect1.x, scrollRect1.y, scrollRect1.width, contentHeight));
		if (nTotElement != 0)
		{
			for (int i = 0; i < nTotElement; i++)
			{
				string name = null;
				Texture2D avatarTexture = null;
				string point = null;
				string io = null;
				if (!globalRank)
				{
					name = CutLongName(multiScript.classificaAmici[i].GetName());
					avatarTexture = avatar[multiScript.classificaAmici[i].GetAvatar()];
					point = multiScript.classificaAmici[i].GetPoint();
					io = multiScript.classificaAmici[i].GetIo();
				}
				else
				{
					name = CutLongName(multiScript.classifica[i].GetName());
					avatarTexture = avatar[multiScript.classifica[i].GetAvatar()];
					point = multiScript.classifica[i].GetPoint();
					io = multiScript.classifica[i].GetIo();
				}
				int nameStyle = ((io != "1") ? 22 : 21);
				int pointStyle = ((io != "1") ? 3 : 35);
				// Rows start 5 percent below the panel top and step by constCalculate[1].
				Rect rowRect = new Rect(menuRiepilogoRect[1].x, loginRect[22].y + percHeight * 5f + constCalculate[1] * i, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
				GUI.Label(rowRect, name, guiskin.customStyles[nameStyle]);
				// The avatar is constCalculate[1] tall and starts constCalculate[2] above the row
				// centre, so it is vertically centred on the row.
				Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
				GUI.DrawTexture(avatarRect, avatarTexture);
				Rect pointRect = new Rect(menuRiepilogoRect[4].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[4].width, menuRiepilogoRect[4].height);
				GUI.Label(pointRect, point + " pt", guiskin.customStyles[pointStyle]);
			}
		}
		GUI.EndScrollView();
		// The border is drawn after the scroll view so rows scrolled under the panel edges are
		// framed on top.
		GUI.DrawTexture(loginRect[22], borderTexture);
	}

	/// <summary>
	/// Shows the player's games in three sections, each placed just below the last row of the one
	/// before: games awaiting the player's move, games awaiting the opponent, and finished games
	/// with a result icon.
	/// </summary>
	private void MenuWindow(int windowID)
	{
		if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			PageSwitcher(3);
		}
		int countTo = myGameTo.Count;
		int countFrom = myGameFrom.Count;
		int countEnded = myGameEnded.Count;
		// One row pitch per game plus two section headers, the divider and a 4 percent gap. At
		// percHeight 10 with 2, 1 and 3 games: 720 + 140 + 15 + 40 = 915.
		float contentHeight = countTo * constCalculate[1] + countFrom * constCalculate[1] + countEnded * constCalculate[1] + menuRiepilogoRect[0].height * 2f + menuRiepilogoRect[5].height + 4f * percHeight;
		scrollPosition = GUI.BeginScrollView(scrollRect1, scrollPosition, new Rect(scrollRect1.x, scrollRect1.y, scrollRect1.width, contentHeight));
		TextShadowed(menuRiepilogoRect[0], "in corso", guiskin.customStyles[20], textStyleColor[1]);
		float yMax = 0f;
		if (countTo != 0)
		{
			for (int i = 0; i < countTo; i++)
			{
				string nameEnemy = CutLongName(myGameTo[i].GetNameEnemy());
				Rect rowRect = new Rect(menuRiepilogoRect[1].x, menuRiepilogoRect[0].yMax + constCalculate[1] * i, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
				GUI.Label(rowRect, nameEnemy, guiskin.customStyles[22]);
				Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
				GUI.DrawTexture(avatarRect, myGameTo[i].GetAvatarEnemy());
				Rect turnRect = new Rect(menuRiepilogoRect[3].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[3].width, menuRiepilogoRect[3].height);
				// The turn button passes this game to SelezionaDifesa and remembers it in pDifesa
				// for DefenseWindow.
				if (GUI.Button(turnRect, string.Empty) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					pDifesa = myGameTo[i];
					multiScript.SelezionaDifesa(pDifesa);
				}
				TextShadowed(turnRect, "tocca a te", guiskin.customStyles[28], textStyleColor[0]);
				// yMax tracks the bottom of the last drawn row so the next section starts 4
				// percent below it.
				if (i + 1 == countTo)
				{
					yMax = rowRect.yMax;
				}
			}
		}
		else
		{
			// With no games in the first section, yMax is set 4 percent above the header bottom so
			// the next section's first row lands right under the header.
			yMax = menuRiepilogoRect[0].yMax - 4f * percHeight;
		}
		for (int j = 0; j < countFrom; j++)
		{
			string nameEnemy = CutLongName(myGameFrom[j].GetNameEnemy());
			Rect rowRect = new Rect(menuRiepilogoRect[1].x, yMax + percHeight * 4f + constCalculate[1] * j, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
			if (GUI.Button(rowRect, nameEnemy, guiskin.customStyles[23]))
			{
				soundSource.PlayOneShot(audioSound[0]);
				multiScript.RiepilogoAttacco(myGameFrom[j]);
			}
			Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
			GUI.DrawTexture(avatarRect, myGameFrom[j].GetAvatarEnemy());
			Rect stateRect = new Rect(menuRiepilogoRect[4].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[4].width, menuRiepilogoRect[4].height);
			GUI.Label(stateRect, "in attesa...", guiskin.customStyles[3]);
			if (j + 1 == countFrom)
			{
				yMax = rowRect.yMax;
			}
		}
		// The divider sits 4 percent below the last row drawn; when the second section is empty it
		// follows the first section or the header.
		float dividerY = yMax + 4f * percHeight;
		GUI.DrawTexture(new Rect(menuRiepilogoRect[5].x, dividerY, menuRiepilogoRect[5].width, menuRiepilogoRect[5].height), lineBarBlue);
		float endedHeaderY = dividerY + menuRiepilogoRect[5].height;
		TextShadowed(new Rect(menuRiepilogoRect[0].x, endedHeaderY, menuRiepilogoRect[0].width, menuRiepilogoRect[0].height), "completati", guiskin.customStyles[20], textStyleColor[1]);
		for (int k = 0; k < countEnded; k++)
		{
			string nameEnemy = CutLongName(myGameEnded[k].GetNameEnemy());
			bool won = false;
			// A game counts as won when its title is "w" and the player is GetUserTo, or its title
			// is "l" and the player is GetUserFrom; any other combination shows the losing icon.
			if (myGameEnded[k].GetTitle() == "w" && myGameEnded[k].GetUserTo() == nLogin.login_user)
			{
				won = true;
			}
			if (myGameEnded[k].GetTitle() == "l" && myGameEnded[k].GetUserFrom() == nLogin.login_user)
			{
				won = true;
			}
			Rect rowRect = new Rect(menuRiepilogoRect[1].x, endedHeaderY + menuRiepilogoRect[0].height + constCalculate[1] * k, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
			if (GUI.Button(rowRect, nameEnemy, guiskin.customStyles[21]))
			{
				soundSource.PlayOneShot(audioSound[0]);
				// The opponent's name is stored before RiepilogoFinite because DefenseWindow shows
				// nomeAmicoNotifica in its result text.
				multiScript.nomeAmicoNotifica = myGameEnded[k].GetNameEnemy();
				multiScript.RiepilogoFinite(myGameEnded[k], won);
			}
			Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
			GUI.DrawTexture(avatarRect, myGameEnded[k].GetAvatarEnemy());
			if (won)
			{
				GUI.DrawTexture(new Rect(menuRiepilogoRect[6].x, rowRect.center.y - percHeight * 3f, menuRiepilogoRect[6].width, menuRiepilogoRect[6].height), winIcon);
				Rect resultRect = new Rect(menuRiepilogoRect[7].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[7].width, menuRiepilogoRect[7].height);
				GUI.Label(resultRect, "Hai vinto!", guiskin.customStyles[25]);
			}
			else
			{
				GUI.DrawTexture(new Rect(menuRiepilogoRect[6].x, rowRect.center.y - percHeight * 3f, menuRiepilogoRect[6].width, menuRiepilogoRect[6].height), loseIcon);
				Rect resultRect = new Rect(menuRiepilogoRect[7].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[7].width, menuRiepilogoRect[7].height);
				GUI.Label(resultRect, "Hai perso", guiskin.customStyles[25]);
			}
		}
		GUI.EndScrollView();
		GUI.DrawTexture(loginRect[22], borderTexture);
		// This button starts the new-game flow on page 6 and is drawn outside the scroll view, so
		// it stays fixed.
		if (GUI.Button(loginRect[31], string.Empty, guiskin.customStyles[24]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			PageSwitcher(6);
		}
		TextShadowed(loginRect[31], "nuovo scherzo", guiskin.label, textStyleColor[2]);
	}

	/// <summary>
	/// Page 6 has two views: with a friend-list flag set it lists Facebook or in-app friends with a
	/// challenge button each; otherwise it is a search field with live suggestions and three
	/// buttons below them.
	/// </summary>
	private void FindNewFriendsWindow(int windowID)
	{
		if (facebookFriendList || telbetorFriendList)
		{
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// Back from a friend list clears both flags and returns to the search view without
				// changing page.
				telbetorFriendList = false;
				facebookFriendList = false;
			}
			int count = 0;
			if (!telbetorFriendList)
			{
				TextShadowed(titleRect, "Amici di Facebook", guiskin.customStyles[27], textStyleColor[1]);
				count = myFriendListFB.Count;
			}
			else
			{
				TextShadowed(titleRect, "Amici di Wack'Attack", guiskin.customStyles[27], textStyleColor[1]);
				count = myFriendList.Count;
			}
			// An empty list shows a prompt; the Facebook list also offers an invite button just
			// below the panel's middle.
			if (count == 0)
			{
				TextShadowed(loginRect[22], "Aggiungi amici per iniziare a giocare.", guiskin.label, textStyleColor[1]);
				if (!telbetorFriendList)
				{
					Rect inviteRect = new Rect(menuRiepilogoRect[1].x, loginRect[22].y + loginRect[22].height * 0.5f + menuRiepilogoRect[1].height, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
					if (GUI.Button(inviteRect, string.Empty) && !nGalvalix.isLoading && !showPopup)
					{
						GoogleAnalytics.Client.SendSocialHit("invite", "facebook", "/home");
						soundSource.PlayOneShot(audioSound[0]);
						zSystem.FacebookInvite(gameObject, "Sei sotto Wack’Attack! Ti sfido a una battaglia di scherzi! Scarica Wack’Attack, l’app di Wacko’s per iOS o Android e cercami con il nickname " + nLogin.currentUser.username + " . Ti aspetto!");
						// isLoading is set by the press itself and is not cleared in this class.
						nGalvalix.isLoading = true;
					}
					TextShadowed(inviteRect, "invita amici", guiskin.customStyles[28], textStyleColor[0]);
				}
			}
			else
			{
				float contentHeight = percHeight * 4f + constCalculate[1] * count;
				scrollPosition = GUI.BeginScrollView(scrollRect1, scrollPosition, new Rect(scrollRect1.x, scrollRect1.y, scrollRect1.width, contentHeight));
				for (int i = 0; i < count; i++)
				{
					string name = null;
					Texture2D avatarTexture = null;
					if (!telbetorFriendList)
					{
						name = myFriendListFB[i].GetName();
						avatarTexture = myFriendListFB[i].GetAvatar();
					}
					else
					{
						name = myFriendList[i].GetName();
						avatarTexture = avatar[myFriendList[i].GetAvatar()];
					}
					// Names that are null or empty are shown as "Wacker" and so never reach
					// CutLongName as null.
					if (string.IsNullOrEmpty(name))
					{
						name = "Wacker";
					}
					string shortName = CutLongName(name);
					Rect rowRect = new Rect(menuRiepilogoRect[1].x, loginRect[22].y + percHeight * 5f + constCalculate[1] * i, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
					GUI.Label(rowRect, shortName, guiskin.customStyles[22]);
					Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
					// Facebook friends show their picture at half size inside the avatarFBTexture
					// frame, with a 25 percent margin on each side; in-app friends show a stock
					// avatar by index.
					if (!telbetorFriendList)
					{
						GUI.DrawTexture(avatarRect, avatarFBTexture);
						GUI.DrawTexture(new Rect(avatarRect.x + avatarRect.width * 0.25f, avatarRect.y + avatarRect.height * 0.25f, avatarRect.width * 0.5f, avatarRect.height * 0.5f), avatarTexture);
					}
					else
					{
						GUI.DrawTexture(avatarRect, avatarTexture);
					}
					Rect challengeRect = new Rect(menuRiepilogoRect[3].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[3].width, menuRiepilogoRect[3].height);
					if (GUI.Button(challengeRect, string.Empty) && !nGalvalix.isLoading && !showPopup)
					{
						soundSource.PlayOneShot(audioSound[0]);
						if (!telbetorFriendList)
						{
							multiScript.VaiInPartita(myFriendListFB[i]);
						}
						else
						{
							multiScript.VaiInPartita(myFriendList[i]);
						}
					}
					TextShadowed(challengeRect, "sfida", guiskin.customStyles[28], textStyleColor[0]);
				}
				if (!telbetorFriendList)
				{
					// The invite row takes the slot right after the last friend; the content
					// height leaves room for only count rows plus 4 percent.
					Rect inviteRect = new Rect(menuRiepilogoRect[1].x, loginRect[22].y + percHeight * 5f + constCalculate[1] * count, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
					if (GUI.Button(inviteRect, string.Empty) && !nGalvalix.isLoading && !showPopup)
					{
						soundSource.PlayOneShot(audioSound[0]);
						zSystem.FacebookInvite(gameObject, "Sei sotto Wack’Attack! Ti sfido a una battaglia di scherzi! Scarica Wack’Attack, l’app di Wacko’s per iOS o Android e cercami con il nickname " + nLogin.currentUser.username + " . Ti aspetto!");
						nGalvalix.isLoading = true;
					}
					TextShadowed(inviteRect, "invita amici", guiskin.customStyles[28], textStyleColor[0]);
				}
				GUI.EndScrollView();
			}
		}
		else
		{
			TextShadowed(titleRect, "Cerca avversario", guiskin.customStyles[27], textStyleColor[1]);
			if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(5);
			}
			// A suggestion request starts when the text is at least 3 characters and its length
			// differs from the last request's; edits that keep the length the same start none.
			if (len != findFriendInput.Length && findFriendInput.Length > 2 && !nGalvalix.isLoading)
			{
				len = findFriendInput.Length;
				StartCoroutine(nGalvalix.FriendsSuggest(findFriendInput));
				nosuggest = false;
			}
			if (findFriendInput.Length < 3)
			{
				nosuggest = true;
			}
			int suggestCount = 0;
			if (!nosuggest)
			{
				// friendsSuggest is two-dimensional, so Length counts every cell; dividing by 3
				// gives the row count for three columns, e.g. 15 cells give 5 rows.
				suggestCount = nGalvalix.friendsSuggest.Length / 3;
			}
			// The content covers the search field, 4 percent, one row per suggestion, and the 16
			// percent plus three button heights of the button group.
			scrollPosition = GUI.BeginScrollView(scrollRect1, scrollPosition, new Rect(scrollRect1.x, scrollRect1.y, scrollRect1.width, loginRect[32].yMax + percHeight * 4f + constCalculate[1] * suggestCount + findButtonRect[3].yMax - findButtonRect[1].y));
			findFriendInput = GUI.TextField(loginRect[32], findFriendInput, 32, guiskin.customStyles[29]);
			findFriendInput = findFriendInput.Replace(Environment.NewLine, string.Empty).Replace(" ", string.Empty);
			GUI.DrawTexture(lenteRect, lenteIcon);
			for (int j = 0; j < suggestCount; j++)
			{
				string shortName = CutLongName(nGalvalix.friendsSuggest[j, 1].ToString());
				// Column 2 is parsed as an avatar index; int.Parse throws FormatException when the
				// value is not a whole number.
				Texture2D avatarTexture = avatar[int.Parse(nGalvalix.friendsSuggest[j, 2])];
				Rect rowRect = new Rect(menuRiepilogoRect[1].x, loginRect[32].yMax + percHeight * 4f + constCalculate[1] * j, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
				GUI.Label(rowRect, shortName, guiskin.customStyles[22]);
				Rect avatarRect = new Rect(menuRiepilogoRect[2].x, rowRect.center.y - constCalculate[2], menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);
				GUI.DrawTexture(avatarRect, avatarTexture);
				Rect challengeRect = new Rect(menuRiepilogoRect[3].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[3].width, menuRiepilogoRect[3].height);
				if (GUI.Button(challengeRect, string.Empty) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					multiScript.AggiuntaAmico(nGalvalix.friendsSuggest[j, 0], nGalvalix.friendsSuggest[j, 1], nGalvalix.friendsSuggest[j, 2]);
				}
				TextShadowed(challengeRect, "sfida", guiskin.customStyles[28], textStyleColor[0]);
			}
			if (!nosuggest)
			{
				// The group starts 8 percent below where the suggestions end: findButtonRect[3].y
				// minus findButtonRect[2].yMax is 16p + 2h - (8p + 2h). Its height of 16 percent
				// plus three button heights fits all three buttons.
				findButtonRect[0] = new Rect(0f, loginRect[32].yMax + constCalculate[1] * suggestCount + findButtonRect[3].y - findButtonRect[2].yMax, Screen.width, findButtonRect[3].yMax - findButtonRect[1].y);
			}
			else
			{
				findButtonRect[0] = new Rect(0f, loginRect[32].yMax + findButtonRect[3].y - findButtonRect[2].yMax, Screen.width, findButtonRect[3].yMax - findButtonRect[1].y);
			}
			GUI.BeginGroup(findButtonRect[0]);
			if (GUI.Button(findButtonRect[1], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// The Facebook friend list is only requested when the current user's social field
				// contains "facebook"; otherwise a message is queued instead.
				if (nLogin.currentUser.social.Contains("facebook"))
				{
					findFriendInput = string.Empty;
					nGalvalix.isLoading = true;
					zSystem.FacebookFriendsList(gameObject, 20);
					facebookFriendList = true;
				}
				else
				{
					multiScript.Messaggio("Effettua il login con Facebook per visualizzare i tuoi amici.");
				}
			}
			TextShadowed(findButtonRect[1], "amici di Facebook", guiskin.label, textStyleColor[2]);
			if (GUI.Button(findButtonRect[2], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				findFriendInput = string.Empty;
				// Sets the flag at once, so the in-app list view shows while RecuperaAmici is
				// still running.
				StartCoroutine(ReadFre());
				telbetorFriendList = true;
			}
			TextShadowed(findButtonRect[2], "amici di Wack'Attack", guiskin.label, textStyleColor[2]);
			if (GUI.Button(findButtonRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				findFriendInput = string.Empty;
				multiScript.AvversarioCasuale();
			}
			TextShadowed(findButtonRect[3], "avversario casuale", guiskin.label, textStyleColor[2]);
			GUI.EndGroup();
			GUI.EndScrollView();
		}
		// Drawn on top of both views to frame the panel.
		GUI.DrawTexture(loginRect[22], borderTexture);
	}

	/// <summary>
	/// Lists the weapons with their remaining strength; choosing one with strength above 0 stores
	/// its index in both selectAttackType and multiScript.carta and opens the power page.
	/// </summary>
	private void SelectAttackWindow(int windowID)
	{
		if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			PageSwitcher(6);
		}
		TextShadowed(titleRect, "Scegli tra le tue armi", guiskin.customStyles[17], textStyleColor[0]);
		// One row per weapon plus the header and a 4 percent gap.
		float contentHeight = attacksName.Length * constCalculate[1] + selectAttackRect[0].height + percHeight * 4f;
		scrollPosition = GUI.BeginScrollView(scrollRect1, scrollPosition, new Rect(scrollRect1.x, scrollRect1.y, scrollRect1.width, contentHeight));
		TextShadowed(selectAttackRect[0], "armi di attacco sbloccate", guiskin.label, textStyleColor[1]);
		for (int i = 0; i < attacksName.Length; i++)
		{
			Rect rowRect = new Rect(menuRiepilogoRect[1].x, selectAttackRect[0].yMax + constCalculate[1] * i, menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);
			if (GUI.Button(rowRect, attacksName[i], guiskin.customStyles[22]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// Strength 0 or less refuses the choice with a message and stays on the page.
				if (multiScript.forzaCartaCollector[i] <= 0)
				{
					multiScript.Messaggio("Forza esaurita! Scegli un'altra card!");
				}
				else
				{
					selectAttackType = i;
					multiScript.carta = selectAttackType;
					PageSwitcher(10);
				}
			}
			// The 11 percent icon starts 5.5 percent above the row centre, so it is vertically
			// centred.
			Rect iconRect = new Rect(selectAttackRect[1].x, rowRect.center.y - percHeight * 5.5f, selectAttackRect[1].width, selectAttackRect[1].height);
			GUI.DrawTexture(iconRect, attackIcon[i]);
			Rect strengthRect = new Rect(menuRiepilogoRect[4].x, rowRect.center.y - percHeight * 2.5f, menuRiepilogoRect[4].width, menuRiepilogoRect[4].height);
			GUI.Label(strengthRect, "Forza", guiskin.customStyles[26]);
			// The caption and the number share one rectangle; style 36 carries right and bottom
			// padding so the two texts sit apart.
			GUI.Label(strengthRect, multiScript.forzaCartaCollector[i].ToString(), guiskin.customStyles[36]);
		}
		GUI.EndScrollView();
		GUI.DrawTexture(loginRect[22], borderTexture);
	}

	/// <summary>
	/// Lets the player choose an attack power between 1 and the chosen card's strength, then starts
	/// Attacca against multiScript.idAvversarioNuovoAttacco and logs the choice.
	/// </summary>
	private void SelectPowerWindow(int windowID)
	{
		if (GUI.Button(loginRect[9], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			PageSwitcher(7);
		}
		TextShadowed(titleRect, "Scegli la potenza del tuo attacco", guiskin.customStyles[17], textStyleColor[0]);
		GUI.DrawTexture(selectPowerRect[0], attackIcon[selectAttackType]);
		// The slider's upper bound is the strength of multiScript.carta, the same index stored
		// with selectAttackType, so icon and limit refer to one card.
		hSliderValue = GUI.HorizontalSlider(selectPowerRect[1], hSliderValue, 1f, multiScript.forzaCartaCollector[multiScript.carta]);
		GUI.DrawTexture(selectPowerRect[3], login[2]);
		// The shown value is rounded up, as is the value sent: a slider at 2.01 shows and sends 3.
		TextShadowed(selectPowerRect[2], Mathf.CeilToInt(hSliderValue).ToString(), guiskin.customStyles[10], textStyleColor[0]);
		if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
		{
			soundSource.PlayOneShot(audioSound[0]);
			multiScript.forzaCarta = Mathf.CeilToInt(hSliderValue);
			StartCoroutine(multiScript.Attacca(multiScript.idAvversarioNuovoAttacco));
			// The event label joins card index and power, so card 2 at power 3 is logged as "2:3".
			GoogleAnalytics.Client.SendEventHit("WackAttack", "Attack", multiScript.carta + ":" + multiScript.forzaCarta, 200);
		}
		TextShadowed(loginRect[4], "Wack'Attack", guiskin.label, textStyleColor[2]);
	}

	/// <summary>
	/// Shows an attack summary in one of three layouts: open and awaiting the player's answer, open
	/// and waiting for the opponent, or finished with a win or loss and a share button.
	/// </summary>
	private void DefenseWindow(int windowID)
	{
		// The title drawn here is the value the branches below stored on the previous event;
		// PageSwitcher empties it, so the first event after entering this page draws an empty
		// title.
		TextShadowed(titleRect, gameTitleRiassunto, guiskin.customStyles[27], textStyleColor[1]);
		// Both icons are chosen by the opponent's card id in datiAvversario[0], and
		// datiAvversario[1] is shown as the power value.
		GUI.DrawTexture(defenseRect[3], defenseIcon[multiScript.datiAvversario[0]]);
		GUI.DrawTexture(defenseRect[4], attackIcon[multiScript.datiAvversario[0]]);
		GUI.DrawTexture(defenseRect[2], vsIcon);
		GUI.DrawTexture(defenseRect[5], powerIcon);
		GUI.Label(defenseRect[6], multiScript.datiAvversario[1].ToString(), guiskin.customStyles[32]);
		Rect messageRect = new Rect();
		if (gameStateOpen)
		{
			messageRect = defenseRect[7];
			if (!gameStateWaitOtherPlayer)
			{
				gameTitleRiassunto = "Sei stato\nWack'Attaccato!";
				// gameStateDefense decides whether the first button defends through
				// RispondiAttacco(pDifesa, false) or only goes back to the game list to defer the
				// defence.
				if (gameStateDefense)
				{
					messageGameState = "Premi difenditi!";
					messageButtonGameState = "Difenditi";
					if (GUI.Button(defenseRect[8], string.Empty, guiskin.customStyles[34]) && !nGalvalix.isLoading && !showPopup)
					{
						soundSource.PlayOneShot(audioSound[0]);
						multiScript.RispondiAttacco(pDifesa, false);
					}
				}
				else
				{
					messageGameState = "Non hai abbastanza forza!\nAbboandona o rimanda la difesa";
					messageButtonGameState = "Rimanda";
					if (GUI.Button(defenseRect[8], string.Empty, guiskin.customStyles[34]) && !nGalvalix.isLoading && !showPopup)
					{
						soundSource.PlayOneShot(audioSound[0]);
						PageSwitcher(5);
					}
				}
				TextShadowed(defenseRect[8], messageButtonGameState, guiskin.label, textStyleColor[3]);
				// Giving up calls RispondiAttacco with true, whether or not the player could
				// defend.
				if (GUI.Button(defenseRect[9], string.Empty, guiskin.customStyles[33]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					multiScript.RispondiAttacco(pDifesa, true);
				}
				TextShadowed(defenseRect[9], "Abbandona", guiskin.label, textStyleColor[2]);
				// The help button flips the shared open flag, which PageSwitcher clears on
				// leaving.
				if (GUI.Button(defenseRect[0], string.Empty, guiskin.customStyles[30]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					open = !open;
				}
				if (open)
				{
					GUI.Label(defenseRect[1], "Scegli RIMANDA per cercare un'altra card di difesa e accumulare nuova forza.", guiskin.customStyles[31]);
				}
			}
			else
			{
				gameTitleRiassunto = "Il tuo Wack'Attack";
				messageGameState = "In attesa dell'avversario";
				TextShadowed(defenseRect[7], messageGameState, guiskin.customStyles[27], textStyleColor[1]);
				if (GUI.Button(defenseRect[10], string.Empty, guiskin.customStyles[34]) && !nGalvalix.isLoading && !showPopup)
				{
					soundSource.PlayOneShot(audioSound[0]);
					PageSwitcher(5);
				}
				TextShadowed(defenseRect[10], "Continua", guiskin.label, textStyleColor[3]);
			}
		}
		else
		{
			// Finished games pick title and message from gameStateCloseWin and the opponent name
			// stored in nomeAmicoNotifica.
			if (gameStateCloseWin)
			{
				gameTitleRiassunto = "Bravo, Wacker!";
				messageGameState = "Hai Vinto contro " + multiScript.nomeAmicoNotifica + "!";
			}
			else
			{
				gameTitleRiassunto = "Nooo!";
				messageGameState = "Hai perso contro " + multiScript.nomeAmicoNotifica + "!";
			}
			messageRect = shareButton[1];
			GUI.DrawTexture(shareButton[0], login[2]);
			if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				PageSwitcher(5);
			}
			TextShadowed(loginRect[4], "continua", guiskin.label, textStyleColor[2]);
			if (GUI.Button(loginRect[5], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading && !showPopup)
			{
				soundSource.PlayOneShot(audioSound[0]);
				string shareTitle = "Disfatta a Wack’Attack";
				string shareText = "Ho perso contro " + multiScript.nomeAmicoNotifica + " . Se anche tu vuoi giocare, scarica Wack’Attack per iOS e Android e cercami con il nickname " + nLogin.currentUser.username + ". http://qr.studio.example/wackattack/";
				// The loss texts are the default and are replaced only when the game was won.
				if (gameStateCloseWin)
				{
					shareTitle = "Ho vinto a Wack’Attack!";
					shareText = " Ho sconfitto " + multiScript.nomeAmicoNotifica + ". Se anche tu vuoi sfidarmi, scarica Wack’Attack per iOS e Android e cercami con il nickname " + nLogin.currentUser.username + ". http://qr.studio.example/wackattack/";
				}
				zSystem.FacebookShare(gameObject, "qr.studio.example/wackattack", shareTitle, "Gioca con Wacko's!", shareText, "http://qr.studio.example/wackattack/FB_share_app_2.png");
			}
			TextShadowed(loginRect[5], "condividi", guiskin.label, textStyleColor[2]);
		}
		TextShadowed(messageRect, messageGameState, guiskin.customStyles[27], textStyleColor[1]);
	}

	/// <summary>
	/// Popup with a message and either one action button, or, in quit mode, buttons to quit or
	/// cancel. Its buttons check only isLoading, because showPopup is always set while it is drawn.
	/// </summary>
	private void PopupWindow(int windowID)
	{
		// Keeps the popup above the page window that shares the screen.
		GUI.BringWindowToFront(1);
		GUI.Box(popupRect[0], string.Empty, guiskin.customStyles[18]);
		TextShadowed(popupRect[0], popupMessage[0], guiskin.box, textStyleColor[1]);
		if (!closeGame)
		{
			if (GUI.Button(popupRect[1], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// The single button calls Riprova, which is expected to manage the popup from
				// there; when fbFail is set it just closes the popup and clears the flag.
				if (!fbFail)
				{
					multiScript.Riprova();
				}
				else
				{
					fbFail = false;
					showPopup = false;
				}
			}
			TextShadowed(popupRect[1], popupMessage[1], guiskin.label, textStyleColor[2]);
		}
		else
		{
			if (GUI.Button(popupRect[2], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading)
			{
				soundSource.PlayOneShot(audioSound[0]);
				Application.Quit();
			}
			TextShadowed(popupRect[2], "chiudi", guiskin.label, textStyleColor[2]);
			if (GUI.Button(popupRect[3], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading)
			{
				soundSource.PlayOneShot(audioSound[0]);
				// Cancelling leaves quit mode as well as closing the popup, so the next popup
				// shows its normal single button.
				closeGame = false;
				showPopup = false;
			}
			TextShadowed(popupRect[3], "annulla", guiskin.label, textStyleColor[2]);
		}
	}

	/// <summary>
	/// Draws the loading overlay: the full-screen picture once bigLoad is set, otherwise a spinner
	/// turned by rotAngle with a label under it.
	/// </summary>
	private void loadWindows(int windowID)
	{
		if (bigLoad)
		{
			GUI.DrawTexture(allScreenRect, bigLoadTexture);
			return;
		}
		// GUI drawing is rotated around the screen centre for the spinner only, and rotated back
		// so the label is drawn upright.
		GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);
		GUI.DrawTexture(loadRect, loadTexture);
		GUIUtility.RotateAroundPivot(-rotAngle, pivotPoint);
		GUI.Label(loadRectText, "caricamento...");
	}

	/// <summary>
	/// Runs per-page entry work, then resets the state shared by all pages and stores setPage last;
	/// values with no case get only the blue background and the shared resets.
	/// </summary>
	public void PageSwitcher(int setPage)
	{
		switch (setPage)
		{
			// Going back to the login choices clears the credential fields and shows the loading
			// window until BackHome's logout finishes.
			case 0:
			{
				background = backgroundBlue;
				nGalvalix.isLoading = true;
				usernameInput = string.Empty;
				user_email = string.Empty;
				user_password = string.Empty;
				StartCoroutine(BackHome());
				break;
			}
			case 1:
			{
				background = backgroundBlue;
				break;
			}
			case 2:
			{
				background = backgroundBlue;
				break;
			}
			// Entering home collapses the drop-down and recounts owned cards from preferences.
			case 3:
			{
				background = backgroundBlue;
				loginRect[10].height = 0f;
				loginRect[10].width = 0f;
				open = false;
				ownedCards = GetCards();
				break;
			}
			case 4:
			{
				background = backgroundBlue;
				selectAvatar = 0;
				usernameInput = nLogin.currentUser.username;
				break;
			}
			// Entering the game list clears the search text and reloads games through ReadMsg.
			case 5:
			{
				background = backgroundYellow;
				findFriendInput = string.Empty;
				StartCoroutine(ReadMsg());
				break;
			}
			case 6:
			{
				background = backgroundYellow;
				break;
			}
			case 7:
			{
				background = backgroundBlue;
				break;
			}
			case 8:
			{
				background = backgroundBlue;
				globalRank = false;
				break;
			}
			case 9:
			{
				background = backgroundBlue;
				break;
			}
			case 10:
			{
				background = backgroundBlue;
				break;
			}
			// Entering page 11 clears both friend-list flags so page 6 later opens in its search
			// view.
			case 11:
			{
				background = backgroundYellow;
				facebookFriendList = false;
				telbetorFriendList = false;
				break;
			}
			default:
			{
				background = backgroundBlue;
				break;
			}
		}
		// These resets run for every page so menu toggles, summary title, slider value and scroll
		// offset never leak between pages.
		open = false;
		gameTitleRiassunto = string.Empty;
		hSliderValue = 1f;
		scrollPosition = Vector2.zero;
		page = setPage;
	}

	/// <summary>
	/// Draws text with a one-pixel outline: four copies in the shadow colour offset diagonally by
	/// one pixel, then the text in the style's own colour on top.
	/// </summary>
	private void TextShadowed(Rect pos, string text, GUIStyle styleTmp, Color shadow)
	{
		// The style is a shared skin object, so its text colour is saved before the shadow passes
		// and restored before the final label.
		Color color = styleTmp.normal.textColor;
		styleTmp.normal.textColor = shadow;
		GUI.Label(new Rect(pos.x - 1f, pos.y - 1f, pos.width, pos.height), text, styleTmp);
		GUI.Label(new Rect(pos.x + 1f, pos.y + 1f, pos.width, pos.height), text, styleTmp);
		GUI.Label(new Rect(pos.x - 1f, pos.y + 1f, pos.width, pos.height), text, styleTmp);
		GUI.Label(new Rect(pos.x + 1f, pos.y - 1f, pos.width, pos.height), text, styleTmp);
		styleTmp.normal.textColor = color;
		GUI.Label(pos, text, styleTmp);
	}

	/// <summary>
	/// Maps the two flags to volume and toggle style: music on plays at 0.5 and sound effects at 1,
	/// off sets the volume to 0; style 15 marks on and 16 off.
	/// </summary>
	private void AudioGameStyle()
	{
		if (musicEffect)
		{
			musicButtonStyle = 15;
			musicSource.volume = 0.5f;
		}
		else
		{
			musicButtonStyle = 16;
			musicSource.volume = 0f;
		}
		if (soundEffect)
		{
			soundButtonStyle = 15;
			soundSource.volume = 1f;
		}
		else
		{
			soundButtonStyle = 16;
			soundSource.volume = 0f;
		}
	}

	/// <summary>
	/// Names of 22 characters or more become their first 18 followed by "...", which is 21
	/// characters; a 25-character name becomes 21, and names of 21 or fewer pass unchanged.
	/// </summary>
	private string CutLongName(string namePlayer)
	{
		if (namePlayer.Length >= 22)
		{
			namePlayer = namePlayer.Substring(0, 18) + "...";
		}
		return namePlayer;
	}

	/// <summary>
	/// ReadFre and ReadMsg run MultiWackAttack's coroutines on this component, so they run on this
	/// object and end with it.
	/// </summary>
	private IEnumerator ReadFre()
	{
		yield return StartCoroutine(multiScript.RecuperaAmici());
	}

	private IEnumerator ReadMsg()
	{
		yield return StartCoroutine(multiScript.RecuperaPartite(true));
	}

	/// <summary>
	/// Waits for Logout to finish before clearing isLoading, so the loading window stays up for the
	/// whole logout.
	/// </summary>
	private IEnumerator BackHome()
	{
		yield return StartCoroutine(multiScript.Logout());
		nGalvalix.isLoading = false;
	}

	private bool IsValid(string email)
	{
		if ((new Regex("\\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\\.[A-Z]{2,4}\\b", RegexOptions.IgnoreCase)).Matches(email).Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Flips open, then over eleven end-of-frame steps sets the drop-down to 0, 10, up to 100
	/// percent of its full size when opening, or from 100 down to 0 when closing.
	/// </summary>
	private IEnumerator OpenMenu()
	{
		open = !open;
		int i = 0;
		while (i <= 10)
		{
			yield return new WaitForEndOfFrame();
			// open is read at each step, so a second press mid-animation turns the remaining steps
			// in the other direction.
			if (open)
			{
				loginRect[10].height = menuHeight * i * 0.1f;
				loginRect[10].width = menuWidth * i * 0.1f;
			}
			else
			{
				loginRect[10].height = menuHeight * (10 - i) * 0.1f;
				loginRect[10].width = menuWidth * (10 - i) * 0.1f;
			}
			i++;
		}
	}
}
