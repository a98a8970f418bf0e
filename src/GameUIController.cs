/*
 * Runs the in-match HUD for a boccia game: the two countdown clocks, the coin-toss result, the
 * ball, renounce and exit menus, the per-slot used-ball markers, the round score bars and the
 * turn-change banner. GameController drives it by calling its public methods, and it calls back
 * into GameController through TimerStop, BigButton1Preshed, state and Invoke. The current choice
 * in each menu is held only by which highlight GameObject is active, and a grey tint on
 * ballsImagesUI marks a ball type that cannot be thrown. Start must run before any other call
 * because it creates the type arrays, the pointer, the audio source and the baseline offsets. A
 * coin toss runs from LaunchCoin to the slowdown in Update and then to StartGame three seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using SmartLocalization;

/// <summary>
/// Most fields are assigned in the Inspector, and the methods below index those arrays directly
/// without checking their lengths.
/// </summary>
public class GameUIController : MonoBehaviour {

	/// <summary>
	/// This controller supplies parameters, nextPlayer, touch and exit state, and it receives the
	/// timer and button callbacks.
	/// </summary>
	public GameController gameCtrl;

	// ------------ ELEMENTOS DE UI DEL JUEGO ---------------------
	public Text textTime1;
	public Text textTime2;

	public Image bgTime1;
	public Image bgTime2;

	public Image avatar1;
	public Image avatar2;

	public Image bgAvatar1;
	public Image bgAvatar2;

	/// <summary>
	/// UpdateRounds fills rounds1 from index 6 - MAX_ROUNDS and rounds2 from index 0, advancing
	/// both together.
	/// </summary>
	public GameObject[] rounds1;
	public GameObject[] rounds2;

	public Image BGRedRounds;
	public Image BGBlueRounds;

	public Text totalPointsRed;
	public Text totalPointsBlue;

	/// <summary>
	/// UpdateResults fills only the first MAX_ROUNDS labels of each array.
	/// </summary>
	public Text[] rounds1R;
	public Text[] rounds2R;

	public Image[] bgRounds1R;
	public Image[] bgRounds2R;

	/// <summary>
	/// The three entries appear only when MAX_ROUNDS is at least 2, 4 and 6.
	/// </summary>
	public GameObject[] resultsObjects1;
	public GameObject[] resultsObjects2;

	/// <summary>
	/// A value of -1 means no big-button target is highlighted yet, and the first BigButton1Click
	/// moves it to 0.
	/// </summary>
	private int buttonSelected = -1;

	/// <summary>
	/// Holds the seconds left for player 1 and counts down in Update only while runTimer1 is true.
	/// </summary>
	private float timer1;
	private bool runTimer1;
	private float timer2;
	private bool runTimer2;

	public Text tittleText;
	public Text tittleText2;
	public Text parcialText;

	// ------------ ELEMENTOS DE UI DEL LANZAMIENTO -------
	public GameObject ballSelectionUI;
	/// <summary>
	/// Index 0 is hard, 1 is medium, 2 is soft and the last entry is renounce, and a grey colour
	/// means that entry cannot be chosen.
	/// </summary>
	public Image[] ballsImagesUI;
	/// <summary>
	/// These highlights run parallel to ballsImagesUI, and the active one is the selection that
	/// GetSelectedBall reads back.
	/// </summary>
	public Image[] arrayBallSelection;
	public int indexBallSelection;
	private bool canThrowHard;
	private bool canThrowMedium;
	private bool canThrowSoft;

	// ------------ ELEMENTOS DE UI DE RENUNCIAR -------
	public GameObject ballRenounceUI;
	public GameObject yesRenounceUI;
	public GameObject noRenounceUI;

	// ------------ ELEMENTOS DE UI DE SALIR -------
	public GameObject exitUI;
	public GameObject yesExitUI;
	public GameObject noExitUI;

	// ------------ ELEMENTOS DE UI DE BOLAS USADAS -------
	public Image[] redUsedBalls;
	public Image[] blueUsedBalls;
	/// <summary>
	/// Holds the ball type in each HUD slot, parallel to redUsedBalls; SetUISingleBall writes it
	/// and the BallOut and UseBallType lookups read it.
	/// </summary>
	private BocciaBall.BallType [] redUsedBallsType;
	private BocciaBall.BallType [] blueUsedBallsType;

	// ------------ INTERACCIONES CON EL BIGBUTTON -------
	public Button [] resultsButtons;
	public Button [] tournamentButtons;
	/// <summary>
	/// One synthetic pointer event is reused for every button event that the big-button methods
	/// simulate.
	/// </summary>
	private PointerEventData pointer;


	// ------------ ANIMACION DE TURNO -------
	public Animator newTurnGradientAnim;
	public Animator newTurnTextAnim;
	public Image newTurnGradientImage;
	public Text newTurnText;
	public Animator palaAnim;
	public Image palaImage;

	// ------------ ANIMACION DE SORTEO -------
	public Animator coinAnimator;
	private bool isCoinAnimated;
	private bool isTieBreak;
	/// <summary>
	/// A value of 1 means the toss went to red, and any other value is treated as blue.
	/// </summary>
	private int playerCoin;

	// -------------- IDIOMAS ------------------
	public LanguageManager languageManager;

	public Text ballSelectionTittle1;
	public Text ballSelectionTittle2;
	public Text ballSelectionHard;
	public Text ballSelectionMedium;
	public Text ballSelectionSoft;

	public Text renounceTittle;
	public Text renounceYes;
	public Text renounceNo;

	public Text exitText;
	public Text exitYes;
	public Text exitNo;

	public Text tournamentContinue;



	/// <summary>
	/// Start captures the unscaled edge offsets so that SetUIRounds always works from them and
	/// never compounds earlier shifts.
	/// </summary>
	Vector2 redOffsetMax;
	Vector2 blueOffsetMin;

	new private AudioSource audio;
	public AudioClip optionSelectedClip;
	public AudioClip changeTurnClip;
	public AudioClip endRoundClip;
	public AudioClip nearlyBallClip;

	/// <summary>
	/// Counts the time since the last automatic yes/no toggle of the exit dialog.
	/// </summary>
	protected float auxTimer;

	/// <summary>
	/// BigButton1Click sets this just before it schedules ResetReleasedButton.
	/// </summary>
	private Button releasedButton;

	void Start(){

		// ---------- IDIOMAS -------------

		languageManager = LanguageManager.Instance;

		// A Spanish system language loads es-ES and every other language loads en, and later code
		// compares languageCode with "en" to build English word order.
		if(Application.systemLanguage == SystemLanguage.Spanish){
			languageManager.ChangeLanguage("es-ES");
		}else{
			languageManager.ChangeLanguage("en");
		}
		
		ballSelectionTittle1.text = languageManager.GetTextValue("Loc.BallSelectionTittle1");
		ballSelectionTittle2.text = languageManager.GetTextValue("Loc.BallSelectionTittle2");

		ballSelectionHard.text = languageManager.GetTextValue("Loc.BallSelectionHard");
		ballSelectionMedium.text = languageManager.GetTextValue("Loc.BallSelectionMedium");
		ballSelectionSoft.text = languageManager.GetTextValue("Loc.BallSelectionSoft");

		renounceTittle.text = languageManager.GetTextValue("Loc.RenounceTittle");
		renounceNo.text = languageManager.GetTextValue("Loc.RenounceNo");
		renounceYes.text = languageManager.GetTextValue("Loc.RenounceYes");

		exitText.text = languageManager.GetTextValue("Loc.ExitTittle");
		exitYes.text = languageManager.GetTextValue("Loc.RenounceYes");
		exitNo.text = languageManager.GetTextValue("Loc.RenounceNo");

		// The Continue button images are replaced with localized textures, and Sprite.Create
		// reuses the rect of the current sprite, so a sprite must already be assigned.
		Image img = tournamentButtons[0].transform.FindChild("IconImage").GetComponent <Image>();
		Image img2 = tournamentButtons[0].transform.FindChild("HighlightedImage").GetComponent <Image>();
		img.sprite = Sprite.Create(languageManager.GetTexture("Loc.Continuar"), img.sprite.rect, new Vector2(0.5f,0.5f));
		img2.sprite = Sprite.Create(languageManager.GetTexture("Loc.ContinuarSel"), img2.sprite.rect, new Vector2(0.5f,0.5f));


		// ---------- Resto -------------

		pointer = new PointerEventData(EventSystem.current);
		// Both arrays are sized to MAX_THROWS, and SetUIBalls indexes redUsedBalls and
		// blueUsedBalls up to that same count.
		redUsedBallsType = new BocciaBall.BallType[Parameters.MAX_THROWS];
		blueUsedBallsType = new BocciaBall.BallType[Parameters.MAX_THROWS];

		// Copied once so that SetUIRounds can always offset from the original layout.
		redOffsetMax = new Vector2(BGRedRounds.rectTransform.offsetMax.x,BGRedRounds.rectTransform.offsetMax.y);
		blueOffsetMin = new Vector2(BGBlueRounds.rectTransform.offsetMin.x,BGBlueRounds.rectTransform.offsetMin.y);


		// The method reuses an AudioSource already on the object and adds one only if none exists.
		audio = gameObject.GetComponent<AudioSource>();
		if(!audio){
			audio = gameObject.AddComponent<AudioSource>();
		}
	}

	void Update(){
		// Actualizar timer
		if(runTimer1){
			// When the clock goes below zero, the method notifies the controller once and returns,
			// which skips the rest of this frame, including player 2's clock and the coin.
			timer1 -= Time.deltaTime;
			if(timer1 < 0){
				runTimer1 = false;
				gameCtrl.TimerStop(1);
				return;
			}else{
				// For example, timer1 = 125.7 gives minutes Floor(2.095) = 2, shown as "02", and
				// seconds Floor(5.7) = 5, shown as "05", so the label reads "02:05".
				float minutes = Mathf.Floor(timer1 / 60);
				string minutesStr = (minutes < 10 ? "0" + minutes : "" + minutes);
				float seconds = Mathf.Floor(timer1 % 60);
				string secondsStr = (seconds < 10 ? "0" + seconds : "" + seconds);
				textTime1.text = minutesStr + ":" + secondsStr;
			}
		}
		if(runTimer2){
			// This branch mirrors player 1's clock but stops with TimerStop(2).
			timer2 -= Time.deltaTime;
			if(timer2 < 0){
				runTimer2 = false;
				gameCtrl.TimerStop(2);
				return;
			}else{
				float minutes = Mathf.Floor(timer2 / 60);
				string minutesStr = (minutes < 10 ? "0" + minutes : "" + minutes);
				float seconds = Mathf.Floor(timer2 % 60);
				string secondsStr = (seconds < 10 ? "0" + seconds : "" + seconds);
				textTime2.text = minutesStr + ":" + secondsStr;
			}
		}

		// Animacion del sorteo
		if(isCoinAnimated){
			// Decelero el giro
			coinAnimator.speed -= Time.deltaTime * 0.8f;

			// LaunchCoin starts the speed at 5.0 and it drops by 0.8 per second, so it reaches 1.5
			// after about 4.4 seconds and then stops.
			if(coinAnimator.speed <= 1.5f){
				isCoinAnimated = false;
				coinAnimator.speed = 0;

				bool isRedPlayer = (playerCoin == 1);

				string aux = "";
				// English puts the colour before the verb phrase in a tie-break and uses literal
				// colour words, while other languages use localized colour words after the phrase.
				if(languageManager.CurrentlyLoadedCulture.languageCode == "en"){
					aux = (isTieBreak ? (isRedPlayer ? languageManager.GetTextValue("Loc.rojo") : languageManager.GetTextValue("Loc.azul")) + " balls " + languageManager.GetTextValue("Loc.EmpiezanLas") : languageManager.GetTextValue("Loc.JuegasCon") + " " + (isRedPlayer ? "red" : "blue")  + " balls");
				}else{
					aux = (isTieBreak ? languageManager.GetTextValue("Loc.EmpiezanLas") : languageManager.GetTextValue("Loc.JuegasCon")) + " " + (isRedPlayer ? languageManager.GetTextValue("Loc.rojas") : languageManager.GetTextValue("Loc.azules"));
				}
				if(gameCtrl.parameters.gameModeSelected == Parameters.GameMode.DUAL_PLAYER){
					aux +=  " " + languageManager.GetTextValue("Loc.Jugador1");
				}
				UpdateTittleLbl(aux);

				coinAnimator.enabled = false;
				// The red result uses sprite 8 and the other result uses sprite 0, so the
				// coin-sprite sheet must hold at least nine sprites.
				Sprite [] sprites = Resources.LoadAll<Sprite>("coin-sprite");

				// Aparezco la cara correspondiente de la moneda
				if(isRedPlayer){
					coinAnimator.gameObject.GetComponent<Image>().sprite = sprites[8];
				}else{
					coinAnimator.gameObject.GetComponent<Image>().sprite = sprites[0];
				}
				// The game starts three seconds after the coin stops so that the result stays
				// visible.
				Invoke("StartGame",3.0f);
			}
		}

		// When the exit dialog is open and touch is off, the highlight swaps between yes and no
		// every timeToChangeExitUI seconds, and GetExitSelection returns whichever is shown.
		if(gameCtrl.exitTouched && !gameCtrl.touchEnabled){
			auxTimer += Time.deltaTime;
			if(auxTimer > gameCtrl.parameters.timeToChangeExitUI){
				auxTimer = 0;
				ChangeExitSelection();
			}
		}
	}
	
	// ------------ Aparicion de la UI del lanzamiento ------------
	public void SetNoRenounceBalls(){
		// Hides the second title and the parent of the last highlight, which is the renounce
		// option.
		ballSelectionTittle2.gameObject.SetActive(false);
		arrayBallSelection[(arrayBallSelection.Length - 1)].transform.parent.gameObject.SetActive(false);
	}

	public void ShowBallSelection(){
		ballSelectionUI.SetActive(true);

		// Player 1 uses red and any other player number uses blue.
		bool player1turn = (gameCtrl.nextPlayer.numPlayer == 1);
		Color playerColor = (player1turn ? Color.red : Color.blue);

		// The last entry, renounce, is left out so that it keeps its own colour.
		for(int i = 0; i < (ballsImagesUI.Length - 1); i++){
			ballsImagesUI[i].color = playerColor;
		}
		
		canThrowSoft = (gameCtrl.nextPlayer.softBalls > 0);
		canThrowMedium = (gameCtrl.nextPlayer.mediumBalls > 0);
		canThrowHard = (gameCtrl.nextPlayer.hardBalls > 0);

		// The grey tint is applied after the player colour, so it wins, and the selection methods
		// rely on it.
		if(!canThrowSoft)
			ballsImagesUI[2].color = Color.grey;
		if(!canThrowMedium)
			ballsImagesUI[1].color = Color.grey;
		if(!canThrowHard)
			ballsImagesUI[0].color = Color.grey;
	

		// Si se esta en modo automatico, siempre aparece en dura
		if(!gameCtrl.touchEnabled || gameCtrl.nextPlayer.GetComponent<AIPlayer>().enabled) {
			

			if(canThrowHard){
				arrayBallSelection[0].gameObject.SetActive(true);
				indexBallSelection = 0;
			}
			else if(canThrowMedium){
				arrayBallSelection[1].gameObject.SetActive(true);
				indexBallSelection = 1;
			}
			else if(canThrowSoft){
				arrayBallSelection[2].gameObject.SetActive(true);
				indexBallSelection = 2;
			}
			else if(gameCtrl.parameters.renounceSelection){
				arrayBallSelection[3].gameObject.SetActive(true);
				indexBallSelection = 3;
			}
		}
	}

	public void ChangeSelectedBall(){
		// The index steps forward cyclically, skipping grey entries and also skipping renounce
		// when renounceSelection is off; at least one entry must qualify for the loop to end. For
		// example, from 0 with medium grey, it goes 1, which is skipped, then 2.
		int newIndex = (indexBallSelection + 1) % ballsImagesUI.Length;
		while(ballsImagesUI[newIndex].color == Color.grey || (newIndex == (ballsImagesUI.Length - 1) && !gameCtrl.parameters.renounceSelection))
			newIndex = (newIndex + 1) % ballsImagesUI.Length;
			
		arrayBallSelection[indexBallSelection].gameObject.SetActive(false);
		arrayBallSelection[(newIndex)].gameObject.SetActive(true);
		indexBallSelection = newIndex;
	}

	public void ResetSelectedBall(){
		// This assumes arrayBallSelection has at least four entries.
		arrayBallSelection[0].gameObject.SetActive(false);
		arrayBallSelection[1].gameObject.SetActive(false);
		arrayBallSelection[2].gameObject.SetActive(false);
		arrayBallSelection[3].gameObject.SetActive(false);
	}

	public void SelectedBallFromTouch(int sel){
		// Si no se puede lanzar se deja
		if(ballsImagesUI[sel].color == Color.grey)
			return;
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);

		// Only the tapped highlight is left active, and gameCtrl.BigButton1Preshed is then called
		// to continue the selection.
		for(int i = 0; i < arrayBallSelection.Length; i++)
			arrayBallSelection[i].gameObject.SetActive(false);
		arrayBallSelection[sel].gameObject.SetActive(true);
		gameCtrl.BigButton1Preshed();
	}

	public BocciaBall.BallType GetSelectedBall(){
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);
		// The checks run soft, medium, hard, so if the renounce highlight is active or nothing is
		// highlighted, the method returns BC2.
		if(arrayBallSelection[2].gameObject.activeSelf){
			return BocciaBall.BallType.SOFT;
		}else if(arrayBallSelection[1].gameObject.activeSelf){
			return BocciaBall.BallType.MEDIUM;
		}else if(arrayBallSelection[0].gameObject.activeSelf){
			return BocciaBall.BallType.HARD;
		}else{
			return BocciaBall.BallType.BC2;
		}
	}

	/// <summary>
	/// An argument of 0 picks no and any other value picks yes, and then the controller's press
	/// handler is called.
	/// </summary>
	public void SelectExitFromTouch(int sel){
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);

		yesExitUI.SetActive(false);
		noExitUI.SetActive(false);
		if(sel == 0)
			noExitUI.SetActive(true);
		else
			yesExitUI.SetActive(true);

		gameCtrl.BigButton1Preshed();
	}

	public void ChangeExitSelection(){
		// If neither option is active, yes becomes the active one.
		if(yesExitUI.activeSelf){
			yesExitUI.SetActive(false);
			noExitUI.SetActive(true);
		}else{
			yesExitUI.SetActive(true);
			noExitUI.SetActive(false);
		}
	}

	public void ResetExitSelection(){
		yesExitUI.SetActive(false);
		noExitUI.SetActive(true);
		// Also restarts the automatic toggle count that Update uses.
		auxTimer = 0;
	}

	public bool GetExitSelection(){
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);
		// Returns true only when the yes highlight is active.
		return yesExitUI.activeSelf;
	}

	public void SelectRenounceFromTouch(int sel){
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);

		yesRenounceUI.SetActive(false);
		noRenounceUI.SetActive(false);
		// An argument of 0 picks no and any other value picks yes, as in the exit dialog.
		if(sel == 0)
			noRenounceUI.SetActive(true);
		else
			yesRenounceUI.SetActive(true);

		gameCtrl.BigButton1Preshed();
	}

	public void ChangeRenounceSelection(){
		// The renounce dialog has no automatic toggle and changes only when this is called.
		if(yesRenounceUI.activeSelf){
			yesRenounceUI.SetActive(false);
			noRenounceUI.SetActive(true);
		}else{
			yesRenounceUI.SetActive(true);
			noRenounceUI.SetActive(false);
		}
	}
	
	public void ResetRenounceSelection(){
		yesRenounceUI.SetActive(false);
		noRenounceUI.SetActive(true);
	}

	public bool GetRenounceSelection(){
		audio.clip = optionSelectedClip;
		PlayOneShot(audio.clip);
		// Returns true only when the yes highlight is active.
		return yesRenounceUI.activeSelf;
	}

	// ------------- Animaciones sorteo y cambio de turno ----------
	public void StartGame(){
		SetUIBalls();
		ShowCurrentParcial(gameCtrl.isTieBreak, gameCtrl.numRounds);
		coinAnimator.gameObject.SetActive(false);
		ShowPlayerTurn(gameCtrl.nextPlayer, false);
		gameCtrl.state = GameController.GameState.CHANGE_TURN_IN;
		if(gameCtrl.nextPlayer.GetComponent<AIPlayer>().enabled){
			gameCtrl.Invoke("BigButton1PreshedAux", 1.0f);
		}
	}

	// ------------ Mensajes visuales -----------------
	public void BallOut(float time){
		// The pending hide is cancelled first so that an earlier timer cannot clear this new
		// message before its time is up.
		PlayOneShot(changeTurnClip);
		tittleText2.color = Color.black;
		tittleText2.text = languageManager.GetTextValue("Loc.BolaFuera");
		CancelInvoke("HideTittleText2");
		Invoke("HideTittleText2", time);
	}

	public void BallOut(BocciaBall ball){
		// Any colour other than "Red" goes to the blue slots. The cross overlay is shown on the
		// first slot of this ball's type that is already tagged Used.
		if (ball.player.ballColor == "Red") {
			for (int i = 0; i < redUsedBalls.Length; i++) {
				if (redUsedBallsType [i] == ball.typeBall && redUsedBalls [i].tag == "Used") {
					// GetComponentsInChildren returns the slot's own Image first, so index 1 is
					// its first child overlay.
					Image[] images = redUsedBalls[i].GetComponentsInChildren<Image>(true);
					images[1].gameObject.SetActive(true);
					break;
				}
			}
		} else {
			for (int i = 0; i < blueUsedBalls.Length; i++) {
				if (blueUsedBallsType [i] == ball.typeBall && blueUsedBalls [i].tag == "Used") {
					Image[] images = blueUsedBalls[i].GetComponentsInChildren<Image>(true);
					images[1].gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	public void TimeOut(){
		tittleText2.color = Color.black;
		tittleText2.text = languageManager.GetTextValue("Loc.TiempoAgotad");
		// The hide is not cancelled here, and UpdateResults cancels it so that the message
		// survives onto the results.
		Invoke("HideTittleText2",5.0f);
	}

	public void HideTittleText(){
		tittleText.text = "";
	}

	public void HideTittleText2(){
		tittleText2.text = "";
	}

	public void ChangeTurn(int player){
		// Player 1 gets the red counter background and any other value gets the blue one.
		if(player == 1){
			parcialText.GetComponentInParent<Image>().sprite = Resources.Load<Sprite>("ParcialCountRed");
		}else{
			parcialText.GetComponentInParent<Image>().sprite =  Resources.Load<Sprite>("ParcialCountBlue");
		}
	}

	// ---------------- ACTUALIZACIONES DE UI --------------------

	private void SetUISingleBall(BocciaBall.BallType typeBall, int index, bool isRed){
		// Picks the colour's slot images and its parallel type array.
		Image [] uiBalls = (isRed ? redUsedBalls : blueUsedBalls);
		BocciaBall.BallType [] usedBallsType = (isRed ? redUsedBallsType : blueUsedBallsType);

		string path = "";
		
		// Hard and soft use localized textures with the current sprite rect, medium loads a plain
		// resource, and BC2 leaves the sprite unchanged.
		switch(typeBall){
		case BocciaBall.BallType.BC2:
			break;
		case BocciaBall.BallType.HARD:
			path = (isRed ? "Loc.RojaDuraCaja": "Loc.AzulDuraCaja");
			
			uiBalls [index].sprite = Sprite.Create(languageManager.GetTexture(path), 
				uiBalls [index].sprite.rect, new Vector2(0.5f,0.5f));
			break;
		case BocciaBall.BallType.SOFT:
			path = (isRed ? "Loc.RojaBlandaCaja": "Loc.AzulBlandaCaja");
			
			uiBalls [index].sprite = Sprite.Create(languageManager.GetTexture(path), 
				uiBalls [index].sprite.rect, new Vector2(0.5f,0.5f));
			break;
		case BocciaBall.BallType.MEDIUM:
			path = (isRed ? "Balls/MRed" : "Balls/MBlue");
			uiBalls [index].sprite = Resources.Load<Sprite>(path);
			break;
		}
		// Every type, BC2 included, is reset to unused and its type is recorded for the later
		// lookups.
		uiBalls [index].tag = "Unused";
		usedBallsType [index] = typeBall;

		// Desactiva el overlay (la crucecilla que indica que la bola no se puede usar)
		Image [] images = uiBalls[index].gameObject.GetComponentsInChildren<Image>(true);
		images[1].gameObject.SetActive(false);
	}

	public void SetUIBalls(){
		// AI = 0 significa que no hay ningun AI aun de manera que se elige siempre por defecto la roja
		// AI = 1 significa que el roja es el AI, por defecto el que usará el jugador es el azul
		// AI = 2 significa que el azul es el AI, por defecto el que usará el jugador es el rojo
		bool player1AI = (gameCtrl.whoIsAI == 1);
		bool player2AI = (gameCtrl.whoIsAI == 2);

		// Each loadout array must have MAX_THROWS entries, and each slot is reactivated before it
		// is repainted.
		for(int i = 0; i < Parameters.MAX_THROWS; i++){
			// Reactiva todas las bolas
			redUsedBalls[i].gameObject.SetActive(true);
			blueUsedBalls[i].gameObject.SetActive(true);

			SetUISingleBall((player1AI ? gameCtrl.parameters.ballsComputer[i] : gameCtrl.parameters.ballsPlayer1[i]), i, true);
			SetUISingleBall((player2AI ? gameCtrl.parameters.ballsComputer[i] : gameCtrl.parameters.ballsPlayer2[i]), i, false);
		}

	}


	// Se le pasa una bola, si esta siendo usada, se pone en gris en la UI
	public void UseBallType(BocciaBall.BallType type, bool isRed){
		Image [] uiBalls;
		BocciaBall.BallType[] usedBallsArray;
		if(isRed){
			uiBalls = redUsedBalls;
			usedBallsArray = redUsedBallsType;
		}else{
			uiBalls = blueUsedBalls;
			usedBallsArray = blueUsedBallsType;
		}
		bool done = false;
		int i = 0;
		string path = "";
		// Only the first slot that matches the type and is not tagged Used is consumed. For
		// example, with red slots HARD, HARD, SOFT and slot 0 already used, a HARD call greys slot
		// 1. If nothing matches, nothing changes.
		while(!done && i < usedBallsArray.Length){
			if(type == usedBallsArray[i] && uiBalls[i].tag != "Used"){
				done = true; // Ya se ha usado el tipo de bola
				switch(type){
				case BocciaBall.BallType.BC2:
					break;
				case BocciaBall.BallType.HARD:
					path = "Loc.GrisDuraCaja"; // Se pone en gris la ui de la bola usada
					// The count comes from gameCtrl.nextPlayer rather than from isRed, so this
					// must be called while nextPlayer is the thrower.
					gameCtrl.nextPlayer.hardBalls--;
					uiBalls[i].sprite = Sprite.Create(languageManager.GetTexture(path), 
						uiBalls[i].sprite.rect, new Vector2(0.5f,0.5f));
					break;
				case BocciaBall.BallType.SOFT:
					path = "Loc.GrisBlandaCaja"; // Se pone en gris la ui de la bola usada
					gameCtrl.nextPlayer.softBalls--;
					uiBalls[i].sprite = Sprite.Create(languageManager.GetTexture(path), 
						uiBalls[i].sprite.rect, new Vector2(0.5f,0.5f));
					break;
				case BocciaBall.BallType.MEDIUM:
					path = "Balls/MGrey"; // Se pone en gris la ui de la bola usada
					gameCtrl.nextPlayer.mediumBalls--;
					uiBalls[i].sprite = Resources.Load<Sprite>(path);
					break;
				}
				// BC2 is tagged Used too, but its sprite and counts stay unchanged.
				uiBalls[i].tag = "Used";
			}
			i++;
		}
	}

	// Actualiza la ui de rondas para centrar los marcadores si hay menos de 6 rondas y que no se salgan de la barra
	public void SetUIRounds(){
		// Each missing round below six moves the bar edge by 54 units. For example, MAX_ROUNDS 4
		// moves red's right edge left by 108 and blue's left edge right by 108, and six or more
		// rounds leaves the bars as they are.
		BGRedRounds.rectTransform.offsetMax = new Vector2(redOffsetMax.x - 54 * Mathf.Max((6 - gameCtrl.parameters.MAX_ROUNDS) , 0), redOffsetMax.y);
		BGBlueRounds.rectTransform.offsetMin = new Vector2(blueOffsetMin.x + 54 * Mathf.Max((6 - gameCtrl.parameters.MAX_ROUNDS) , 0), blueOffsetMin.y);
	}

	// ------------- Lanzamiento de la moneda del sorteo -----------
	public void LaunchCoin(int player, bool isTieBreak){
		// The animator is re-enabled because Update turns it off after the previous toss.
		coinAnimator.enabled = true;
		this.isTieBreak = isTieBreak;
		playerCoin = player;
		coinAnimator.gameObject.SetActive(true);
		// Lo giro a toda velocidad
		coinAnimator.speed = 5.0f;
		// Pongo a true para que se vaya deacelerando en el update
		isCoinAnimated = true;
	}

	// ------------- Modifica manualmente la barra de puntos -----------
	public void UpdateRounds(int points, int player, int totalRed, int totalBlue){
		if(gameCtrl.audioCtrl){
			gameCtrl.audioCtrl.FadeInMusic();
		}
		PlayOneShot(endRoundClip);
		totalPointsBlue.text = "" + totalBlue;
		totalPointsRed.text = "" + totalRed;
		// The search starts at the first visible marker of the centred bar. For example,
		// MAX_ROUNDS 4 starts at i = 2 and j = 0, so the first empty round fills rounds1[2] and
		// rounds2[0].
		int i = 6 - gameCtrl.parameters.MAX_ROUNDS;
		int j = 0;
		bool empty = false;

		// Only rounds1 decides which round is empty, and if every marker is already active,
		// nothing is filled.
		while(i < rounds1.Length && !empty){
			// Si encuentra una vacia, para y la rellena
			if(!rounds1[i].activeSelf){
				empty = true;
				Text lbl1 = rounds1[i].transform.FindChild("Points").GetComponent<Text>();
				Text lbl2 = rounds2[j].transform.FindChild("Points").GetComponent<Text>();
				rounds1[i].SetActive(true);
				rounds2[j].SetActive(true);

				// The scoring player's marker shows the points and the other player's shows 0.
				if(player == 1){
					lbl1.text = "" + points;
					lbl2.text = "0";
				}else{ // Player = 2 (sino no entrarias al UpdateRounds)
					lbl2.text = "" + points;
					lbl1.text = "0";
				}
			}
			i++;
			j++;
		}
	}

	public void UpdateTittleLbl(string text){
		tittleText.text = text;
	}



	public void ResetTimers(){
		bool isBC3 = (gameCtrl.parameters.throwModeSelected == Parameters.ThrowMode.BC3);

		// Both clocks start at the same limit, taken from the BC3 or BC2 setting.
		timer1 = timer2 = (isBC3 ? gameCtrl.parameters.maxTimeBC3InSec : gameCtrl.parameters.maxTimeBC2InSec);

		// Actualizo el timer
		float minutes = Mathf.Floor(timer2/ 60);
		string minutesStr = (minutes < 10 ? "0" + minutes : "" + minutes);
		float seconds = Mathf.Floor(timer2% 60);
		string secondsStr = (seconds < 10 ? "0" + seconds : "" + seconds);

		textTime1.text = textTime2.text = minutesStr + ":" + secondsStr;

		// Desactivo los dos timers
		runTimer1 = runTimer2 = false;
	}
	
	// ---------- Reset de la UI del juego -----------------------
	public void Reset(){

		ResetTimers();

		tittleText2.text = "";

		// rounds2 is indexed with the same i, so it must be at least as long as rounds1.
		for(int i = 0; i < rounds1.Length; i++){
			rounds1[i].SetActive(false);
			rounds2[i].SetActive(false);
		}

		totalPointsBlue.text = "0";
		totalPointsRed.text = "0";
	}

	// ------- Para asignar en cada frame cual es el contador activo -------------
	public void SetPlayerTimer(bool player1start, bool player2start){
		// This is the only place the run flags are set, apart from the stop in Update and
		// ResetTimers.
		runTimer1 = player1start;
		runTimer2 = player2start;
	}

	// ------- RESULTADOS legacy---------
	public void setResultsFirstButtonTittle(string locText){
		// The first button shows the locText texture and locText + "Sel" when highlighted, and the
		// second always shows the exit textures.
		Image img = resultsButtons[0].transform.FindChild("IconImage").GetComponent <Image>();
		Image img2 = resultsButtons[0].transform.FindChild("HighlightedImage").GetComponent <Image>();
		img.sprite = Sprite.Create(languageManager.GetTexture(locText), img.sprite.rect, new Vector2(0.5f,0.5f));
		img2.sprite = Sprite.Create(languageManager.GetTexture(locText + "Sel"), img2.sprite.rect, new Vector2(0.5f,0.5f));

		img = resultsButtons[1].transform.FindChild("IconImage").GetComponent <Image>();
		img2 = resultsButtons[1].transform.FindChild("HighlightedImage").GetComponent <Image>();
		img.sprite = Sprite.Create(languageManager.GetTexture("Loc.Salir"), img.sprite.rect, new Vector2(0.5f,0.5f));
		img2.sprite = Sprite.Create(languageManager.GetTexture("Loc.SalirSel"), img2.sprite.rect, new Vector2(0.5f,0.5f));
	}

	// ------- RESULTADOS legacy---------
	public void UpdateResults(int winnerPoints, int [] res1, int [] res2){
		CancelInvoke("HideTittleText2"); // Si se ha agotado el tiempo impide que se borre el título
		// One result group appears for each pair of rounds, up to three groups.
		if(gameCtrl.parameters.MAX_ROUNDS >= 2){
			resultsObjects1[0].SetActive(true);
			resultsObjects2[0].SetActive(true);
		}
		if(gameCtrl.parameters.MAX_ROUNDS >= 4){
			resultsObjects1[1].SetActive(true);
			resultsObjects2[1].SetActive(true);
		}
		if(gameCtrl.parameters.MAX_ROUNDS >= 6){
			resultsObjects1[2].SetActive(true);
			resultsObjects2[2].SetActive(true);
		}

		// res1, res2 and both label arrays need at least MAX_ROUNDS entries.
		for(int i = 0; i < gameCtrl.parameters.MAX_ROUNDS; i++){
			rounds1R[i].text = "" + res1[i];
			rounds2R[i].text = "" + res2[i];
		}
	}

	// ---------------- ANIMACION PARA EL CAMBIO DE TURNO ---------------------

	// Coroutine necesario porque el nearlyBall hace que cambie de jugador pero no debe realizarse la animacion
	// Hasta que no termine de decir ¡Por poco!
	IEnumerator nearlyBallAux(Player player){
		// The full clip length must pass before the turn banner and clock start.
		yield return new WaitForSeconds(nearlyBallClip.length);
		ShowPlayerTurn(player, false);
		if(gameCtrl.nextPlayer.GetComponent<AIPlayer>().enabled){
			gameCtrl.Invoke("BigButton1PreshedAux", 1.0f);
		}
	}
	
	public void ShowPlayerTurn(Player player, bool nearlyBall){
		if(gameCtrl.audioCtrl){
			gameCtrl.audioCtrl.FadeInMusic();
		}
		// With nearlyBall set, the text, clock and animation are all deferred to nearlyBallAux.
		// The coroutine is started by name, so it can also be stopped by name.
		if(nearlyBall){
			PlayOneShot(nearlyBallClip);
			// Start a coroutine now that can be stopped anytime: 
			StartCoroutine("nearlyBallAux", player); // Para el "¡Por poco!"
		}else{
			PlayOneShot(changeTurnClip);
			// Dual-player mode shows the player number, while single-player mode shows a machine
			// or player label.
			if(gameCtrl.parameters.gameModeSelected == Parameters.GameMode.DUAL_PLAYER){
				if(languageManager.CurrentlyLoadedCulture.languageCode == "en"){
					newTurnText.text = "Player " + player.numPlayer + " turn";
				}else{
					newTurnText.text = languageManager.GetTextValue("Loc.TurnoJugador") + " " + player.numPlayer;
				}
			}else if(player.GetComponent<AIPlayer>().enabled){
				newTurnText.text = languageManager.GetTextValue("Loc.TurnoMaquina");
			}else{
				newTurnText.text = languageManager.GetTextValue("Loc.TurnoJugador");
			}

			// Starting the new player's clock also stops the other clock.
			if(player.numPlayer == 1){
				newTurnGradientImage.color = Color.red;
				palaImage.sprite = Resources.Load<Sprite> ("RedPaddle");
				SetPlayerTimer(true, false);
			}else{
				newTurnGradientImage.color =  Color.blue;
				palaImage.sprite = Resources.Load<Sprite> ("BluePaddle");
				SetPlayerTimer(false, true);
			}
			newTurnGradientAnim.SetBool("TurnIn", true);
			newTurnTextAnim.SetBool("TurnIn", true);
			palaAnim.SetBool("TurnIn", true);
		}
	}

	// Se le llama desde UIController y oculta la animacion cuando ya se ha terminado un turno
	public void HidePlayerTurn(){
		if(gameCtrl.audioCtrl){
			gameCtrl.audioCtrl.FadeOutMusic();
		}
		// Only the TurnOut flags are set here, and the TurnIn flags stay as ShowPlayerTurn left
		// them.
		newTurnGradientAnim.SetBool("TurnOut", true);
		newTurnTextAnim.SetBool("TurnOut", true);
		palaAnim.SetBool("TurnOut", true);
	}

	// Se le llama al principio de cada ronda para actualizar el contador correspondiente
	public void ShowCurrentParcial(bool isTieBreak, int numRounds){
		// A tie-break shows "X" and clears the title after 1.5 seconds.
		if(isTieBreak){
			UpdateTittleLbl(languageManager.GetTextValue("Loc.ParcialDesempate"));
			parcialText.text = "X";
			Invoke("HideTittleText", 1.5f);
		}else{
			// numRounds counts from zero, so 0 shows "1", and a negative value keeps the previous
			// text.
			if(numRounds >= 0){
				parcialText.text = "" + (numRounds + 1);
			}
			UpdateTittleLbl("");
		}
	}

	// ----------- Interaccion sonidos -----------

	private void PlayOneShot(AudioClip clip){
		// Every sound in this class goes through this check on soundOn.
		if(gameCtrl.parameters.soundOn){
			audio.PlayOneShot(clip);
		}
	}


	public void ResetReleasedButton(){
		// This runs 0.05 seconds after the simulated exit and forces the left button back to its
		// Normal state. It depends on releasedButton being set just before.
		releasedButton.GetComponent<Animator>().SetTrigger("Normal");
	}

	// ---------- Interaccion con el big button --------------
	public void BigButton1Preshed(){
		// Sends only a pointer-down, to the scores list or the tournament list, and does nothing
		// before a button has been highlighted.
		if(buttonSelected != -1){ // Si tengo seleccionado uno
			// Simula pulsarlo
			if(gameCtrl.android.sceneType == AndroidController.SceneType.SCORES){
				ExecuteEvents.Execute (resultsButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);
			}else{
				ExecuteEvents.Execute (tournamentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerDownHandler);
			}
		}
	}
	
	public void BigButton1Click(){
		// Releases and un-highlights the current button, then moves the highlight to the next one
		// in turn. For example, with two buttons it goes -1 to 0, 0 to 1 and 1 to 0.
		if(gameCtrl.android.sceneType == AndroidController.SceneType.SCORES){
			if(buttonSelected != -1){ // Si tengo seleccionado uno
				// Simula pulsarlo
				ExecuteEvents.Execute (resultsButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
				// Simula sacarlo del todo para que no se vea resaltado
				ExecuteEvents.Execute (resultsButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
				// The Normal trigger is forced 0.05 seconds later so that the released button does
				// not stay in its pressed look.
				releasedButton = resultsButtons[buttonSelected];
				Invoke("ResetReleasedButton", 0.05f);
			}
			// Simula entrar en el siguiente
			buttonSelected = (buttonSelected + 1)%resultsButtons.Length; 
			ExecuteEvents.Execute (resultsButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
		}else{
			if(buttonSelected != -1){ // Si tengo seleccionado uno
				// Simula pulsarlo
				ExecuteEvents.Execute (tournamentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerUpHandler);
				// Simula sacarlo del todo para que no se vea resaltado
				ExecuteEvents.Execute (tournamentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerExitHandler);
				releasedButton = tournamentButtons[buttonSelected];
				Invoke("ResetReleasedButton", 0.05f);
			}
			// Simula entrar en el siguiente
			buttonSelected = (buttonSelected + 1)%tournamentButtons.Length; 
			ExecuteEvents.Execute (tournamentButtons[buttonSelected].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
		}
	}

	public void BigButton1Longclick(){

		// A long press activates the highlighted button with a click and then an exit, and it does
		// nothing if no button is highlighted.
		if(buttonSelected != -1){ // Si tengo seleccionado uno
			// Simula pulsarlo
			if(gameCtrl.android.sceneType == AndroidController.SceneType.SCORES){
				GameObject button = resultsButtons[buttonSelected].gameObject;
				ExecuteEvents.Execute (button, pointer, ExecuteEvents.pointerClickHandler);
				ExecuteEvents.Execute (button, pointer, ExecuteEvents.pointerExitHandler);

			}else{
				GameObject button = tournamentButtons[buttonSelected].gameObject;
				ExecuteEvents.Execute (button, pointer, ExecuteEvents.pointerClickHandler);
				ExecuteEvents.Execute (button, pointer, ExecuteEvents.pointerExitHandler);

			}
		}


	}


}
