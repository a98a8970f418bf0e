/*
 * Registers three scene builders with Host by name, and each builder creates one scene's objects
 * from scratch when that scene is loaded. Small helpers (New, UI, Label, Img, Btn, MenuBtn, Panel)
 * compose every object. The builders then assign components directly to each other's fields, so
 * the scripts find the objects they need without searching. The menu and game builders each start
 * with their own Parameters object and event system, then add panels, buttons and controllers.
 * BuildPrecalc reads the static precalcType when it runs, so that field must be set before
 * "LaunchPreCalculate" is loaded; Program.Precalc sets it before each load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SmartLocalization.Editor;

// The scenes, built in code the way the editor's scene files would hold them: objects, names,
// tags, components, inspector values and button wiring, as far as the scripts reach.
public static class Scenes {

	/// <summary>
	/// Program.Main calls this first, before the first LoadLevel and before the precalculation
	/// path, so all three names are registered by the time either loads a scene.
	/// </summary>
	public static void Register() {
		Host.RegisterScene("MenuTest", BuildMenu);
		Host.RegisterScene("GameScene", BuildGame);
		Host.RegisterScene("LaunchPreCalculate", BuildPrecalc);
	}

	/// <summary>
	/// With a parent, the object is reparented first and its local position is then reset, so it
	/// sits at the parent's origin. Without a parent it stays at the scene root. Callers that set
	/// transform.position afterwards (Box, Ball) place the object in world space instead.
	/// </summary>
	static GameObject New(string name, Transform parent, params System.Type[] types) {
		GameObject go = new GameObject(name, types);
		if (parent != null) {
			go.transform.SetParent(parent);
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>
	/// Every UI element is created with a RectTransform among its component types.
	/// </summary>
	static GameObject UI(string name, Transform parent) {
		return New(name, parent, typeof(RectTransform));
	}

	static Text Label(string name, Transform parent, string text) {
		Text t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// A null tag leaves the object's default tag. MenuBtn passes "TittleImg" and "TittleImgSel"
	/// for its title pair.
	/// </summary>
	static Image Img(string name, Transform parent, string tag) {
		Image img = UI(name, parent).AddComponent<Image>();
		if (tag != null) img.tag = tag;
		return img;
	}

	/// <summary>
	/// Only the name and length are set. For example, the menu's "Press" clip lasts 0.2 s and the
	/// game's "EndRound" clip lasts 2 s.
	/// </summary>
	static AudioClip Clip(string name, float length) {
		return new AudioClip { name = name, length = length };
	}

	/// <summary>
	/// Each button carries an Image and an Animator alongside the Button. A null click leaves
	/// onClick empty, so callers such as the ajustes and ball loops can add their own listener
	/// later.
	/// </summary>
	static Button Btn(string name, Transform parent, UnityAction click) {
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Animator>();
		Button b = go.AddComponent<Button>();
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	// A menu button: its press sound on PointerDown, and the title images Start localizes.
	static Button MenuBtn(string name, Transform parent, UnityAction click, AudioSource press, AudioClip clip, bool titles) {
		Button b = Btn(name, parent, click);
		EventTrigger trigger = b.gameObject.AddComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		// The delegate captures this call's press source and clip. In BuildMenu every menu button
		// shares one AudioSource and the same "Press" clip.
		entry.callback.AddPersistentListener(press, "PlayOneShot", data => press.PlayOneShot(clip));
		trigger.delegates.Add(entry);
		if (titles) {
			Img("Tittle", b.transform, "TittleImg");
			Img("TittleSel", b.transform, "TittleImgSel");
		}
		return b;
	}

	/// <summary>
	/// Of the panels built in BuildMenu, only "pulsa" starts active. MainMenuMain, ajustes,
	/// modoSel, avatarSel, selectBall and dificultySel all start hidden.
	/// </summary>
	static GameObject Panel(string name, Transform parent, bool active) {
		GameObject go = UI(name, parent);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Produces untagged images named Tittle0 to Tittle(count-1); for example, count 3 gives
	/// Tittle0, Tittle1 and Tittle2. These are separate from the tagged "Tittle" children that
	/// MenuBtn makes.
	/// </summary>
	static GameObject[] Tittles(Transform parent, int count) {
		GameObject[] tittles = new GameObject[count];
		for (int i = 0; i < count; i++) tittles[i] = Img("Tittle" + i, parent, null).gameObject;
		return tittles;
	}

	// The values the match is tuned with on the stand-in's physics.
	static Parameters AddParameters(bool first) {
		// Each scene builds its own root-level object tagged "Parameters". The first flag is true
		// for the menu and precalculation scenes and false for the game scene.
		GameObject go = New("Parameters", null);
		go.tag = "Parameters";
		Parameters p = go.AddComponent<Parameters>();
		p.imthefirst = first;
		p.musicOn = p.soundOn = true;
		p.MAX_ROUNDS = 4;
		p.directionRotationVelocityLow = 30f; p.directionRotationVelocityMed = 50f; p.directionRotationVelocityHigh = 80f;
		p.angleRotationVelocityLow = 20f; p.angleRotationVelocityMed = 30f; p.angleRotationVelocityHigh = 45f;
		p.forceSelectionVelocityLow = 0.15f; p.forceSelectionVelocityMed = 0.25f; p.forceSelectionVelocityHigh = 0.4f;
		p.timeToChangeSelectedBallLow = 2f; p.timeToChangeSelectedBallMed = 1.5f; p.timeToChangeSelectedBallHigh = 1f;
		// The current values equal the Med entries above (50, 30, 0.25 and 1.5 s), so a freshly
		// built scene starts at the middle level of each setting.
		p.directionRotationVelocity = 50f; p.angleRotationVelocity = 30f; p.forceSelectionVelocity = 0.25f;
		p.timeToChangeSelectedBall = p.timeToChangeExitUI = 1.5f;
		p.minDistanceNearlyBall = 0.3f;
		p.forceAmount = 16;
		p.forceStepDenom = 25;
		p.redColorAngleSelection = Color.red;
		p.blueColorAngleSelection = Color.blue;
		// The chained assignment makes ballsPlayer1, ballsPlayer2 and ballsComputer refer to one
		// six-element array. A write through any of the three is therefore seen through the
		// others.
		p.ballsPlayer1 = p.ballsPlayer2 = p.ballsComputer = new BocciaBall.BallType[6];
		p.avatarDirectionOffset = 15f;
		p.avatarForceOffset = 0.08f;
		p.tecnicDirectionRotationVelocity = 15f;
		p.potenceForceSelectionVelocity = 0.08f;
		p.balancedDirectionRotationVelocity = 20f;
		p.balancedForceSelectionVelocity = 0.1f;
		// The allowed error shrinks with difficulty: direction and angle go 8, 4 and 1.5, and
		// force goes 0.06, 0.03 and 0.01. The Gauss spreads below fall from 0.8 to 0.15.
		p.easyDirectionError = 8f; p.easyAngleError = 8f; p.easyForceError = 0.06f;
		p.mediumDirectionError = 4f; p.mediumAngleError = 4f; p.mediumForceError = 0.03f;
		p.hardDirectionError = 1.5f; p.hardAngleError = 1.5f; p.hardForceError = 0.01f;
		p.easyGaussStdDev = 0.8f; p.mediumGaussStdDev = 0.5f; p.hardGaussStdDev = 0.3f; p.bossGaussStdDev = 0.15f;
		// Reach rises from hard to medium to soft: within the computer's forces (-0.45..-0.05) each
		// covers, in BC2 and BC3, the jack distances it is chosen for (hard to 6 m, soft from 8 m).
		BallParams(go.AddComponent<BC2BallParam>(), 1.1f, 0.75f);
		// BC2BallParam gets the same mass and drag as MediumBallParam (1.1 and 0.75). Drag falls
		// from hard 1.0 to medium 0.75 to soft 0.53, while every ball gets angularDrag 0.5.
		BallParams(go.AddComponent<HardBallParam>(), 1.2f, 1.0f);
		BallParams(go.AddComponent<MediumBallParam>(), 1.1f, 0.75f);
		BallParams(go.AddComponent<SoftBallParam>(), 1.0f, 0.53f);
		return p;
	}

	/// <summary>
	/// Each component passed must have public fields named exactly mass, drag, angularDrag and
	/// physicMaterial, typed to accept these values. GetField returns null for a missing name, and
	/// the SetValue call on that null would then throw. Each PhysicMaterial is named after the
	/// class, for example "SoftBallParam".
	/// </summary>
	static void BallParams(Component c, float mass, float drag) {
		// The four ball-parameter classes have the same fields.
		c.GetType().GetField("mass").SetValue(c, mass);
		c.GetType().GetField("drag").SetValue(c, drag);
		c.GetType().GetField("angularDrag").SetValue(c, 0.5f);
		c.GetType().GetField("physicMaterial").SetValue(c, new PhysicMaterial { name = c.GetType().Name });
	}

	static TouchInputModule AddEventSystem() {
		// The TouchInputModule is returned so each scene's AndroidController can receive it as
		// touchInput.
		return New("EventSystem", null, typeof(EventSystem), typeof(TouchInputModule)).GetComponent<TouchInputModule>();
	}

	static void BuildMenu() {
		Parameters parameters = AddParameters(true);
		TouchInputModule touch = AddEventSystem();
		GameObject canvas = UI("Canvas", null);
		// The menu's one AudioSource plays the presses and the fill, and the sound switch mutes it.
		GameObject menuGo = UI("Menus", canvas.transform);
		AudioSource press = menuGo.AddComponent<AudioSource>();
		MainMenu menu = menuGo.AddComponent<MainMenu>();
		menu.fillClip = Clip("Fill", 0.3f);
		menu.parameters = parameters;

		GameObject audioGo = New("AudioController", null);
		audioGo.tag = "AudioController";
		AudioController audioCtrl = audioGo.AddComponent<AudioController>();
		audioCtrl.iAmTheFirst = true;
		audioCtrl.parameters = parameters;
		audioCtrl.musicClips = new AudioClip[] { Clip("Music", 120f) };
		audioCtrl.musicSource = audioGo.GetComponent<AudioSource>();
		// Music plays at a fixed volume of 0.05. The music switch acts on this source, while the
		// sound switch acts on the shared press source.
		audioCtrl.musicSource.volume = 0.05f;
		audioCtrl.soundSource = press;

		// The object must keep the name "AndroidPlug": Program.Feed finds it by that name to
		// deliver switch lines such as "b1s" through MessageFromJava.
		GameObject android = New("AndroidPlug", null);
		AndroidController ac = android.AddComponent<AndroidController>();
		ac.sceneType = AndroidController.SceneType.MENU;
		ac.touchInput = touch;
		ac.menu = menu;
		ac.javaText = Label("JavaText", canvas.transform, "");
		ac.javaText2 = Label("JavaText2", canvas.transform, "");
		ac.javaText3 = Label("JavaText3", canvas.transform, "");
		// The menu and its AndroidController reference each other, and both links are set here
		// before any frame runs.
		menu.androidController = ac;
		AudioClip click = Clip("Press", 0.2f);

		GameObject title = UI("TitleScreen", menuGo.transform);
		// The title screen's own image is tagged "TittleImg", like the title children of menu
		// buttons.
		title.AddComponent<Image>().tag = "TittleImg";
		menu.pulsaTr = Panel("pulsa", title.transform, true).GetComponent<RectTransform>();
		GameObject terms = Panel("terms", title.transform, false);
		menu.termsPanTr = terms.GetComponent<RectTransform>();
		menu.textTerms = Label("TermsText", terms.transform, "");
		menu.scrollTerms = terms.AddComponent<ScrollRect>();
		// The accept button lives inside the hidden terms panel and calls menu.TermsAccepted. Its
		// label is filled at run time, since it starts empty.
		menu.acceptTermsButton = Btn("AcceptTermsButton", terms.transform, menu.TermsAccepted);
		menu.textButtonTerms = Label("Text", menu.acceptTermsButton.transform, "");

		GameObject main = Panel("MainMenuMain", menuGo.transform, false);
		// The music and sound buttons are built before the array so their Cross images can be
		// attached. Both crosses start disabled, meaning music and sound begin switched on,
		// matching musicOn and soundOn.
		Button music = MenuBtn("MusicButton", main.transform, audioCtrl.MusicOnOff, press, click, false);
		Button sound = MenuBtn("SoundButton", main.transform, audioCtrl.SoundOnOff, press, click, false);
		audioCtrl.musicCross = Img("Cross", music.transform, null);
		audioCtrl.soundCross = Img("Cross", sound.transform, null);
		audioCtrl.musicCross.enabled = audioCtrl.soundCross.enabled = false;
		// Order matters: indexes 0 to 5 are Quickmatch, Torneo, DualPlayer, Ajustes, music and
		// sound. The loop below relies on indexes 3 to 5.
		menu.mainMenuButtons = new Button[] {
			MenuBtn("QuickmatchButton", main.transform, menu.QuickmatchButton, press, click, true),
			MenuBtn("TorneoButton", main.transform, menu.TorneoButton, press, click, true),
			MenuBtn("DualPlayerButton", main.transform, menu.DualPlayerButton, press, click, true),
			MenuBtn("AjustesButton", main.transform, menu.AjustesButton, press, click, false),
			music, sound
		};
		// The caption names the highlighted entry: each entry's hidden label holds the key.
		Text caption = Label("Caption", main.transform, "");
		for (int i = 3; i < 6; i++) {
			ModeButton mode = menu.mainMenuButtons[i].gameObject.AddComponent<ModeButton>();
			mode.textUI = caption;
			// Keys by index: 3 gets "Loc.Ajustes", 4 "Loc.Musica" and 5 "Loc.Sonido". The label is
			// hidden and only supplies the text that SetText puts on the caption.
			mode.selfTextUI = Label("Key", mode.transform, i == 3 ? "Loc.Ajustes" : i == 4 ? "Loc.Musica" : "Loc.Sonido");
			mode.selfTextUI.gameObject.SetActive(false);
			EventTrigger.Entry enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
			enter.callback.AddPersistentListener(mode, "SetText", data => mode.SetText());
			// GetComponent finds the EventTrigger that MenuBtn created. Each of these three
			// buttons therefore ends up with two entries: PointerDown for the press sound and
			// PointerEnter for the caption.
			mode.GetComponent<EventTrigger>().delegates.Add(enter);
		}
		menu.localization = main.AddComponent<LocalizationScript>();
		// The sprite array holds one texture, loaded from the Resources path "PushToStart".
		menu.localization.sprites = new Texture2D[] { Resources.Load<Texture2D>("PushToStart") };
		Btn("LocalizationButton", main.transform, menu.localization.LoadLocalization);

		GameObject ajustes = Panel("ajustes", menuGo.transform, false);
		menu.ajustesTr = ajustes.GetComponent<RectTransform>();
		Label("AjustesTittle", ajustes.transform, "").gameObject.AddComponent<LocalizedText>().localizedKey = "Loc.Ajustes";
		// The array has seven slots: the six settings at indexes 0 to 5, plus the back button at
		// index 6.
		menu.ajustesButtons = new Button[7];
		string[] settings = { "NumParcialesButton", "VelDireccionButton", "VelAnguloButton", "VelFuerzaButton", "VelSeleccionButton", "RenounceButton" };
		for (int i = 0; i < settings.Length; i++) {
			// MenuBtn gets a null click, so the only onClick listener on a settings button is the
			// ChangeText or ChangeLevel added below.
			Button b = MenuBtn(settings[i], ajustes.transform, null, press, click, true);
			Text value = Label("Value", b.transform, "");
			// Index 0 (NumParciales) cycles the plain texts "4" and "2". Index 5 (Renounce) cycles
			// two localization keys, with localized set to true. Indexes 1 to 4 become ButtonLevel
			// entries instead.
			if (i == 0 || i == 5) {
				ButtonText bt = b.gameObject.AddComponent<ButtonText>();
				bt.text = value;
				bt.texts = i == 0 ? new string[] { "4", "2" } : new string[] { "Loc.RenounceNo", "Loc.RenounceYes" };
				bt.localized = i == 5;
				b.onClick.AddListener(bt.ChangeText);
				if (i == 0) menu.ButtonNumParciales = bt; else { menu.ButtonRenounce = bt; menu.textYesNoRenounce = value; }
			} else {
				ButtonLevel bl = b.gameObject.AddComponent<ButtonLevel>();
				bl.text = value;
				b.onClick.AddListener(bl.ChangeLevel);
				if (i == 1) menu.ButtonDirectionVel = bl;
				if (i == 2) menu.ButtonAngleVel = bl;
				if (i == 3) menu.ButtonForceVel = bl;
				if (i == 4) menu.ButtonSelectionTime = bl;
			}
			menu.ajustesButtons[i] = b;
		}
		menu.ajustesButtons[6] = MenuBtn("AjustesAtras", ajustes.transform, menu.AjustesAtras, press, click, false);
		// The back button's label is localized through the key "Loc.Atras".
		Label("Text", menu.ajustesButtons[6].transform, "").gameObject.AddComponent<LocalizedText>().localizedKey = "Loc.Atras";

		GameObject modo = Panel("modoSel", menuGo.transform, false);
		menu.modoSelTr = modo.GetComponent<RectTransform>();
		// modoSel has 3 Tittles and 3 buttons, the last being its back button.
		menu.modoTittles = Tittles(modo.transform, 3);
		menu.modoSelButtons = new Button[] {
			MenuBtn("BC2Button", modo.transform, menu.BC2Button, press, click, true),
			MenuBtn("BC3Button", modo.transform, menu.BC3Button, press, click, true),
			MenuBtn("SeleccionModoAtras", modo.transform, menu.SeleccionModoAtras, press, click, false)
		};

		GameObject avatar = Panel("avatarSel", menuGo.transform, false);
		menu.avatarSelTr = avatar.GetComponent<RectTransform>();
		// avatarSel has 4 Tittles and 5 buttons, the last being its back button.
		menu.avatarTittles = Tittles(avatar.transform, 4);
		menu.avatarSelButtons = new Button[] {
			MenuBtn("PotenteButton", avatar.transform, menu.PotenteButton, press, click, true),
			MenuBtn("EquilibradoButton", avatar.transform, menu.EquilibradoButton, press, click, true),
			MenuBtn("TecnicoButton", avatar.transform, menu.TecnicoButton, press, click, true),
			MenuBtn("NingunoButton", avatar.transform, menu.NingunoButton, press, click, true),
			MenuBtn("SeleccionAvatarAtras", avatar.transform, menu.SeleccionAvatarAtras, press, click, false)
		};

		GameObject balls = Panel("selectBall", menuGo.transform, false);
		menu.selectBallTr = balls.GetComponent<RectTransform>();
		menu.selectBallTittles = Tittles(balls.transform, 4);
		// Nine slots: index 0 is Continue, indexes 1 to 7 are balls, and index 8 is back.
		menu.selectBallButtons = new Button[9];
		menu.selectBallButtons[0] = MenuBtn("SelectionBallContinue", balls.transform, menu.SelectionBallContinue, press, click, true);
		for (int i = 1; i < 8; i++) {
			// Index 1 is named "WhiteBall" and indexes 2 to 7 become "Ball1" to "Ball6"; for
			// example, i = 4 gives "Ball3".
			Button b = MenuBtn(i == 1 ? "WhiteBall" : "Ball" + (i - 1), balls.transform, null, press, click, false);
			Img("Fill", b.transform, null);
			Img("Sewing", b.transform, null);
			Text label = Label("Text", b.transform, "");
			label.tag = "Media";
			// The label is declared inside the loop body, so each iteration captures its own label
			// and each button passes its own Text to ChangeBall.
			b.onClick.AddListener(() => menu.ChangeBall(label));
			menu.selectBallButtons[i] = b;
		}
		menu.selectBallButtons[8] = MenuBtn("SelectionBallAtras", balls.transform, menu.SelectionBallAtras, press, click, false);

		GameObject dificulty = Panel("dificultySel", menuGo.transform, false);
		menu.dificultySelTr = dificulty.GetComponent<RectTransform>();
		// dificultySel has 2 Tittles but 4 buttons.
		menu.dificultyTittles = Tittles(dificulty.transform, 2);
		menu.dificultySelButtons = new Button[] {
			MenuBtn("FacilButton", dificulty.transform, menu.FacilButton, press, click, true),
			MenuBtn("MedioButton", dificulty.transform, menu.MedioButton, press, click, true),
			MenuBtn("DificilButton", dificulty.transform, menu.DificilButton, press, click, true),
			MenuBtn("SeleccionDificultadAtras", dificulty.transform, menu.SeleccionDificultadAtras, press, click, false)
		};
	}

	// Court: the throwers stand at x = 6.2 and throw toward -x; the field is larger than the
	// court, so a ball that leaves the court stays on the ground. The jack's area is narrow
	// enough that the heading to it, with the AI's error, stays out of the sweep's skipped band.
	public const float BallRadius = 0.135f;
	/// <summary>
	/// Both spawns sit at x 6.2 and height 0.5, one metre apart along z.
	/// </summary>
	public static readonly Vector3 Spawn1 = new Vector3(6.2f, 0.5f, -0.5f);
	public static readonly Vector3 Spawn2 = new Vector3(6.2f, 0.5f, 0.5f);

	/// <summary>
	/// The position is set after New, so the centre is in world space. The trigger flag separates
	/// the solid Field from the trigger areas Court and WhiteBallArea.
	/// </summary>
	public static Collider Box(string name, Transform parent, Vector3 center, Vector3 size, bool trigger) {
		GameObject go = New(name, parent);
		go.transform.position = center;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// A ball with its arrow: Pivot is the direction arrow, Pivot/Arrow carries the force gauge
	// and Pivot/Aim sits on the arrow's -z, where the push goes.
	public static GameObject Ball(string name, Vector3 position) {
		GameObject go = New(name, null);
		go.transform.position = position;
		// The ball starts kinematic. Its sphere radius equals BallRadius, so a ball resting on the
		// field top at y 0 has its centre at 0.135.
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<SphereCollider>().radius = BallRadius;
		go.AddComponent<Renderer>();
		GameObject pivot = New("Pivot", go.transform);
		New("Arrow", pivot.transform).AddComponent<Renderer>();
		// New first zeroes Aim's local position; it is then moved one unit along the pivot's -z.
		// The whole pivot starts hidden.
		New("Aim", pivot.transform).transform.localPosition = new Vector3(0f, 0f, -1f);
		pivot.SetActive(false);
		return go;
	}

	static GameObject AngleSelector(string name, Transform parent) {
		GameObject sel = New(name, parent);
		sel.SetActive(false);
		return sel;
	}

	static void BuildGame() {
		Parameters parameters = AddParameters(false);
		TouchInputModule touch = AddEventSystem();
		GameObject canvas = UI("Canvas", null);

		GameObject uiGo = UI("GameUI", canvas.transform);
		GameUIController ui = uiGo.AddComponent<GameUIController>();
		GameObject ctrlGo = New("GameController", null);
		GameController ctrl = ctrlGo.AddComponent<GameController>();
		ui.gameCtrl = ctrl;
		// The UI and the controller reference each other; both links are set at build time.
		ctrl.gameUI = ui;
		ctrl.parameters = parameters;

		GameObject android = New("AndroidPlug", null);
		AndroidController ac = android.AddComponent<AndroidController>();
		ac.sceneType = AndroidController.SceneType.GAME;
		ac.gameCtrl = ctrl;
		ac.touchInput = touch;

		// Both timer names start with "Timer", which Program.Show uses to print them at most once
		// a second.
		ui.textTime1 = Label("Timer1", uiGo.transform, "");
		ui.textTime2 = Label("Timer2", uiGo.transform, "");
		ui.tittleText = Label("Tittle", uiGo.transform, "");
		ui.tittleText2 = Label("Tittle2", uiGo.transform, "");
		ui.parcialText = Label("Parcial", Img("ParcialCount", uiGo.transform, null).transform, "");
		ui.totalPointsRed = Label("TotalRed", uiGo.transform, "0");
		ui.totalPointsBlue = Label("TotalBlue", uiGo.transform, "0");
		ui.BGRedRounds = Img("RedRounds", uiGo.transform, null);
		ui.BGBlueRounds = Img("BlueRounds", uiGo.transform, null);
		ui.rounds1 = new GameObject[6];
		ui.rounds2 = new GameObject[6];
		ui.redUsedBalls = new Image[6];
		ui.blueUsedBalls = new Image[6];
		// Each side gets six round slots, each with a "Points" label and hidden at start. Each
		// side also gets six used-ball images, each with a hidden "Cross" child.
		for (int i = 0; i < 6; i++) {
			ui.rounds1[i] = Img("RedRound" + i, ui.BGRedRounds.transform, null).gameObject;
			ui.rounds2[i] = Img("BlueRound" + i, ui.BGBlueRounds.transform, null).gameObject;
			Label("Points", ui.rounds1[i].transform, "");
			Label("Points", ui.rounds2[i].transform, "");
			ui.rounds1[i].SetActive(false);
			ui.rounds2[i].SetActive(false);
			ui.redUsedBalls[i] = Img("RedBall" + i, uiGo.transform, null);
			Img("Cross", ui.redUsedBalls[i].transform, null).gameObject.SetActive(false);
			ui.blueUsedBalls[i] = Img("BlueBall" + i, uiGo.transform, null);
			Img("Cross", ui.blueUsedBalls[i].transform, null).gameObject.SetActive(false);
		}

		ui.ballSelectionUI = Panel("BallSelection", uiGo.transform, false);
		ui.ballSelectionTittle1 = Label("BallSelectionTittle1", ui.ballSelectionUI.transform, "");
		ui.ballSelectionTittle2 = Label("BallSelectionTittle2", ui.ballSelectionUI.transform, "");
		string[] options = { "HardOption", "MediumOption", "SoftOption", "GiveUpOption" };
		ui.ballsImagesUI = new Image[4];
		ui.arrayBallSelection = new Image[4];
		for (int i = 0; i < 4; i++) {
			// The loop index is copied into sel because a for-loop variable is one variable shared
			// by every iteration. Capturing i directly would make all four lambdas pass 4 once the
			// loop ends. With the copy, they pass 0 (Hard) to 3 (GiveUp).
			int sel = i;
			Button b = Btn(options[i], ui.ballSelectionUI.transform, () => ui.SelectedBallFromTouch(sel));
			ui.ballsImagesUI[i] = b.GetComponent<Image>();
			ui.arrayBallSelection[i] = Img("Selected", b.transform, null);
			ui.arrayBallSelection[i].gameObject.SetActive(false);
		}
		// Only the first three options get a Text child; GiveUpOption has none.
		ui.ballSelectionHard = Label("Text", ui.ballsImagesUI[0].transform, "");
		ui.ballSelectionMedium = Label("Text", ui.ballsImagesUI[1].transform, "");
		ui.ballSelectionSoft = Label("Text", ui.ballsImagesUI[2].transform, "");

		ui.ballRenounceUI = Panel("Renounce", uiGo.transform, false);
		ui.renounceTittle = Label("RenounceTittle", ui.ballRenounceUI.transform, "");
		Button renNo = Btn("RenounceNoButton", ui.ballRenounceUI.transform, () => ui.SelectRenounceFromTouch(0));
		Button renYes = Btn("RenounceYesButton", ui.ballRenounceUI.transform, () => ui.SelectRenounceFromTouch(1));
		ui.renounceNo = Label("Text", renNo.transform, "");
		ui.renounceYes = Label("Text", renYes.transform, "");
		ui.noRenounceUI = Img("Selected", renNo.transform, null).gameObject;
		ui.yesRenounceUI = Img("Selected", renYes.transform, null).gameObject;
		// Only the "no" marker stays visible, so the renounce panel opens with "no" selected. The
		// exit panel below follows the same pattern.
		ui.yesRenounceUI.SetActive(false);

		ui.exitUI = Panel("Exit", uiGo.transform, false);
		ui.exitText = Label("ExitTittle", ui.exitUI.transform, "");
		Button exitNo = Btn("ExitNoButton", ui.exitUI.transform, () => ui.SelectExitFromTouch(0));
		Button exitYes = Btn("ExitYesButton", ui.exitUI.transform, () => ui.SelectExitFromTouch(1));
		ui.exitNo = Label("Text", exitNo.transform, "");
		ui.exitYes = Label("Text", exitYes.transform, "");
		ui.noExitUI = Img("Selected", exitNo.transform, null).gameObject;
		ui.yesExitUI = Img("Selected", exitYes.transform, null).gameObject;
		ui.yesExitUI.SetActive(false);

		ui.newTurnGradientImage = Img("NewTurnGradient", uiGo.transform, null);
		ui.newTurnGradientAnim = ui.newTurnGradientImage.gameObject.AddComponent<Animator>();
		ui.newTurnText = Label("NewTurnText", uiGo.transform, "");
		ui.newTurnTextAnim = ui.newTurnText.gameObject.AddComponent<Animator>();
		ui.palaImage = Img("Pala", uiGo.transform, null);
		ui.palaAnim = ui.palaImage.gameObject.AddComponent<Animator>();
		ui.coinAnimator = Img("Coin", uiGo.transform, null).gameObject.AddComponent<Animator>();
		ui.coinAnimator.gameObject.SetActive(false);
		ui.optionSelectedClip = Clip("OptionSelected", 0.3f);
		ui.changeTurnClip = Clip("ChangeTurn", 1f);
		ui.endRoundClip = Clip("EndRound", 2f);
		ui.nearlyBallClip = Clip("NearlyBall", 1.5f);

		// The results panel hangs from the canvas rather than GameUI. Button 0 is Tournament and
		// button 1 is Salir.
		GameObject results = Panel("Results", canvas.transform, false);
		ui.resultsButtons = new Button[] {
			Btn("ButtonTournament", results.transform, ctrl.ButtonTournament),
			Btn("ButtonSalir", results.transform, ctrl.ButtonSalir)
		};
		ui.rounds1R = new Text[6];
		ui.rounds2R = new Text[6];
		for (int i = 0; i < 6; i++) {
			ui.rounds1R[i] = Label("RedResult" + i, results.transform, "");
			ui.rounds2R[i] = Label("BlueResult" + i, results.transform, "");
		}
		ui.resultsObjects1 = Tittles(results.transform, 3);
		ui.resultsObjects2 = Tittles(results.transform, 3);

		// The bracket: 8, 4, 2 and 1 matches, each 20 units square so a bar grows in half a
		// second.
		GameObject tournament = Panel("Tournament", canvas.transform, false);
		RectTransform bracket = tournament.GetComponent<RectTransform>();
		bracket.offsetMax = new Vector2(20 - Screen.width, 20 - Screen.height);
		TournamentController tc = tournament.AddComponent<TournamentController>();
		tournament.AddComponent<AudioSource>();
		tc.gameUI = ui;
		tc.tittle = Label("TournamentTittle", tournament.transform, "");
		tc.names = new Text[16];
		// Name0 is "Player" and Name1 to Name15 are "CPU 1" to "CPU 15".
		for (int i = 0; i < 16; i++) tc.names[i] = Label("Name" + i, tournament.transform, i == 0 ? "Player" : "CPU " + i);
		UTournament[][] rounds = new UTournament[4][];
		for (int r = 0; r < 4; r++) {
			// Shifting 8 right by r gives 8, 4, 2 and 1 matches for r = 0 to 3, which makes 15
			// matches in all.
			rounds[r] = new UTournament[8 >> r];
			for (int m = 0; m < rounds[r].Length; m++) {
				UTournament ut = UI("Match" + r + "_" + m, tournament.transform).AddComponent<UTournament>();
				ut.leftBotImg = Img("LeftBot", ut.transform, null);
				ut.rightBotImg = Img("RightBot", ut.transform, null);
				ut.upLeftImg = Img("UpLeft", ut.transform, null);
				ut.upRightImg = Img("UpRight", ut.transform, null);
				ut.winColor = Color.red;
				ut.normalColor = Color.white;
				// First-round match m takes names 2m and 2m+1; for example, Match0_3 takes Name6
				// and Name7. Later matches link to matches 2m and 2m+1 of the previous round and
				// become their fatherUT; for example, Match2_1 links Match1_2 and Match1_3.
				if (r == 0) {
					ut.leftName = tc.names[2 * m];
					ut.rightName = tc.names[2 * m + 1];
				} else {
					ut.botLeftUT = rounds[r - 1][2 * m];
					ut.botRightUT = rounds[r - 1][2 * m + 1];
					ut.botLeftUT.fatherUT = ut.botRightUT.fatherUT = ut;
				}
				rounds[r][m] = ut;
			}
		}
		tc.firstRound = rounds[0];
		tc.seccondRound = rounds[1];
		tc.thirdRound = rounds[2];
		tc.fourthRound = rounds[3];
		ui.tournamentButtons = new Button[] { Btn("ButtonPlayAgain", tournament.transform, ctrl.ButtonPlayAgain) };
		// All three results and tournament buttons get IconImage and HighlightedImage children.
		foreach (Button b in new Button[] { ui.resultsButtons[0], ui.resultsButtons[1], ui.tournamentButtons[0] }) {
			Img("IconImage", b.transform, null);
			Img("HighlightedImage", b.transform, null);
		}
		ctrl.tournamentUI = tc;
		ctrl.particlesTournament = New("ParticlesTournament", null);
		ctrl.particlesTournament.SetActive(false);

		// The field spans x and z from -30 to 30 with its top at y 0. The Court spans x -6.0 to
		// 6.5 and z -3 to 3, so the spawns at x 6.2 fall inside it. WhiteBallArea spans x -5.5 to
		// 2.0 and z -2.5 to 2.5.
		Box("Field", null, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f), false).tag = "Field";
		ctrl.playerBallArea = Box("Court", null, new Vector3(0.25f, 0.5f, 0f), new Vector3(12.5f, 2f, 6f), true);
		ctrl.whiteBallArea = Box("WhiteBallArea", null, new Vector3(-1.75f, 0.5f, 0f), new Vector3(7.5f, 2f, 5f), true);
		ctrl.whiteBallArea.gameObject.AddComponent<ColliderWhiteBallArea>().gameCtrl = ctrl;
		ctrl.whiteCrossTr = New("WhiteCross", null).transform;
		// The cross sits at ball-centre height above the field's origin.
		ctrl.whiteCrossTr.position = new Vector3(0f, BallRadius, 0f);
		ctrl.materialRedWin = new Material { name = "RedWin", color = Color.red };
		ctrl.materialBlueWin = new Material { name = "BlueWin", color = Color.blue };

		Player[] players = new Player[2];
		// Each player object carries both a HumanPlayer and a disabled AIPlayer, sharing one spawn
		// point and angle selector. players keeps the human, so player1 and player2 start as
		// HumanPlayer, and the white ball starts at player 1's spawn.
		for (int i = 0; i < 2; i++) {
			GameObject pg = New("Player" + (i + 1), null);
			HumanPlayer human = pg.AddComponent<HumanPlayer>();
			AIPlayer ai = pg.AddComponent<AIPlayer>();
			ai.enabled = false;
			Transform spawn = New("SpawnBallPoint", pg.transform).transform;
			spawn.position = i == 0 ? Spawn1 : Spawn2;
			GameObject sel = AngleSelector("AngleSelector", spawn);
			foreach (Player p in new Player[] { human, ai }) {
				p.gameCtrl = ctrl;
				p.numPlayer = i + 1;
				p.spawnBallPoint = spawn;
				p.angleSel = sel;
				p.angleTr = sel.transform;
			}
			players[i] = human;
		}
		ctrl.player1 = players[0];
		ctrl.player2 = players[1];
		ctrl.whiteBallTr = players[0].spawnBallPoint;

		AudioClip fieldHit = Clip("FieldHit", 0.3f), ballHit = Clip("BallHit", 0.3f);
		ctrl.arrayBalls = new BocciaBall[13];
		for (int i = 0; i < 13; i++) {
			// Balls 0 to 11 are parked at x 20 with z equal to their index: on the field but
			// outside the court, and inactive. Index 12, the white ball, starts at Spawn1, stays
			// active and is tagged "White".
			GameObject go = Ball(i < 12 ? "Ball" + i : "WhiteBall", i < 12 ? new Vector3(20f, BallRadius, i) : Spawn1);
			BocciaBall bb = go.AddComponent<BocciaBall>();
			// Every ball starts assigned to player 1 and that player's angle selector.
			bb.player = players[0];
			bb.directionArrow = go.transform.Find("Pivot");
			bb.directionTr = go.transform.Find("Pivot/Aim");
			bb.angleSel = players[0].angleSel;
			bb.angleTr = players[0].angleTr;
			// Angle rotation is limited to 270 to 350 degrees, the same range BuildPrecalc uses.
			bb.minAngleRotation = 270f;
			bb.maxAngleRotation = 350f;
			SoundCollision sc = go.AddComponent<SoundCollision>();
			sc.audioSource = go.AddComponent<AudioSource>();
			sc.fieldCollisionClip = fieldHit;
			sc.ballCollisionClip = ballHit;
			sc.gameCtrl = ctrl;
			if (i == 12) go.tag = "White"; else go.SetActive(false);
			ctrl.arrayBalls[i] = bb;
		}

		GameObject rig = New("CameraRig", null);
		GameObject cam = New("MainCamera", rig.transform, typeof(Camera));
		CameraController cc = New("CameraPivot", rig.transform, typeof(Animation)).AddComponent<CameraController>();
		cc.MainCamera = cam;
		// Index 0 is the side view, aimed at the white cross. Index 1 is the top view, with a null
		// target.
		cc.CameraPositions = new Vector3[] { new Vector3(12f, 4f, 0f), new Vector3(0f, 12f, 0f) };
		cc.CameraRotations = new Vector3[] { new Vector3(15f, 270f, 0f), new Vector3(90f, 270f, 0f) };
		cc.TargetCamera = new Transform[] { ctrl.whiteCrossTr, null };
		cc.CameraAnimations = new AnimationClip[] { new AnimationClip { name = "Side" }, new AnimationClip { name = "Top" } };
		// 1 - CameraType toggles between the two views: 0 becomes 1 and 1 becomes 0.
		Btn("CameraButton", canvas.transform, () => cc.ChooseCamera(1 - cc.CameraType));
	}

	// The ball type the next launch-precalculation scene measures.
	public static BocciaBallCalc.BallType precalcType;

	// One ball thrown from a spawn point like the game's, with the same parameters and arrow.
	static void BuildPrecalc() {
		Parameters parameters = AddParameters(true);
		Box("Field", null, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f), false).tag = "Field";
		GameObject pg = New("Player", null);
		HumanPlayer player = pg.AddComponent<HumanPlayer>();
		// The disabled player only supplies the spawn point that the calculation ball uses.
		player.enabled = false;
		player.spawnBallPoint = New("SpawnBallPoint", pg.transform).transform;
		player.spawnBallPoint.position = Spawn1;
		GameObject go = Ball("CalcBall", Spawn1);
		BocciaBallCalc calc = go.AddComponent<BocciaBallCalc>();
		calc.player = player;
		calc.directionArrow = go.transform.Find("Pivot");
		calc.directionTr = go.transform.Find("Pivot/Aim");
		// Here the angle selector is a child of the ball, whereas in the game it hangs from the
		// spawn point.
		calc.angleSel = AngleSelector("AngleSelector", go.transform);
		calc.angleTr = calc.angleSel.transform;
		calc.minAngleRotation = 270f;
		calc.maxAngleRotation = 350f;
		calc.parameters = parameters;
		// All three ball-parameter components come from the Parameters object built above.
		calc.softBallParam = parameters.GetComponent<SoftBallParam>();
		calc.medBallParam = parameters.GetComponent<MediumBallParam>();
		calc.hardBallParam = parameters.GetComponent<HardBallParam>();
		// Program.Precalc finds this object by the name "LaunchPreCalculate" and runs frames until
		// its component is disabled.
		calc.lpc = New("LaunchPreCalculate", null).AddComponent<LaunchPreCalculate>();
		calc.lpc.ball = calc;
		// precalcType is copied when the scene is built, so it must be set before each load of
		// this scene.
		calc.lpc.ballType = precalcType;
	}
}
