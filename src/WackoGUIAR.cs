/*
 * Builds and draws a two-tab leaderboard screen with Unity's immediate-mode GUI. Awake computes
 * every rectangle, padding and font size from one percent of screen height and writes them into
 * the shared skin. Update advances the spinner angle and turns touch drags into scrolling. Each
 * OnGUI pass draws the background and the ranking window, then the popup while showPopup is set,
 * then a modal loading window while nGalvalix.isLoading holds. Rows come from the two lists on
 * guiController, and nTotElement decides how many rows are drawn and how tall the scroll content
 * is. Disabling the component hides the screen, and OnEnable resets the tab and scroll for the
 * next showing.
 */
using UnityEngine;

/// <summary>
/// Leaderboard screen drawn with IMGUI. It switches between the friends list and the global list,
/// shows a back button and a dismissable popup, and overlays a modal spinner while nGalvalix.isLoading
/// is true. All layout is sized from screen height, so it scales with the device.
/// </summary>
public class WackoGUIAR : MonoBehaviour
{
    /* public variables */
    public Texture2D backgroundBlue;
    /// <summary>
    /// Spinner image drawn by loadWindows, turned by rotAngle around the screen centre.
    /// </summary>
    public Texture2D loadTexture;
    /// <summary>
    /// Awake replaces any assigned texture with a new 1x1 black pixel at half alpha, which becomes
    /// the window background and dims the screen behind the popup and the loading window.
    /// </summary>
    public Texture2D black;

    public Texture2D boxBigMenu, borderTexture;
    /// <summary>
    /// Indexed directly by each row's GetAvatar() value, so it needs an entry for every avatar
    /// number the lists can hold.
    /// </summary>
    public Texture2D[] avatar;
    public GUISkin guiskin;

    /// <summary>
    /// Shadow colours for TextShadowed: index 0 is used for the title, 1 for tab labels and the
    /// popup body, and 2 for the popup button text.
    /// </summary>
    public Color[] textStyleColor;

    public SystemaScript zSystem;
    public NetworkGalvalixBased nGalvalix;

    /// <summary>
    /// Index 0 is the popup body and index 1 the close button caption. Awake replaces this with a
    /// new two-element array, so both must be filled after Awake runs.
    /// </summary>
    public string[] popupMessage;
    /// <summary>
    /// While true, OnGUI draws the popup window and the back button ignores clicks. Closing the
    /// popup clears it and disables the whole screen.
    /// </summary>
    public bool showPopup;
    public string stringSceneName;

    /* private variables */
    private Rect bgRect, loadRect, loadRectText, scrollRect, popupWindowRect,
                titleClassificaRect;
    /// <summary>
    /// loginRect[4] is the back button, [5] the full-screen ranking window and [6] the framed
    /// panel. Entries 0 to 3 serve as size references for the popup and the row layout.
    /// </summary>
    private Rect[] loginRect, popupRect, menuRiepilogoRect, buttonRankRect;

    private guiController guiController;
    /// <summary>
    /// [0] is the spinner size (20% of height) and [1] the row pitch and avatar size (12% of
    /// height). At a height of 1080 that gives 216 and 129.6 pixels.
    /// </summary>
    private float[] constCalculate;
    /// <summary>
    /// Degrees of spinner rotation. It grows only while loading and drops back to zero otherwise.
    /// </summary>
    private float rotAngle, borderFix, percHeight;
    private Vector2 pivotPoint;
    private bool globalRank;
    private Vector2 scrollPosition;
    /// <summary>
    /// Number of rows drawn, from the list of the active tab. Zero means it has not been read yet,
    /// and RankWindow fills it in on its next call.
    /// </summary>
    private int fontNormal, fontBig, fontSmall, nTotElement;

