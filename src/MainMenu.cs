/*
 * Runs a Unity UI menu as a state machine: a title screen with a terms panel, then a main menu,
 * mode, avatar, ball, difficulty and settings panels. The choices are written into a shared
 * Parameters object and "GameScene" is loaded. Button handlers set trOut, trIn, currentButtons and
 * nextState, then put state into a transition value. On the next frame Update hides the outgoing
 * panel and moves to nextState. Keys and the BigButton methods drive the same buttons by sending
 * synthetic pointer events, with buttonSelected as a cursor into currentButtons. In dual-player
 * mode the avatar and ball panels run twice, tracked by Avatar1Selected and Balls1Selected.
 */
using UnityEngine;
//
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.Events;

using SmartLocalization;



/// <summary>
/// Unity calls Awake, then Start, then Update every frame; the public fields are expected to be
/// assigned in the inspector, except titleTr and mainMenuTr, which Awake can look up.
/// </summary>
public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Most button handlers begin with CanTouch() and return without any effect when it is false,
	/// so a blocked press changes neither panels nor Parameters.
	/// </summary>
	public AndroidController androidController;

	/// <summary>
	/// Played once through this object's AudioSource when BigButton1Preshed is pressed while the
	/// terms panel is showing; BigButton1Click stops that AudioSource.
	/// </summary>
	public AudioClip fillClip;

	Color originalButtonsTextColor;

    public RectTransform titleTr;
    /// <summary>
    /// Start shows exactly one of pulsaTr and termsPanTr, chosen by whether the PlayerPrefs key
    /// "TermsAccepted" exists.
    /// </summary>
    public RectTransform pulsaTr;
    public RectTransform termsPanTr;
    public Button acceptTermsButton;
    public Text textTerms;
    public Text textButtonTerms;
    /// <summary>
    /// BigButton1Click scrolls this in steps of 0.1 of its normalized height while the terms panel
    /// is visible.
    /// </summary>
    public ScrollRect scrollTerms;

	public RectTransform mainMenuTr;
	/// <summary>
	/// Start reads indices 0 to 2, so at least three buttons are needed; SetFillSound also expects
	/// an EventTrigger on each.
	/// </summary>
	public Button[] mainMenuButtons;
	public Image volumeOnImage, volumeOffImage, musicOnImage, musicOffImage;

	public RectTransform ajustesTr;
    /// <summary>
    /// Start reads indices 0 to 5 to localize them, so at least six entries are needed.
    /// </summary>
    public Button[] ajustesButtons;

    public RectTransform modoSelTr;
    public Button[] modoSelButtons;
    /// <summary>
    /// Indexed by game mode in SetSelectModeTittle: 0 tournament, 1 quick match, 2 dual player.
    /// </summary>
    public GameObject[] modoTittles;

    public RectTransform avatarSelTr;
    public Button[] avatarSelButtons;
    /// <summary>
    /// Entries 0 and 1 serve tournament and quick match; in dual mode entry 2 is shown for the
    /// first player and entry 3 for the second.
    /// </summary>
    public GameObject[] avatarTittles;

    public RectTransform dificultySelTr;
    public Button[] dificultySelButtons;
    /// <summary>
    /// Only two entries, because dual-player mode never reaches the difficulty panel.
    /// </summary>
    public GameObject[] dificultyTittles;
    
    public RectTransform selectBallTr;
    /// <summary>
    /// Index 0 is localized as the continue button and index 1 holds the white ball label; indices
    /// 2 and up are the throw balls. ResetBalls and ChangeBallColors touch up to index 7, so at
    /// least eight entries are needed.
    /// </summary>
    public Button[] selectBallButtons;
    public GameObject[] selectBallTittles;

    /// <summary>
    /// The set that the Space, Return and BigButton cursor walks; every panel change swaps it
    /// together with resetting buttonSelected to -1, so the index never refers to the previous
    /// panel's array.
    /// </summary>
    Button[] currentButtons;
    Button[] currentSelectors;
    Text[] currentSelectorsText;
    Text[] currentDificultadButtonsText;

    public AudioSource music;

    public Text deviceIdText;

	/// <summary>
	/// trIn is activated by the handler at once; trOut is deactivated by Update on the following
	/// frame.
	/// </summary>
	RectTransform trIn, trOut;
	/// <summary>
	/// The two transition states are handled identically in Update, and the BigButton methods
	/// ignore input while in either of them.
	/// </summary>
	enum MenuState { TITLE, MAIN, BC_MODE, AVATAR, DIFICULTAD, BALL_SELECTION, AJUSTES, TRANSITION_DESP, TRANSITION_FADE };
	MenuState state;
	/// <summary>
	/// Only read when Update finishes a transition; handlers must set it before or together with a
	/// transition state.
	/// </summary>
	MenuState nextState;

	/// <summary>
	/// -1 means no button is highlighted; otherwise it is an index into currentButtons, advanced
	/// with wraparound.
	/// </summary>
	public int buttonSelected = -1;
	/// <summary>
	/// Mirrors buttonSelected only when Space moves the highlight in the DIFICULTAD state.
	/// </summary>
	int selectorSelected = -1;

	public float inOutVelocity = 1f;

    /// <summary>
    /// Built once in Start from EventSystem.current and reused for every synthetic pointer event
    /// sent below.
    /// </summary>
    PointerEventData pointer;

	/// <summary>
	/// Start replaces the inspector value with the object found by the name "Parameters";
	/// NewGamePlay writes the final match settings into it before loading the game scene.
	/// </summary>
	public Parameters parameters;

    /// <summary>
    /// In dual mode this becomes true once the first player's avatar is chosen; from then on the
    /// avatar buttons write only avatarPlayer2.
    /// </summary>
    bool Avatar1Selected = false;
    /// <summary>
    /// Becomes true after the first ball set is stored; the next Continue then stores player 2's
    /// balls and starts the game.
    /// </summary>
    bool Balls1Selected = false;

    /// <summary>
    /// The settings widgets below are only read when a game starts, in NewGamePlay.
    /// </summary>
    public ButtonText ButtonNumParciales;
    public ButtonText ButtonRenounce;
    public ButtonLevel ButtonDirectionVel;
    public ButtonLevel ButtonAngleVel;
    public ButtonLevel ButtonForceVel;
    public ButtonLevel ButtonSelectionTime;
    public Text textYesNoRenounce;

    /// <summary>
    /// Assigned in Start; ChangeBall, ResetBalls and SelectedBalls also depend on it, so they need
    /// Start to have run.
    /// </summary>
    LanguageManager languageManager;
    public LocalizationScript localization;
        
    /// <summary>
    /// Cleared when Start finds a second object tagged "Parameters".
    /// </summary>
    bool firstLoad = true;


    /// <summary>
    /// Awake runs before Start, so these fallback lookups by child name are in place before Start
    /// shows the title and hides the main menu.
    /// </summary>
    public void Awake()
	{
        if (!titleTr) titleTr = transform.FindChild("TitleScreen").GetComponent<RectTransform>();
        if (!mainMenuTr) mainMenuTr = transform.FindChild("MainMenuMain").GetComponent<RectTransform>();
	}
	


	// Use this for initialization
	public void Start () {

        Debug.Log(Application.dataPath);

        languageManager = LanguageManager.Instance;

        // A Spanish system language selects "es-ES" and every other language selects "en"; this
        // must precede all the text and texture lookups below, which read from the active
        // language.
        if(Application.systemLanguage == SystemLanguage.Spanish)
        {
            languageManager.ChangeLanguage("es-ES");
        }
        else
        {
            languageManager.ChangeLanguage("en");
        }

        textTerms.text = languageManager.GetTextValue("Loc.Terms");
        textButtonTerms.text = languageManager.GetTextValue("Loc.TermsButton");

        textYesNoRenounce.text = languageManager.GetTextValue("Loc.RenounceNo");

        // A chained assignment is evaluated from the right, so one localized "Loc.MediaText" value
        // reaches aux (button 1) and buttons 2 to 6, matching the MEDIUM default set later in
        // Start.
        Text aux = selectBallButtons[1].GetComponentsInChildren<Text>(true)[0];
        selectBallButtons[6].GetComponentsInChildren<Text>(true)[0].text = selectBallButtons[5].GetComponentsInChildren<Text>(true)[0].text =
            selectBallButtons[4].GetComponentsInChildren<Text>(true)[0].text = selectBallButtons[3].GetComponentsInChildren<Text>(true)[0].text =
            selectBallButtons[2].GetComponentsInChildren<Text>(true)[0].text = aux.text = languageManager.GetTextValue("Loc.MediaText");

        // Each title gets a new sprite from the localized texture, reusing the rect of the sprite
        // already assigned and a centred pivot.
        modoTittles[0].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloTorneoModalidad"), modoTittles[0].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        modoTittles[1].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloAmistosoModalidad"), modoTittles[1].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        modoTittles[2].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloDoblesModalidad"), modoTittles[2].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));

        avatarTittles[0].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloTorneoEstilo"), avatarTittles[0].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        avatarTittles[1].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloAmistosoEstilo"), avatarTittles[1].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        avatarTittles[2].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloDoblesEstilo1"), avatarTittles[2].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        avatarTittles[3].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloDoblesEstilo2"), avatarTittles[3].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));

        dificultyTittles[0].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloTorneoDificultad"), dificultyTittles[0].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        dificultyTittles[1].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloAmistosoDificultad"), dificultyTittles[1].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));

        selectBallTittles[0].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloTorneoCaja"), selectBallTittles[0].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        selectBallTittles[1].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloAmistosoCaja"), selectBallTittles[1].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        selectBallTittles[2].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloDoblesCaja1"), selectBallTittles[2].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));
        selectBallTittles[3].GetComponent<Image>().sprite = Sprite.Create(languageManager.GetTexture("Loc.TituloDoblesCaja2"), selectBallTittles[3].GetComponent<Image>().sprite.rect, new Vector2(0.5f, 0.5f));

        //Botones del menú principal.
        Image[] mmB1 = mainMenuButtons[0].GetComponentsInChildren<Image>(true);
        // The true argument includes inactive children, so normal and selected images are both
        // found even if one is hidden.
        Image[] mmB2 = mainMenuButtons[1].GetComponentsInChildren<Image>(true);
        Image[] mmB3 = mainMenuButtons[2].GetComponentsInChildren<Image>(true);
        //Botones del menú de modalidad.
        Image[] msB1 = modoSelButtons[0].GetComponentsInChildren<Image>(true);
        Image[] msB2 = modoSelButtons[1].GetComponentsInChildren<Image>(true);
        //Botones del menú de selector de avatar.
        Image[] asB1 = avatarSelButtons[0].GetComponentsInChildren<Image>(true);
        Image[] asB2 = avatarSelButtons[1].GetComponentsInChildren<Image>(true);
        Image[] asB3 = avatarSelButtons[2].GetComponentsInChildren<Image>(true);
        Image[] asB4 = avatarSelButtons[3].GetComponentsInChildren<Image>(true);
        //Botones del menú de dificultad.
        Image[] dsB1 = dificultySelButtons[0].GetComponentsInChildren<Image>(true);
        Image[] dsB2 = dificultySelButtons[1].GetComponentsInChildren<Image>(true);
        Image[] dsB3 = dificultySelButtons[2].GetComponentsInChildren<Image>(true);
        //Botones del menú de ajustes.
        Image[] ajB1 = ajustesButtons[0].GetComponentsInChildren<Image>(true);
        Image[] ajB2 = ajustesButtons[1].GetComponentsInChildren<Image>(true);
        Image[] ajB3 = ajustesButtons[2].GetComponentsInChildren<Image>(true);
        Image[] ajB4 = ajustesButtons[3].GetComponentsInChildren<Image>(true);
        Image[] ajB5 = ajustesButtons[4].GetComponentsInChildren<Image>(true);
        Image[] ajB6 = ajustesButtons[5].GetComponentsInChildren<Image>(true);
        //Botones del menú de selección de bolas.
        Image[] sbB1 = selectBallButtons[0].GetComponentsInChildren<Image>(true);
        //Botones iniciales.
        Image[] ttB1 = titleTr.GetComponentsInChildren<Image>(true);
        // i runs from 0 to 9, and Mathf.Min clamps the index to each array's last element: for
        // three images the indices are 0, 1, 2, 2, 2 and so on. Only the first ten images of a
        // button are examined, and a short array repeats its last image. An image tagged
        // "TittleImg" gets the normal texture, one tagged "TittleImgSel" gets the selected one,
        // and other tags are left alone.
        for (int i = 0; i < 10; i++)
        {
            Image img = ttB1[Mathf.Min(i, ttB1.Length - 1)];
            // The title screen has only a normal variant; overrideSprite is used, so the sprite
            // already assigned, whose rect is read here, stays unchanged.
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.PushToStart"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            
            img = mmB1[Mathf.Min(i, mmB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Amistoso"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.AmistosoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = mmB2[Mathf.Min(i, mmB2.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.TorneoN"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.TorneoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = mmB3[Mathf.Min(i, mmB3.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Jugadores"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.JugadoresSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = msB1[Mathf.Min(i, msB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.BC1Pie"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.BC1PieSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = msB2[Mathf.Min(i, msB2.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.BC1Mano"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.BC1ManoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            
            img = asB1[Mathf.Min(i, asB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Potente"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.PotenteSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = asB2[Mathf.Min(i, asB2.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Equilibrado"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.EquilibradoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = asB3[Mathf.Min(i, asB3.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Tecnico"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.TecnicoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = asB4[Mathf.Min(i, asB4.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Ninguno"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.NingunoSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = dsB1[Mathf.Min(i, dsB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Facil"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.FacilSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = dsB2[Mathf.Min(i, dsB2.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Medio"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.MedioSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = dsB3[Mathf.Min(i, dsB3.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Dificil"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.DificilSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = sbB1[Mathf.Min(i, sbB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.Continuar"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.ContinuarSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB1[Mathf.Min(i, ajB1.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.NumParciales"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.NumParcialesSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB2[Mathf.Min(i, ajB2.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelDireccion"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelDireccionSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB3[Mathf.Min(i, ajB3.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelAngulo"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelAnguloSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB4[Mathf.Min(i, ajB4.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelFuerza"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelFuerzaSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB5[Mathf.Min(i, ajB5.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelSeleccion"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.VelSeleccionSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));

            img = ajB6[Mathf.Min(i, ajB6.Length - 1)];
            if (img.CompareTag("TittleImg")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.RenounceTittleTexture"), img.sprite.rect, new Vector2(0.5f, 0.5f));
            else if (img.CompareTag("TittleImgSel")) img.overrideSprite = Sprite.Create(languageManager.GetTexture("Loc.RenounceTittleTextureSel"), img.sprite.rect, new Vector2(0.5f, 0.5f));
        }

        pointer = new PointerEventData(EventSystem.current);
        // The main menu's buttons are the starting cursor set, even though the title screen is
        // shown first.
        currentButtons = mainMenuButtons;


        titleTr.gameObject.SetActive(true);
        mainMenuTr.gameObject.SetActive(false);

        // More than one tagged object means an extra Parameters exists. Its sound and music flags
        // are copied, and others[0] is removed with DestroyImmediate rather than Destroy, so it is
        // already gone when GameObject.Find looks it up by name below.
        GameObject[] others = GameObject.FindGameObjectsWithTag("Parameters");
        if (others.Length > 1)
        {
            firstLoad = false;
            parameters.soundOn = others[0].GetComponent<Parameters>().soundOn;
            parameters.musicOn = others[0].GetComponent<Parameters>().musicOn;
            DestroyImmediate(others[0]);
        }

        parameters = GameObject.Find("Parameters").GetComponent<Parameters>();
        // The key is written only by TermsAccepted, so the terms panel appears until it has been
        // accepted once.
        if (!PlayerPrefs.HasKey("TermsAccepted"))
        {
            pulsaTr.gameObject.SetActive(false);
            termsPanTr.gameObject.SetActive(true);
        }
        else
        {
            pulsaTr.gameObject.SetActive(true);
            termsPanTr.gameObject.SetActive(false);
        }

        // Both white balls start as MEDIUM, matching the medium labels set above; SelectedBalls
        // overwrites them when balls are confirmed.
        parameters.whiteBallType1 = parameters.whiteBallType2 = BocciaBall.BallType.MEDIUM;

        // With two AudioControllers, other[1] is kept and set up from the flags in parameters, and
        // other[0] is destroyed. Music on restarts musicClips[0] on loop only if nothing is
        // playing and sets volume 0.05. Music off mutes and shows the cross image. Sound is set to
        // volume 1 or 0 in the same way.
        GameObject[] other = GameObject.FindGameObjectsWithTag("AudioController");
        if (other.Length > 1)
        {
            AudioController a = (AudioController)other[1].GetComponent(typeof(AudioController));
            a.parameters = parameters;
            a.firstTime = false;
            if (!parameters.musicOn)
            {
                a.musicCross.enabled = true;
                a.musicSource.volume = 0.0f;
            }
            else
            {
                if (!a.musicSource.isPlaying)
                {
                    a.musicSource.clip = a.musicClips[0];
                    a.musicSource.loop = true;
                    a.musicSource.Play();
                }
                a.musicSource.volume = 0.05f;
                a.musicCross.enabled = false;
            }
            if (!parameters.soundOn)
            {
                a.soundCross.enabled = true;
                a.soundSource.volume = 0.0f;
            }
            else
            {
                a.soundCross.enabled = false;
                a.soundSource.volume = 1.0f;
            }
            DestroyImmediate(other[0]);
        }


        // Start always ends on the title screen, whichever of the terms or press prompts is
        // showing.
        state = MenuState.TITLE;

    }

    /// <summary>
    /// Scroll direction for the terms panel; it flips when the position leaves the range 0 to 1.
    /// </summary>
    bool scrollGoingDown = true;

    // Update is called once per frame
    public void Update () {


        // Unity also reports the Android back button as Escape, so back quits the application from
        // any menu state.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // touchEnabled starts false, so only the first mouse or touch press turns off the
        // "PlayOneShot" pointer-down sounds on the menu buttons. Later presses skip this, because
        // nothing here sets the flag back.
        if (Input.GetMouseButtonDown(0))
        {
            if (!touchEnabled)
            {
                SetFillSound(false);
            }
            touchEnabled = true;
        }
        

        switch(state)
        {

            case MenuState.TITLE:

                // While the terms are shown, the title ignores keys; they are accepted only
                // through BigButton1Longclick, which calls TermsAccepted.
                if (termsPanTr.gameObject.activeSelf)
                {
                }
                else if(Input.anyKeyDown)
                {
                    // The break leaves the switch without starting the fade, so a blocked key
                    // press is simply lost.
                    if (!androidController.CanTouch())
                        break;

                    trOut = titleTr;
                    state = MenuState.TRANSITION_FADE;
                    nextState = MenuState.MAIN;
                    trIn = mainMenuTr;
                    trIn.gameObject.SetActive(true);
                }

                break;

            // A transition takes one frame: the old panel is hidden and nextState becomes current.
            // BigButton1Preshed then runs with the new state and sends pointer-down only if a
            // button is still highlighted; handlers that reset buttonSelected to -1 make it do
            // nothing.
            case MenuState.TRANSITION_DESP:
                trOut.gameObject.SetActive(false);
				state = nextState;
                BigButton1Preshed();
                break;

            case MenuState.TRANSITION_FADE:
                trOut.gameObject.SetActive(false);
                state = nextState;
                BigButton1Preshed();
                break;

            // These two states have no Space cycling, so a highlight here comes from
            // BigButton1Click; unlike the default case, no pointer-exit is sent before the click.
            case MenuState.BC_MODE:
                
                // Return clicks the highlighted button; the button's own CanTouch debounces it.
                if(buttonSelected != -1 && Input.GetKeyDown(KeyCode.Return))
                {
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                break;

            case MenuState.AVATAR:

                if (buttonSelected != -1 && Input.GetKeyDown(KeyCode.Return)) //Hace click en el seleccionado
                {
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerClickHandler);
                }
                break;

			// Covers MAIN, AJUSTES, DIFICULTAD and BALL_SELECTION. With three buttons, repeated
			// Space presses move buttonSelected -1, 0, 1, 2, 0, sending exit to the old button and
			// enter to the new one.
			default:
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    if (!androidController.CanTouch())
                        break;

                    if (buttonSelected != -1)
                    {
                        ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                    }

                    buttonSelected = (buttonSelected + 1) % currentButtons.Length;
                    if(state == MenuState.DIFICULTAD)
                        selectorSelected = buttonSelected;
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
                }
				// Exit is sent before the click, so the button leaves its hover state before its
				// handler possibly swaps currentButtons and panels.
				if (buttonSelected != -1 && Input.GetKeyDown(KeyCode.Return)) //Hace click en el seleccionado
				{
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerClickHandler);
				}
				break;

		}
	}



    /// <summary>
    /// Saving the key makes later launches skip the terms panel. The main menu is activated, but
    /// state stays TITLE, so the next key press or BigButton1Preshed runs the fade that hides the
    /// title.
    /// </summary>
    public void TermsAccepted()
    {
        PlayerPrefs.SetInt("TermsAccepted", 1);
        termsPanTr.gameObject.SetActive(false);
        trOut = titleTr;
        trIn = mainMenuTr;
        trIn.gameObject.SetActive(true);
    }


	public void NewGamePlay()
	{
        // Each level is 0, 1 or higher and maps to the Low, Med or High preset; for example dirvel
        // 2 selects directionRotationVelocityHigh.
        int np = ButtonNumParciales.getSelectedText();
        int dirvel = ButtonDirectionVel.getSelectedLvl();
        int angvel = ButtonAngleVel.getSelectedLvl();
        int forvel = ButtonForceVel.getSelectedLvl();
        int selvel = ButtonSelectionTime.getSelectedLvl();
        int ren = ButtonRenounce.getSelectedText();
        // A selected text of 0 gives 4 rounds and any other value gives 2.
        parameters.MAX_ROUNDS = np == 0 ? 4 : 2;
        parameters.directionRotationVelocity = dirvel == 0 ? parameters.directionRotationVelocityLow :
            (dirvel == 1 ? parameters.directionRotationVelocityMed : parameters.directionRotationVelocityHigh);
        parameters.angleRotationVelocity = angvel == 0 ? parameters.angleRotationVelocityLow :
            (angvel == 1 ? parameters.angleRotationVelocityMed : parameters.angleRotationVelocityHigh);
        parameters.forceSelectionVelocity = forvel == 0 ? parameters.forceSelectionVelocityLow :
            (forvel == 1 ? parameters.forceSelectionVelocityMed : parameters.forceSelectionVelocityHigh);
        parameters.timeToChangeSelectedBall = selvel == 0 ? parameters.timeToChangeSelectedBallLow :
            (selvel == 1 ? parameters.timeToChangeSelectedBallMed : parameters.timeToChangeSelectedBallHigh);
        // The exit UI timing always follows the ball selection timing chosen above.
        parameters.timeToChangeExitUI = parameters.timeToChangeSelectedBall;
        // Any nonzero selection enables renouncing.
        parameters.renounceSelection = ren == 0 ? false : true;
        // Loads the scene by name, so "GameScene" must be in the build settings; all Parameters
        // writes above happen before the load.
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Every title is hidden first, so at most one is visible; a mode outside the three cases
    /// leaves all hidden.
    /// </summary>
    void SetSelectModeTittle()
    {
        for (int i = 0; i < modoTittles.Length; i++)
            modoTittles[i].SetActive(false);

        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
                modoTittles[0].SetActive(true);
                break;
            case Parameters.GameMode.QUICK_MATCH:
                modoTittles[1].SetActive(true);
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                modoTittles[2].SetActive(true);
                break;
            default:
                break;
        }
    }

    void SetSelectAvatarTittle()
    {
        for (int i = 0; i < avatarTittles.Length; i++)
            avatarTittles[i].SetActive(false);

        // In dual mode the title depends on Avatar1Selected, so callers must update that flag
        // before calling this.
        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
                avatarTittles[0].SetActive(true);
                break;
            case Parameters.GameMode.QUICK_MATCH:
                avatarTittles[1].SetActive(true);
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Avatar1Selected)
                    avatarTittles[2].SetActive(true);
                else
                    avatarTittles[3].SetActive(true);
                break;
            default:
                break;
        }
    }

    void SetSelectDificultyTittle()
    {
        for (int i = 0; i < dificultyTittles.Length; i++)
            dificultyTittles[i].SetActive(false);

        // Dual-player mode has no case because SelectionBallContinue never sends it to the
        // difficulty panel.
        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
                dificultyTittles[0].SetActive(true);
                break;
            case Parameters.GameMode.QUICK_MATCH:
                dificultyTittles[1].SetActive(true);
                break;
            default:
                break;
        }
    }

    void SetSelectCajaTittle()
    {
        for (int i = 0; i < selectBallTittles.Length; i++)
            selectBallTittles[i].SetActive(false);

        // In dual mode the title depends on Balls1Selected, so callers must update that flag
        // before calling this.
        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
                selectBallTittles[0].SetActive(true);
                break;
            case Parameters.GameMode.QUICK_MATCH:
                selectBallTittles[1].SetActive(true);
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Balls1Selected)
                    selectBallTittles[2].SetActive(true);
                else
                    selectBallTittles[3].SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The three mode buttons differ only in the GameMode they store; gameModeSelected is set
    /// before SetSelectModeTittle, which reads it.
    /// </summary>
    public void DualPlayerButton()
    {
        if (!androidController.CanTouch())
            return;

        // DisableButtons acts on the current currentButtons, so it must run before the array is
        // swapped, in order to reset the panel being left.
        DisableButtons();
        trIn = modoSelTr;
        trOut = mainMenuTr;
        trIn.gameObject.SetActive(true);
        currentButtons = modoSelButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.BC_MODE;
        parameters.gameModeSelected = Parameters.GameMode.DUAL_PLAYER;
        SetSelectModeTittle();
    }

	public void QuickmatchButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trIn = modoSelTr;
        trOut = mainMenuTr;
        trIn.gameObject.SetActive(true);
        currentButtons = modoSelButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.BC_MODE;
        parameters.gameModeSelected = Parameters.GameMode.QUICK_MATCH;
        SetSelectModeTittle();
    }

	public void TorneoButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trIn = modoSelTr;
        trOut = mainMenuTr;
        trIn.gameObject.SetActive(true);
        currentButtons = modoSelButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.BC_MODE;
        parameters.gameModeSelected = Parameters.GameMode.TOURNAMENT;
        SetSelectModeTittle();
    }

    public void VolumeOnOff()
    {
    }

	public void AjustesButton()
	{
        if (!androidController.CanTouch())
            return;

        trOut = mainMenuTr;
        trIn = ajustesTr;
        ajustesTr.gameObject.SetActive(true);
        currentButtons = ajustesButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AJUSTES;
    }


    public void AjustesAtras()
    {
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trIn = mainMenuTr;
        trOut = ajustesTr;
        mainMenuTr.gameObject.SetActive(true);
        currentButtons = mainMenuButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.MAIN;
    }

	/// <summary>
	/// BC2Button and BC3Button differ only in the ThrowMode stored; both lead to the avatar panel.
	/// </summary>
	public void BC2Button()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trIn = avatarSelTr;
        trOut = modoSelTr;
        trIn.gameObject.SetActive(true);
		currentButtons = avatarSelButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AVATAR;

        parameters.throwModeSelected = Parameters.ThrowMode.BC2;

        SetSelectAvatarTittle();
    }

	public void BC3Button()
	{

        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trIn = avatarSelTr;
        trOut = modoSelTr;
        trIn.gameObject.SetActive(true);
        currentButtons = avatarSelButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.AVATAR;

        parameters.throwModeSelected = Parameters.ThrowMode.BC3;

        SetSelectAvatarTittle();
    }

	public void SeleccionModoAtras()
	{
        if (!androidController.CanTouch())
            return;
               
        trIn = mainMenuTr;
        trOut = modoSelTr;
        trIn.gameObject.SetActive(true);
        currentButtons = mainMenuButtons;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        nextState = MenuState.MAIN;
    }

    /// <summary>
    /// Fires the "Normal" animator trigger on every button in the current set, so each button there
    /// needs an Animator.
    /// </summary>
    void DisableButtons()
    {
        for (int i = 0; i < currentButtons.Length; i++)
        {
            currentButtons[i].GetComponent<Animator>().SetTrigger("Normal");
        }
    }

    /// <summary>
    /// The four avatar buttons share this flow and differ only in the AvatarType stored.
    /// </summary>
    public void PotenteButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trOut = avatarSelTr;
        buttonSelected = -1;
        // Called before any flag changes here; in dual mode Balls1Selected is still false on the
        // first pass, so the player 1 ball title is shown.
        SetSelectCajaTittle();
		state = MenuState.TRANSITION_DESP;

        // The first pick writes both players, so single-player modes get the same avatar for both;
        // in dual mode the second pass overwrites only player 2.
        if (!Avatar1Selected)
        {
            parameters.avatarPlayer1 = parameters.avatarPlayer2 = Parameters.AvatarType.POTENTE;
        }
        else
        {
            parameters.avatarPlayer2 = Parameters.AvatarType.POTENTE;
        }

        // Clears the ball panel to all-medium before it is shown for this player.
        ResetBalls();



        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
            case Parameters.GameMode.QUICK_MATCH:
                trIn = selectBallTr;
                trOut = avatarSelTr;
                trIn.gameObject.SetActive(true);
                currentButtons = selectBallButtons;
                nextState = MenuState.BALL_SELECTION;
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Avatar1Selected)
                {
                    Avatar1Selected = true;
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                }
                else
                {
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                    // On the dual-mode second pass the throw ball buttons are tinted blue for
                    // player 2.
                    ChangeBallColors(2);
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Same flow as PotenteButton, storing EQUILIBRADO.
	/// </summary>
	public void EquilibradoButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trOut = avatarSelTr;
        buttonSelected = -1;
        SetSelectCajaTittle();
        state = MenuState.TRANSITION_DESP;

        if (!Avatar1Selected)
        {
            parameters.avatarPlayer1 = parameters.avatarPlayer2 = Parameters.AvatarType.EQUILIBRADO;
        }
        else
        {
            parameters.avatarPlayer2 = Parameters.AvatarType.EQUILIBRADO;
        }

        ResetBalls();

        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
            case Parameters.GameMode.QUICK_MATCH:
                trIn = selectBallTr;
                trOut = avatarSelTr;
                trIn.gameObject.SetActive(true);
                currentButtons = selectBallButtons;
                nextState = MenuState.BALL_SELECTION;
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Avatar1Selected)
                {
                    Avatar1Selected = true;
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                }
                else
                {
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                    ChangeBallColors(2);
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Same flow as PotenteButton, storing TECNICO.
	/// </summary>
	public void TecnicoButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trOut = avatarSelTr;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;

        SetSelectCajaTittle();

        if (!Avatar1Selected)
        {
            parameters.avatarPlayer1 = parameters.avatarPlayer2 = Parameters.AvatarType.TECNICO;
        }
        else
        {
            parameters.avatarPlayer2 = Parameters.AvatarType.TECNICO;
        }

        ResetBalls();

        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
            case Parameters.GameMode.QUICK_MATCH:
                trIn = selectBallTr;
                trOut = avatarSelTr;
                trIn.gameObject.SetActive(true);
                currentButtons = selectBallButtons;
                nextState = MenuState.BALL_SELECTION;
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Avatar1Selected)
                {
                    Avatar1Selected = true;
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                }
                else
                {
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                    ChangeBallColors(2);
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Same flow as PotenteButton, storing NINGUNO.
	/// </summary>
	public void NingunoButton()
	{
        if (!androidController.CanTouch())
            return;

        DisableButtons();
        trOut = avatarSelTr;
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
        SetSelectCajaTittle();

        if (!Avatar1Selected)
        {
            parameters.avatarPlayer1 = parameters.avatarPlayer2 = Parameters.AvatarType.NINGUNO;
        }
        else
        {
            parameters.avatarPlayer2 = Parameters.AvatarType.NINGUNO;
        }

        ResetBalls();

        switch (parameters.gameModeSelected)
        {
            case Parameters.GameMode.TOURNAMENT:
            case Parameters.GameMode.QUICK_MATCH:
                trIn = selectBallTr;
                trOut = avatarSelTr;
                trIn.gameObject.SetActive(true);
                currentButtons = selectBallButtons;
                nextState = MenuState.BALL_SELECTION;
                break;
            case Parameters.GameMode.DUAL_PLAYER:
                if (!Avatar1Selected)
                {
                    Avatar1Selected = true;
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                }
                else
                {
                    trIn = selectBallTr;
                    trIn.gameObject.SetActive(true);
                    currentButtons = selectBallButtons;
                    nextState = MenuState.BALL_SELECTION;
                    ChangeBallColors(2);
                }
                break;
            default:
                break;
        }
    }

	public void SeleccionAvatarAtras()
	{
        if (!androidController.CanTouch())
            return;
        
        // Before the first avatar is chosen, back returns to the mode panel. In dual mode after
        // it, back returns to player 1's ball panel with Balls1Selected cleared and the red tint
        // restored, so the next Continue stores player 1's balls again.
        if (!Avatar1Selected)
        {
			trIn = modoSelTr;
            trOut = avatarSelTr;
            currentButtons = modoSelButtons;
            nextState = MenuState.BC_MODE;
		}
		else
		{
            Balls1Selected = false;
            trIn = selectBallTr;
            trOut = avatarSelTr;
            currentButtons = selectBallButtons;
            nextState = MenuState.BALL_SELECTION;
            SetSelectAvatarTittle();
            SetSelectCajaTittle();
            ChangeBallColors(1);
        }
        trIn.gameObject.SetActive(true);
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;
    }

    /// <summary>
    /// The difficulty buttons set the difficulty and start the game at once through NewGamePlay,
    /// with no further panel.
    /// </summary>
    public void FacilButton()
    {
        if (!androidController.CanTouch())
            return;

        parameters.dificultySelected = Parameters.DificultyType.FACIL;
        NewGamePlay();
    }

    public void MedioButton()
    {
        if (!androidController.CanTouch())
            return;

        parameters.dificultySelected = Parameters.DificultyType.MEDIO;
        NewGamePlay();
    }
        
    public void DificilButton()
    {
        if (!androidController.CanTouch())
            return;

        parameters.dificultySelected = Parameters.DificultyType.DIFICIL;
        NewGamePlay();
    }

    public void SeleccionDificultadAtras()
    {
        if (!androidController.CanTouch())
            return;

        // Clearing the flag makes the next Continue on the ball panel store player 1's balls
        // again.
        Balls1Selected = false;
        trIn = selectBallTr;
        currentButtons = selectBallButtons;
        nextState = MenuState.BALL_SELECTION;

        state = MenuState.TRANSITION_DESP;
        trIn.gameObject.SetActive(true);
        trOut = dificultySelTr;
        buttonSelected = -1;
    }

    /// <summary>
    /// Only the image at index 1 under buttons 2 to 7 is tinted: player 2 gives blue and any other
    /// value gives red.
    /// </summary>
    public void ChangeBallColors(int player)
    {
        if (player == 2)
        {
            for (int i = 2; i < 8; i++)
                selectBallButtons[i].GetComponentsInChildren<Image>(true)[1].color = Color.blue;
        }
        else
        {
            for (int i = 2; i < 8; i++)
                selectBallButtons[i].GetComponentsInChildren<Image>(true)[1].color = Color.red;
        }
    }

	/// <summary>
	/// The tag and the localized label change together, cycling Media to Blanda to Dura to Media.
	/// Any tag other than Blanda or Dura goes to Blanda. Images 1 and 2 under the label's parent
	/// get the matching textures from Resources.
	/// </summary>
	public void ChangeBall(Text ballText)
	{
        if (!androidController.CanTouch())
            return;

        // SelectedBalls reads the label text rather than the tag, so the text set in each branch
        // is what decides the ball type.
        if (ballText.CompareTag("Blanda"))
		{
            ballText.tag = "Dura";
            ballText.text = languageManager.GetTextValue("Loc.DuraText");
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite = Sprite.Create(Resources.Load("BallsSel/HardSel") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite.rect, new Vector2(0.5f, 0.5f));
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite = Sprite.Create(Resources.Load("BallsSel/HardSewing") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite.rect, new Vector2(0.5f, 0.5f));
        }
		else if (ballText.CompareTag("Dura"))
		{
            ballText.tag = "Media";
            ballText.text = languageManager.GetTextValue("Loc.MediaText");
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite = Sprite.Create(Resources.Load("BallsSel/MediumSel") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite.rect, new Vector2(0.5f, 0.5f));
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite = Sprite.Create(Resources.Load("BallsSel/MediumSewing") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite.rect, new Vector2(0.5f, 0.5f));
        }
		else
		{
            ballText.tag = "Blanda";
            ballText.text = languageManager.GetTextValue("Loc.BlandaText");
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite = Sprite.Create(Resources.Load("BallsSel/SoftSel") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[1].sprite.rect, new Vector2(0.5f, 0.5f));
            ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite = Sprite.Create(Resources.Load("BallsSel/SoftSewing") as Texture2D, ballText.transform.parent.GetComponentsInChildren<Image>(true)[2].sprite.rect, new Vector2(0.5f, 0.5f));
        }
    }

	/// <summary>
	/// Returns buttons 1 to 7 to the MEDIUM default: tag "Media", the medium textures, and the
	/// localized medium label.
	/// </summary>
	void ResetBalls()
	{
        for (int i = 1; i < 8; i++) {
            selectBallButtons[i].GetComponentsInChildren<Text>(true)[0].tag = "Media";
            selectBallButtons[i].GetComponentsInChildren<Image>(true)[1].sprite = Sprite.Create(Resources.Load("BallsSel/MediumSel") as Texture2D, selectBallButtons[i].GetComponentsInChildren<Image>(true)[1].sprite.rect, new Vector2(0.5f, 0.5f));
            selectBallButtons[i].GetComponentsInChildren<Image>(true)[2].sprite = Sprite.Create(Resources.Load("BallsSel/MediumSewing") as Texture2D, selectBallButtons[i].GetComponentsInChildren<Image>(true)[1].sprite.rect, new Vector2(0.5f, 0.5f));
        }
        Text aux = selectBallButtons[1].GetComponentsInChildren<Text>(true)[0];
        selectBallButtons[7].GetComponentsInChildren<Text>(true)[0].text = selectBallButtons[6].GetComponentsInChildren<Text>(true)[0].text =
            selectBallButtons[5].GetComponentsInChildren<Text>(true)[0].text = selectBallButtons[4].GetComponentsInChildren<Text>(true)[0].text =
            selectBallButtons[3].GetComponentsInChildren<Text>(true)[0].text = selectBallButtons[2].GetComponentsInChildren<Text>(true)[0].text = aux.text = languageManager.GetTextValue("Loc.MediaText");
    }

	/// <summary>
	/// Builds Parameters.MAX_THROWS types from buttons 2 onward by comparing each label with the
	/// localized texts. Dura maps to HARD, Media to MEDIUM, and anything else to SOFT. The white
	/// ball type comes from button 1 in the same way.
	/// </summary>
	void SelectedBalls(bool forPlayer1)
	{
        BocciaBall.BallType[] bts = new BocciaBall.BallType[Parameters.MAX_THROWS];

        for (int i = 0; i < bts.Length; i++)
        {
            bts[i] = (selectBallButtons[i + 2].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.DuraText") ? 
                BocciaBall.BallType.HARD : (selectBallButtons[i + 2].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.MediaText") ? 
                    BocciaBall.BallType.MEDIUM : BocciaBall.BallType.SOFT));
        }

        if (forPlayer1)
        {
            // Both fields get the same array reference, so the single-player modes share one ball
            // set; the player 2 path below assigns a new array and leaves player 1's unchanged.
            parameters.ballsPlayer1 = bts;
            parameters.ballsPlayer2 = bts;
            parameters.whiteBallType1 = parameters.whiteBallType2 =
                (selectBallButtons[1].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.DuraText") ? 
                BocciaBall.BallType.HARD : (selectBallButtons[1].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.MediaText") ?
                BocciaBall.BallType.MEDIUM : BocciaBall.BallType.SOFT));
        }
        else
        {
            parameters.ballsPlayer2 = bts;
            parameters.whiteBallType2 =
                (selectBallButtons[1].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.DuraText") ? 
                BocciaBall.BallType.HARD : (selectBallButtons[1].GetComponentInChildren<Text>().text == languageManager.GetTextValue("Loc.MediaText") ? 
                BocciaBall.BallType.MEDIUM : BocciaBall.BallType.SOFT));
        }
        // Cleared after storing, so the panel starts from medium for the next player or the next
        // visit.
        ResetBalls();
    }

    /// <summary>
    /// First press: stores balls for both players, then goes to the player 2 avatar panel in dual
    /// mode or to difficulty otherwise. Second press, reached only in dual mode, stores player 2's
    /// balls and starts the game.
    /// </summary>
    public void SelectionBallContinue()
    {
        if (!androidController.CanTouch())
            return;

        trOut = selectBallTr;

        if (Balls1Selected)
        {
            SelectedBalls(false);
            NewGamePlay();
        }
        else
        {
            Balls1Selected = true;
            SelectedBalls(true);
            if (parameters.gameModeSelected == Parameters.GameMode.DUAL_PLAYER)
            {
                trIn = avatarSelTr;
                currentButtons = avatarSelButtons;
                nextState = MenuState.AVATAR;
                // Avatar1Selected is already true here, so the title shown is the one for player
                // 2.
                SetSelectAvatarTittle();
            }
            else
            {
                trIn = dificultySelTr;
                currentButtons = dificultySelButtons;
                nextState = MenuState.DIFICULTAD;
                SetSelectDificultyTittle();
            }
        }
        trIn.gameObject.SetActive(true);
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;

        
    }

    public void SelectionBallAtras()
    {
        if (!androidController.CanTouch())
            return;

        trIn = avatarSelTr;
        trOut = selectBallTr;
        trIn.gameObject.SetActive(true);
        currentButtons = avatarSelButtons;
        // If player 1's balls are not stored yet, the avatar panel is returned to player 1; the
        // flag is cleared before SetSelectAvatarTittle reads it.
        if (!Balls1Selected)
        {
            Avatar1Selected = false;
        }
        nextState = MenuState.AVATAR;
        SetSelectAvatarTittle();
        buttonSelected = -1;
        state = MenuState.TRANSITION_DESP;

        ResetBalls();
    }



    

    /// <summary>
    /// Set by Update on the first mouse or touch press and never cleared here.
    /// </summary>
    bool touchEnabled = false;

    /// <summary>
    /// Método que simula la pulsación del botón 0 del mouse.
    /// </summary>
    public void BigButton1Preshed()
    {
        // In TITLE with the terms hidden this starts the same fade that any key does. In the menu
        // panels it sends pointer-down to the highlighted button; Update also calls it right after
        // each transition.
        switch (state)
        {
            case MenuState.TITLE:
                if (!termsPanTr.gameObject.activeSelf)
                {
                    trOut = titleTr;
                    state = MenuState.TRANSITION_FADE;
                    nextState = MenuState.MAIN;
                    trIn = mainMenuTr;
                    trIn.gameObject.SetActive(true);
                }
                else
                {
                    this.GetComponent<AudioSource>().PlayOneShot(fillClip);
                }
                break;

            case MenuState.TRANSITION_DESP:

                break;

            case MenuState.TRANSITION_FADE:

                break;

            default:
                // Unlike BigButton1Click, this checks for a null set, so it can run before Start
                // has assigned currentButtons.
                if (currentButtons != null && buttonSelected != -1)
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);

                break;
        }
    }

    /// <summary>
    /// Método que simula una release del botón 0 del mouse.
    /// </summary>
    public void BigButton1Click()
    {
        switch (state)
        {
            case MenuState.TITLE:
                // Moves the terms view by 0.1 per press and reverses at the ends. Going down from
                // 0.05 gives -0.05, which flips the direction so the next press goes up. It also
                // stops the AudioSource that BigButton1Preshed played.
                if (termsPanTr.gameObject.activeSelf)
                {
                    //IMPLEMENTACIÓN SCROLLRECT
                    if (scrollGoingDown)
                        scrollTerms.verticalNormalizedPosition -= 0.1f;
                    else
                        scrollTerms.verticalNormalizedPosition += 0.1f;

                    if (scrollTerms.verticalNormalizedPosition < 0.0f) scrollGoingDown = false;
                    if (scrollTerms.verticalNormalizedPosition > 1.0f) scrollGoingDown = true;

                    GetComponent<AudioSource>().Stop();
                }
                break;

            case MenuState.TRANSITION_DESP:

                break;

            case MenuState.TRANSITION_FADE:

                break;

            // A press and release moves the highlight to the next button. The released one gets up
            // and exit; the next gets enter. From -1 no release events are sent and the highlight
            // goes to 0.
            default:
                if (buttonSelected != -1)
                {
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
                    
                    ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
                    // The released button is kept so ResetReleasedButton can return it to its normal look
                    // 0.05 s later, after the exit event has run.
                    releasedButton = currentButtons[buttonSelected];
                    Invoke("ResetReleasedButton", 0.05f);
                }
                buttonSelected = (buttonSelected + 1) % currentButtons.Length;


                ExecuteEvents.Execute(currentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
                break;
        }
    }

    Button releasedButton;

    /// <summary>
    /// Invoke finds this method by its name string, so it must keep this name; it reads
    /// releasedButton when it runs, so it resets whichever button was stored last.
    /// </summary>
    public void ResetReleasedButton()
    {
        releasedButton.GetComponent<Animator>().SetTrigger("Normal");
    }
    

    /// <summary>
    /// Método que simula la pulsación larga del botón 0 del mouse.
    /// </summary>
    public void BigButton2Preshed()
    {
        BigButton1Longclick();
    }

    

    /// <summary>
    /// Método que simula la pulsación larga de la release del botón 0 del mouse.
    /// </summary>
    public void BigButton1Longclick()
    {
        // A long click accepts the terms on the title screen and activates the highlighted button
        // in the menu panels.
        switch (state)
        {
            case MenuState.TITLE:
                if (termsPanTr.gameObject.activeSelf)
                {
                    TermsAccepted();
                }
                
                break;

            case MenuState.TRANSITION_DESP:

                break;

            case MenuState.TRANSITION_FADE:

                break;

            default:
                if (buttonSelected != -1)
                {
                    // The GameObject is cached because the click handler usually replaces
                    // currentButtons and sets buttonSelected to -1; reading through the index
                    // again would then fail or reach another panel.
                    GameObject go = currentButtons[buttonSelected].gameObject;

                    ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerClickHandler);
                    ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerExitHandler);
                    ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerEnterHandler);
                }
                break;
        }
    }

    

    /**
     * bandera true para habilitar el sonido, false para deshabilitarlo
     * */
    public void SetFillSound(bool value)
    {
        // true re-enables the listeners for play mode only (RuntimeOnly) and false switches them
        // Off; mainMenu, ajustes, modoSel, avatarSel, selectBall and dificultySel buttons each
        // need an EventTrigger component.
        UnityEventCallState state = value ? UnityEventCallState.RuntimeOnly : UnityEventCallState.Off;
        for (int i = 0; i < mainMenuButtons.Length; i++)
        {
            SetEventTriggerState(mainMenuButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
        for (int i = 0; i < ajustesButtons.Length; i++)
        {
            SetEventTriggerState(ajustesButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
        for (int i = 0; i < modoSelButtons.Length; i++)
        {
            SetEventTriggerState(modoSelButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
        for (int i = 0; i < avatarSelButtons.Length; i++)
        {
            SetEventTriggerState(avatarSelButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
        for (int i = 0; i < selectBallButtons.Length; i++)
        {
            SetEventTriggerState(selectBallButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
        for (int i = 0; i < dificultySelButtons.Length; i++)
        {
            SetEventTriggerState(dificultySelButtons[i].gameObject.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, "PlayOneShot", state);
        }
    }

    private void SetEventTriggerState(EventTrigger ET, EventTriggerType ETType, string MethodName, UnityEventCallState NewState)
    {
        // Only persistent listeners, the ones set up in the inspector, are counted and changed; a
        // listener must match both the method name and the event type.
        for (int i = 0; i < ET.delegates.Count; i++)
        {
            EventTrigger.Entry trigger = ET.delegates[i];
            Debug.Log("    Triggers[i] " + trigger);
            Debug.Log("    eventID " + trigger.eventID);

            UnityEvent<BaseEventData> uEvent = trigger.callback;
            Debug.Log("    callback " + uEvent);
            for (int j = 0; j < uEvent.GetPersistentEventCount(); j++)
            {
                Debug.Log("        " + uEvent.GetPersistentMethodName(j) + " " + uEvent.GetPersistentTarget(j) + " " + trigger.eventID);
                if (uEvent.GetPersistentMethodName(j) == MethodName && trigger.eventID == ETType)
                {
                    Debug.Log("Set State to " + NewState);

                    uEvent.SetPersistentListenerState(j, NewState);
                }
            }
        }
    }
    /// <summary>
    /// With 12 or more characters it returns the even-indexed chars 0 to 10 plus the char-code sum
    /// from index 6 on, modulo 100. For example, "ABCDEFGHIJKL" gives "ACEGIK" plus 441 % 100,
    /// which is "ACEGIK41". There is no zero padding, so the suffix can be one digit.
    /// </summary>
    private string DeviceIdThing(string id)
    {
        string aux = string.Empty;

        if (id.Length >= 12)
        {

            for (int i = 0; i < 12; i += 2)
            {
                aux += id[i];
            }
            int sum = 0;
            for (int i = 6; i < id.Length; i++)
            {
                sum += id[i];
            }
            sum %= 100;
            aux += sum.ToString();
        }
        else if (id.Length > 6)
        {
            for (int i = 0; i < 6; i++)
            {
                aux += id[i];
            }
            int sum = 0;
            if(id.Length > 7)
            {
                for (int i = 6; i < id.Length; i++)
                {
                    sum += id[i];
                }
                sum %= 10;
            }
            else
            {
                sum = id[6];
            }
            aux += sum.ToString();
        }
        else
        {
            // Ids of six characters or fewer, including an empty one, are returned unchanged.
            aux = id;
        }
        return aux;
    }
}