    // Initialization
    void Awake()
    {
        popupMessage = new string[2];
        // This needs a scene object named exactly "zSystem" carrying a SystemaScript. Start reads
        // nGalvalix from it, so that lookup fails if the object is missing.
        zSystem = GameObject.Find("zSystem").GetComponent<SystemaScript>();

        guiController = GetComponent<guiController>();

        // Every size below scales from this value, so the layout follows screen height. At a
        // 1920x1080 screen it is 10.8 pixels.
        percHeight = Screen.height * 0.01f;
        constCalculate = new float[2];
        constCalculate[0] = percHeight * 20f;
        constCalculate[1] = percHeight * 12f;

        // Full-screen rect shared by the popup and the loading window. Both write it back from
        // their GUI.Window return value, so they stay the same size.
        popupWindowRect = new Rect(0, 0, Screen.width, Screen.height);

        black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        black.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));
        black.Apply();

        // Screen centre, which the spinner turns around. loadRect is centred on the same point, so
        // the image spins in place.
        pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        borderFix = 2f * percHeight;

        /* resize backgroundTexture to square screen */
        bgRect = new Rect((Screen.width - Screen.height) * 0.5f, 0, Screen.height, Screen.height);

        /* load screen */
        loadRect = new Rect((Screen.width - constCalculate[0]) * 0.5f, (Screen.height - constCalculate[0]) * 0.5f, constCalculate[0], constCalculate[0]);
        loadRectText = new Rect((Screen.width - constCalculate[0]) * 0.5f, (Screen.height - constCalculate[0]) * 0.65f, constCalculate[0], constCalculate[0]);

        /* area elements rect */
        loginRect = new Rect[7];
        // Centred box 45% of height wide and tall, starting 56% down. The popup borrows its width
        // and x position.
        loginRect[0] = new Rect((Screen.width - percHeight * 45f) * 0.5f,//vx
                                percHeight * 56f, //vy
                            percHeight * 45f,//width
                            percHeight * 45f);//height

        //logo
        float logoWidth = 35f;
        loginRect[1] = new Rect((Screen.width - percHeight * logoWidth) * 0.5f,
                                loginRect[0].center.y - percHeight * logoWidth * 0.25f * 1.5f - 1f * percHeight,
                                percHeight * logoWidth,
                                percHeight * logoWidth * 0.25f);

        //username label
        loginRect[2] = new Rect((Screen.width - percHeight * logoWidth) * 0.5f,
                                loginRect[0].center.y - loginRect[1].height * 0.5f,
                                loginRect[1].width, loginRect[1].height);

        //password label
        loginRect[3] = new Rect((Screen.width - percHeight * logoWidth) * 0.5f,
                                loginRect[2].yMax + 1f * percHeight,
                                loginRect[1].width, loginRect[1].height);
        /* Area elements rect */
        loginRect[4] = new Rect(Screen.width - percHeight * 7f - borderFix, borderFix,
                            percHeight * 7f,
                            percHeight * 7f);
        // Window rect that covers the whole screen, so coordinates inside RankWindow match screen
        // coordinates.
        loginRect[5] = new Rect(0f, 0f, Screen.width, Screen.height);

        //big menu rank
        loginRect[6] = new Rect(Screen.width * 0.5f - percHeight * 33f,
                            loginRect[4].yMax + borderFix,
                            percHeight * 66f,
                            percHeight * 87f);

        popupRect = new Rect[2];
        // Popup body: same width as loginRect[0], half its height, centred on the middle of the
        // screen. At 1080 height it is 243 tall at y 418.5.
        popupRect[0] = new Rect(loginRect[0].x,
                            percHeight * 50f - loginRect[0].height * 0.5f * 0.5f,
                            loginRect[0].width, loginRect[0].height * 0.5f);

        // The close button overlaps the bottom quarter of the popup body. With a 94.5-pixel button
        // height it starts at 661.5 - 70.875 = 590.625.
        popupRect[1] = new Rect(loginRect[3].x,
                            popupRect[0].yMax - loginRect[3].height * 0.75f,
                            loginRect[3].width, loginRect[3].height);

        menuRiepilogoRect = new Rect[8];
        menuRiepilogoRect[0] = new Rect(loginRect[5].width * 0.5f - percHeight * 24, loginRect[6].height * 0.2f,
                                        percHeight * 48, percHeight * 7);

        // Row slot for a name. It keeps the 48%-of-height width of menuRiepilogoRect[0], is
        // centred horizontally, and its y is set per row in RankWindow.
        menuRiepilogoRect[1] = new Rect(loginRect[5].width * 0.5f - menuRiepilogoRect[0].width * 0.5f, 0,
                                        menuRiepilogoRect[0].width, percHeight * 8);
        // Avatar square at the left edge of the name slot, sized by the row pitch.
        menuRiepilogoRect[2] = new Rect(menuRiepilogoRect[1].x, 0,
                                        constCalculate[1], constCalculate[1]);
        // Points strip, 95% as wide as the name slot and centred on it. RankWindow uses only its
        // x, width and height, and recomputes y per row.
        menuRiepilogoRect[3] = new Rect(menuRiepilogoRect[1].center.x - menuRiepilogoRect[1].width * 0.95f * 0.5f, menuRiepilogoRect[1].center.y - percHeight * 2.5f,
                                        menuRiepilogoRect[1].width * 0.95f, percHeight * 5);

        // Scroll area spanning the full screen width and inset into the panel's height.
        scrollRect = new Rect(0f, loginRect[6].y + 1.3f * percHeight, Screen.width, loginRect[6].height - percHeight * 2.8f);
        titleClassificaRect = new Rect(Screen.width * 0.15f, 0, Screen.width * 0.7f, percHeight * 7.5f);

        buttonRankRect = new Rect[2];
        // The two tabs sit side by side around the panel's centre line, with a gap of 0.24% of
        // height between them. They rise 6% above the panel top and overlap it by 1%.
        buttonRankRect[0] = new Rect(loginRect[6].center.x - percHeight * 20.12f, loginRect[6].y - percHeight * 6,
                                percHeight * 20, percHeight * 7);
        buttonRankRect[1] = new Rect(loginRect[6].center.x + percHeight * 0.12f, buttonRankRect[0].y,
                                buttonRankRect[0].width, buttonRankRect[0].height);

        /* Style modifier */
        /* Horizontal slider */
        guiskin.horizontalSliderThumb.fixedHeight = Mathf.FloorToInt(percHeight * 10f);
        guiskin.horizontalSliderThumb.fixedWidth = Mathf.FloorToInt(percHeight * 10f);

        /* Orario label alignment */
        guiskin.customStyles[2].padding = new RectOffset(Mathf.CeilToInt(percHeight * 1.5f), Mathf.CeilToInt(percHeight * 1.5f), 0, 0);

        /* Rank Player label padding */
        guiskin.customStyles[18].padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f),
                                                            Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f));
        guiskin.box.padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f),
                                                    Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f));

        /* Rank Player name label padding */
        guiskin.customStyles[21].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);
        guiskin.customStyles[22].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);
        guiskin.customStyles[23].padding = new RectOffset(Mathf.CeilToInt(constCalculate[1]), 0, 0, 0);

        /* popup err message */
        guiskin.customStyles[29].padding = new RectOffset(Mathf.CeilToInt(percHeight * 9.5f), Mathf.CeilToInt(percHeight * 1.5f), 0, 0);

        /* popup err creditmessage */
        guiskin.customStyles[31].padding = new RectOffset(Mathf.CeilToInt(percHeight * 3.5f), Mathf.CeilToInt(percHeight * 3.5f),
                                                Mathf.CeilToInt(percHeight * 2f), Mathf.CeilToInt(percHeight * 2f));

        /* QrcodeLink label padding */
        guiskin.customStyles[36].padding = new RectOffset(0, Mathf.CeilToInt(percHeight * 1f), 0, Mathf.CeilToInt(percHeight * 3f));

        // Plain GUI.Window and GUI.ModalWindow calls take this style, so the popup and loading
        // windows get the dimming pixel. The ranking window passes its own style and is not
        // dimmed.
        guiskin.window.normal.background = black;

        /* fond calculate sizing */
        fontSmall = Mathf.CeilToInt(percHeight * 2);
        fontNormal = Mathf.CeilToInt(percHeight * 3);
        fontBig = Mathf.CeilToInt(percHeight * 4);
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
    }
    // Use this for initialization
    void Start()
    {
        // Read in Start rather than Awake so that SystemaScript has run its own Awake first. Any
        // value it sets up there is then available.
        nGalvalix = zSystem.nkagn;
    }
    // Called each time the component is enabled
    void OnEnable()
    {
        // Each time the screen is shown again it opens on the friends tab, scrolled to the top,
        // with the count read again from the list.
        globalRank = false;
        scrollPosition = Vector2.zero;
        nTotElement = 0;
    }

    // Update is called once per frame
    void Update()
    {
        /* Loading rotation rate */
        if (nGalvalix.isLoading)
        {
            // Turns the spinner at 50 degrees per second, independent of frame rate.
            rotAngle += Time.deltaTime * 50;
        }
        else
        {
            // Resetting the angle makes each new loading phase start with the image upright.
            rotAngle = 0;
        }

        /* Check touch for scroll */
        if (Input.touchCount > 0)
        {
            // Only the first finger is read. Its vertical movement since the last frame is added
            // straight to the scroll offset, alongside IMGUI's own scrolling.
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Moved)
            {
                scrollPosition.y += touch.deltaPosition.y;
            }
        }
    }

    /// <summary>
    /// Draw order sets stacking: background, panel image, ranking window, popup, then the modal
    /// loading window. While the modal window is open it blocks input to the others.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = guiskin;
        /* Scene Background */
        GUI.DrawTexture(bgRect, backgroundBlue);

        /* Standard window */
        GUI.DrawTexture(loginRect[6], boxBigMenu);

        /* ranking Window */
        loginRect[5] = GUI.Window(2, loginRect[5], RankWindow, string.Empty, guiskin.customStyles[19]);

        /* Popup window */
        if (showPopup)
        {
            // Both this window and the loading window use popupWindowRect, and both cover the
            // whole screen.
            popupWindowRect = GUI.Window(1, popupWindowRect, PopupWindow, string.Empty);
        }

        /* Loading windows */
        if (nGalvalix.isLoading)
        {
            popupWindowRect = GUI.ModalWindow(0, popupWindowRect, loadWindows, string.Empty);
        }
    }



    /// <summary>
    /// Window callback for id 2. It draws the title, back button, tabs and score rows, then redraws
    /// the panel border on top so the rows look clipped by the frame.
    /// </summary>
    private void RankWindow(int windowID)
    {
        /* Scene title */
        TextShadowed(titleClassificaRect, stringSceneName, guiskin.customStyles[17], textStyleColor[0]);

        /* Back button */
        /* Disable button if veryifying login data or internet stability */
        if (GUI.Button(loginRect[4], string.Empty, guiskin.customStyles[11]) && !nGalvalix.isLoading && !showPopup)
        {
            // GUI.Button is evaluated first, so a click is consumed even when loading or the popup
            // blocks the action. Disabling the component stops OnGUI, which removes the screen.
            guiController.audio.PlayOneShot(guiController.click);
            nTotElement = 0;
            this.enabled = false;
        }

        /* Default to the shown rank count */
        if (nTotElement == 0)
        {
            // Zero means the count is not yet set, so it is refreshed from the list shown. With
            // an empty list, this re-reads the list on every call.
            nTotElement = globalRank ? guiController.classificaList.Count : guiController.classificaAmici.Count;
        }

        /* If it's showed friendly rank */
        if (!globalRank)
        {
            /* Active button */
            GUI.Button(buttonRankRect[0], string.Empty, guiskin.customStyles[12]);
            // The active tab is drawn as a button with the highlighted style, and its result is
            // ignored. Only the other tab reacts to clicks.
            TextShadowed(buttonRankRect[0], "Amici", guiskin.label, textStyleColor[1]);

            if (GUI.Button(buttonRankRect[1], string.Empty, guiskin.customStyles[13]))
            {
                guiController.audio.PlayOneShot(guiController.click);

                // Switching tabs scrolls back to the top and takes the new list's count at once.
                // Otherwise rows would be indexed against the old length.
                scrollPosition = Vector2.zero;
                globalRank = true;
                nTotElement = guiController.classificaList.Count;
            }
            TextShadowed(buttonRankRect[1], "Globale", guiskin.label, textStyleColor[1]);
        }
        else
        {
            if (GUI.Button(buttonRankRect[0], string.Empty, guiskin.customStyles[13]))
            {
                guiController.audio.PlayOneShot(guiController.click);

                scrollPosition = Vector2.zero;
                globalRank = false;
                nTotElement = guiController.classificaAmici.Count;
            }
            TextShadowed(buttonRankRect[0], "Amici", guiskin.label, textStyleColor[1]);

            /* Active button */
            GUI.Button(buttonRankRect[1], string.Empty, guiskin.customStyles[12]);
            TextShadowed(buttonRankRect[1], "Globale", guiskin.label, textStyleColor[1]);
        }

        /* Classifica generated content */
        float contentHeight = (percHeight * 4f + constCalculate[1] * nTotElement);

        /* [begin scrollview] */
        scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition,
                        new Rect(scrollRect.x, scrollRect.y, scrollRect.width, contentHeight));
        /* rank entries */
        if (nTotElement != 0)
        {
            // Rows are read by index up to nTotElement, so the active list must hold at least that
            // many entries while it is drawn.
            for (int i = 0; i < nTotElement; i++)
            {
                string namePlayer;
                Texture avatarPlayer;
                string strPoint, strIo;

                if (!globalRank)
                {
                    namePlayer = CutLongName(guiController.classificaAmici[i].GetName());
                    avatarPlayer = avatar[guiController.classificaAmici[i].GetAvatar()];
                    strPoint = guiController.classificaAmici[i].GetPoint();
                    strIo = guiController.classificaAmici[i].GetIo();
                }
                else
                {
                    namePlayer = CutLongName(guiController.classificaList[i].GetName());
                    avatarPlayer = avatar[guiController.classificaList[i].GetAvatar()];
                    strPoint = guiController.classificaList[i].GetPoint();
                    strIo = guiController.classificaList[i].GetIo();
                }

                /* Change color if it's the playerID's user */
                int nameStyle, pointStyle;
                // Only the exact string "1" picks the highlight styles 21 and 35. Any other value
                // uses the plain styles 22 and 3.
                if (strIo == "1")
                {
                    nameStyle = 21;
                    pointStyle = 35;
                }
                else
                {
                    nameStyle = 22;
                    pointStyle = 3;
                }

                // Row i starts 5% of height below the panel top, plus i row pitches. This matches
                // the per-row height used in contentHeight.
                Rect posClass = new Rect(menuRiepilogoRect[1].x,
                                        loginRect[6].y + percHeight * 5 + constCalculate[1] * i,
                                        menuRiepilogoRect[1].width, menuRiepilogoRect[1].height);

                GUI.Label(posClass, namePlayer, guiskin.customStyles[nameStyle]);

                // The avatar is centred vertically on the row, since it is 12% tall and shifted up
                // 6% from the row's centre.
                Rect posAvatar = new Rect(menuRiepilogoRect[2].x,
                                        posClass.center.y - percHeight * 6,
                                        menuRiepilogoRect[2].width, menuRiepilogoRect[2].height);

                GUI.DrawTexture(posAvatar, avatarPlayer);

                Rect posPoint = new Rect(menuRiepilogoRect[3].x,
                                    posClass.center.y - percHeight * 2.5f,
                                    menuRiepilogoRect[3].width, menuRiepilogoRect[3].height);

                // Scores are shown as text with a " pt" suffix.
                GUI.Label(posPoint, strPoint + " pt", guiskin.customStyles[pointStyle]);
            }
        }
        /* [EndScrollView] */
        GUI.EndScrollView();

        GUI.DrawTexture(loginRect[6], borderTexture);
    }

    /// <summary>
    /// Window callback for id 1. It pulls itself above the ranking window each frame, then draws
    /// the message box and the close button with shadowed captions.
    /// </summary>
    private void PopupWindow(int windowID)
    {
        /* Get a window beyond others */
        GUI.BringWindowToFront(1);

        /* Popup information allert */
        GUI.Box(popupRect[0], string.Empty, guiskin.customStyles[18]);
        TextShadowed(popupRect[0], popupMessage[0], guiskin.box, textStyleColor[1]);

        /* Popup close button */
        if (GUI.Button(popupRect[1], string.Empty, guiskin.customStyles[1]) && !nGalvalix.isLoading)
        {
            guiController.audio.PlayOneShot(guiController.click);
            showPopup = false;

            this.enabled = false;
        }
        TextShadowed(popupRect[1], popupMessage[1], guiskin.label, textStyleColor[2]);
    }

    /// <summary>
    /// Window callback for the modal loading overlay. The rotation applies to GUI.matrix, so it is
    /// undone before the caption is drawn, and the caption stays level.
    /// </summary>
    private void loadWindows(int windowID)
    {
        //Fix for rotating image, from http://answers.unity3d.com/questions/464363/unity-37f3-gui-rotate-image-around-its-own-center.html
        GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);
        GUI.DrawTexture(loadRect, loadTexture);
        GUIUtility.RotateAroundPivot(-rotAngle, pivotPoint);
        GUI.Label(loadRectText, "caricamento...");
    }


    /// <summary>
    /// Draws the text four times, offset one pixel diagonally in each direction, in the shadow
    /// colour, then once in place in the original colour. The style is shared, so its colour is
    /// restored before the last label, and later users of the style keep their own colour.
    /// </summary>
    private void TextShadowed(Rect pos, string text, GUIStyle styleTmp, Color shadow)
    {
        /* Shadow register */
        var normalColor = styleTmp.normal.textColor;
        styleTmp.normal.textColor = shadow;

        /* Shadow position */
        GUI.Label(new Rect(pos.x - 1, pos.y - 1, pos.width, pos.height), text, styleTmp);
        GUI.Label(new Rect(pos.x + 1, pos.y + 1, pos.width, pos.height), text, styleTmp);
        GUI.Label(new Rect(pos.x - 1, pos.y + 1, pos.width, pos.height), text, styleTmp);
        GUI.Label(new Rect(pos.x + 1, pos.y - 1, pos.width, pos.height), text, styleTmp);

        styleTmp.normal.textColor = normalColor;
        /* Normal text, gui */
        GUI.Label(pos, text, styleTmp);

    }

    /// <summary>
    /// Expects a non-null name. For example, a 25-letter name becomes its first 18 letters plus
    /// "..." (21 characters), while a 21-letter name is returned unchanged.
    /// </summary>
    private string CutLongName(string namePlayer)
    {
        /* Names of 22 letters or more are cut to 18 */
        if (namePlayer.Length >= 22)
        {
            namePlayer = namePlayer.Substring(0, 18) + "...";
        }

        return namePlayer;
    }
}
