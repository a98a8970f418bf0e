/*
 * Runs one boccia match as a state machine held in state, advancing whenever BigButton1PreshedAux
 * is called from a click, a controller button or a timed Invoke. A round starts in ENTER_SCENE,
 * and the PLAYER1_TURN and PLAYER2_TURN states hand presses to the Player objects. THROWING lets
 * FixedUpdate wait for every ball to stop, then DelayToCheckBalls and checkNextTurn invalidate
 * balls that left the area. CalculateDistances re-sorts orderedBBallsByDistance around the white
 * ball, and ChangeTurn uses that order to pick who throws next. Once both players have finished,
 * CalculatePointsWon scores the round into pointsP1 and pointsP2, and then StartNewRound or
 * GameOver runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// Player fields may be swapped between the HumanPlayer and AIPlayer components on the same
/// GameObject (SetPlayerAsAI, ResetGame), so other code should read player1 and player2 fresh
/// rather than caching them.
/// </summary>
public class GameController : MonoBehaviour {
	public AndroidController android;

	public enum GameState{ENTER_SCENE, THROWING_COIN, TOURNAMENT, PLAYER1_TURN, PLAYER2_TURN, THROWING, 
							DELAY, BALLS_OUT, CHANGE_TURN_IN, CHANGE_TURN_OUT, FINISH_PARCIAL, GAME_OVER, EXITING};

	public GameObject resultsUI;
	public TournamentController tournamentUI;
	public GameUIController gameUI;
	public Player player1, player2;

	//un player va a ser la maquina y el otro el player, el objetivo es poder poner
	//a dos maquinas competir entre si o a dos players uno contra otro

	public Player nextPlayer;
	/// <summary>
	/// Number (1 or 2) of the player due to throw; ChangeTurn and ReLaunchWhiteBall compare it with
	/// Player.numPlayer.
	/// </summary>
	public int playerTurn;
	/// <summary>
	/// Player who threw the white ball this round; after the first round it alternates between 1
	/// and 2 at each new round.
	/// </summary>
	public int starterPlayer;
	/// <summary>
	/// Coloured balls thrown this round, excluding white-ball throws (see addBallToArray), sorted
	/// closest-first to the white ball by CalculateDistances.
	/// </summary>
	private ArrayList orderedBBallsByDistance;
	/// <summary>
	/// Every ball thrown this round, the white ball included; checkAllBallsVelocity and
	/// checkInvalidBalls scan this list.
	/// </summary>
	private ArrayList allBalls;
	/// <summary>
	/// Counts ChangeTurn calls within the round; it is reset to zero by StartNewRound.
	/// </summary>
	private int numTurns;
	/// <summary>
	/// Points per round, indexed by numRounds and sized to parameters.MAX_ROUNDS in Start; GameOver
	/// and CalculatePointsWon sum the whole array.
	/// </summary>
	private int[] pointsP1;
	private int[] pointsP2;
	/// <summary>
	/// Next unused slot in arrayBalls for NextBall; reset to 0 in StartNewRound.
	/// </summary>
	private int ballIndex;
	/// <summary>
	/// Set by GameOver in tournament mode when the AI side wins; ButtonTournament then replays
	/// instead of advancing.
	/// </summary>
	private bool playerLose;
	/// <summary>
	/// True when the closest valid ball of the last scored round was Red; in a tie-break it decides
	/// p1Win in GameOver.
	/// </summary>
	private bool winnerIsRed;

	/// <summary>
	/// True while the exit prompt is open; BigButton1Preshed then treats a press as a choice in
	/// that prompt.
	/// </summary>
	public bool exitTouched;
	/// <summary>
	/// Becomes true on the first accepted mouse press; the Escape handler only hides noExitUI once
	/// this is set.
	/// </summary>
	public bool touchEnabled;
	private SmartLocalization.LanguageManager languageManager;


	public Parameters parameters;
	public BC2BallParam bc2Param;
	public SoftBallParam softBallParam;
	public MediumBallParam medBallParam;
	public HardBallParam hardBallParam;

	public BocciaBall whiteBall;
	public bool isWhiteBallInArea;
	public Transform whiteBallTr;
	public Transform whiteCrossTr;

	public Material materialRedWin;
	public Material materialBlueWin;

	public Collider whiteBallArea;
	public Collider playerBallArea;

	//--------------------AUDIO

	public AudioController audioCtrl;
	//////////////////////////////////////

	public AnglesAndForcesHard precalcHard;
	public AnglesAndForcesMed precalcMed;
	public AnglesAndForcesSoft precalcSoft;

	public int whoIsAI = -1; //1 P1  2 P2  -1 NoneIA
	/// <summary>
	/// Defaults to ENTER_SCENE, the first enum member, unless a serialized value overrides it.
	/// </summary>
	public GameState state;
	/// <summary>
	/// While state is EXITING, turn changes write CHANGE_TURN_IN here instead of into state.
	/// </summary>
	public GameState exitLastState;
	public Parameters.ThrowMode throwModeSelected;

	/// <summary>
	/// Balls handed out in order by NextBall; the last element is always taken as the white ball by
	/// InitWhiteBall.
	/// </summary>
	public BocciaBall[] arrayBalls;

	/// <summary>
	/// Index of the current tournament stage, 0 to 3 picking the AI spread in BigButton1PreshedAux;
	/// reaching 4 ends the tournament.
	/// </summary>
	public int numRoundTournament;
	/// <summary>
	/// Incremented through playerFinished; when it reaches 2, checkNextTurn scores the round
	/// instead of changing turn.
	/// </summary>
	public int numPlayersEnded;
	/// <summary>
	/// Rounds already played in the match; it also serves as the index into pointsP1 and pointsP2
	/// for the round being scored.
	/// </summary>
	public int numRounds;
	public GameObject particlesTournament;



	/// <summary>
	/// Fills references left unset in the inspector and removes duplicate audio controllers before
	/// Start runs on any component.
	/// </summary>
	public virtual void Awake(){
		if (!android) {
			android = GameObject.Find("AndroidPlug").GetComponent<AndroidController>();
		}
		// The results panel is looked up as the child named Results under the object named Canvas;
		// if either is missing, resultsUI stays null.
		if (!resultsUI) {
			GameObject canvas = GameObject.Find("Canvas");
			if(canvas){
				Transform resultsObj = canvas.transform.FindChild("Results");
				if(resultsObj){
					resultsUI = resultsObj.gameObject;
				}
			}
		}

		//para evitar multiples objetos de musica si el cursor los ha duplicado
		GameObject[] objSoundControllers = GameObject.FindGameObjectsWithTag("AudioController");
		// Only when more than one tagged audio controller exists, every one not flagged
		// iAmTheFirst is destroyed, so exactly the flagged one survives.
		if (objSoundControllers.Length > 1) {
			foreach (GameObject g in objSoundControllers) {
				if(!g.GetComponent<AudioController>().iAmTheFirst){
					DestroyImmediate(g);
				}
			}
		}

		//----------------------AUDIO
		if(GameObject.Find("AudioController")){
			audioCtrl = GameObject.Find("AudioController").GetComponent<AudioController> ();
		}
		//////////////////////
	}
	// Use this for initialization
	public virtual void Start () {
		// The precalculated angle and force tables are created here only when nothing was assigned
		// in the inspector.
		if(precalcHard == null){
			precalcHard = new AnglesAndForcesHard();
		}
		if(precalcMed == null){
			precalcMed = new AnglesAndForcesMed();
		}
		if(precalcSoft == null){
			precalcSoft = new AnglesAndForcesSoft();
		}

		languageManager = SmartLocalization.LanguageManager.Instance;

		if (Application.systemLanguage == SystemLanguage.Spanish) {
			languageManager.ChangeLanguage("es-ES");			
		} else {
			languageManager.ChangeLanguage("en");	 
		}

		isWhiteBallInArea = false;

		// With two Parameters objects, the one flagged imthefirst is kept and the other is
		// destroyed; with one, parameters keeps its serialized value.
		GameObject[] parametersArray = GameObject.FindGameObjectsWithTag ("Parameters");
		if (parametersArray.Length > 1) {
			if(parametersArray[0].GetComponent<Parameters>().imthefirst){
				DestroyImmediate (parametersArray [1]);
				parameters = parametersArray[0].GetComponent<Parameters> ();
			}else{
				DestroyImmediate (parametersArray [0]);
				parameters = parametersArray[1].GetComponent<Parameters> ();
			}
			// Clearing the flag on the kept object means the next scene load's fresh copy will be
			// the one that keeps imthefirst set.
			parameters.imthefirst = false;
		}
		// The per-ball-type parameter components must sit on the same GameObject as Parameters.
		bc2Param = parameters.GetComponent<BC2BallParam> ();
		hardBallParam = parameters.GetComponent<HardBallParam> ();
		medBallParam = parameters.GetComponent<MediumBallParam> ();
		softBallParam = parameters.GetComponent<SoftBallParam> ();

		// Must run before the ball and player setup below, since it copies the throw mode and
		// avatars from the menu selection.
		LoadParametersFromMenu ();
		if (!parameters.renounceSelection) {
			gameUI.SetNoRenounceBalls();
		}

		// 12 and 13 are only initial capacities; ArrayList grows past them.
		if(orderedBBallsByDistance == null){
			orderedBBallsByDistance = new ArrayList (12);

		}
		if(allBalls == null){
			allBalls = new ArrayList(13);
		}
		// Arrays are created once and sized from parameters.MAX_ROUNDS, so parameters must be
		// resolved before this point.
		if(pointsP1 == null){
			pointsP1 = new int[parameters.MAX_ROUNDS];
		}
		if(pointsP2 == null){
			pointsP2 = new int[parameters.MAX_ROUNDS];
		}

		// InitWhiteBall needs arrayBalls and player1 set; whiteBall.player is assigned again
		// afterwards.
		InitWhiteBall ();
		whiteBall.player = player1;
		whiteBall.isWhiteBall = true;


		

		gameUI.ResetTimers ();

		// Tournament mode enters the TOURNAMENT screen first; otherwise state stays at its
		// serialized value, ENTER_SCENE by default.
		if (parameters.gameModeSelected == Parameters.GameMode.TOURNAMENT) {
			state = GameState.TOURNAMENT;
		}

		exitTouched = false;
		// This first press drives the state machine, either setting up round one or showing the
		// tournament stage.
		BigButton1Preshed ();
	}

	
	// Update is called once per frame
	public virtual void Update () {
		// Escape opens the exit prompt only if it is not already open, so repeated presses do
		// nothing.
		if (Input.GetKeyDown(KeyCode.Escape) && !gameUI.exitUI.activeSelf)
		{
			exitTouched = true;
			if (touchEnabled) {
				gameUI.noExitUI.SetActive(false);
			}
			gameUI.exitUI.SetActive(true);	
		}
		// A screen press counts as the big button only when no ball, renounce or exit dialog is
		// open and a turn has been assigned.
		if (Input.GetMouseButtonDown (0)) {
			// Returning here also skips the CHANGE_TURN_OUT check below for this frame.
			if(!android.CanTouch()){
				return;
			}
			touchEnabled = true;
			if (nextPlayer != null && !gameUI.ballRenounceUI.activeSelf && !gameUI.exitUI.activeSelf && !gameUI.ballSelectionUI.activeSelf) {
				BigButton1Preshed();
			}
		}

		// Polls every frame until the TurnOut animation has passed its end (normalizedTime above
		// 1), then resets the three animators and gives the turn to nextPlayer.
		if (state == GameState.CHANGE_TURN_OUT) {
			if (gameUI.newTurnGradientAnim.GetCurrentAnimatorStateInfo (0).normalizedTime > 1) {
				if (gameUI.newTurnGradientAnim.GetCurrentAnimatorStateInfo (0).IsName ("TurnOut")) {
					gameUI.newTurnGradientAnim.Rebind();
					gameUI.newTurnTextAnim.Rebind ();
					gameUI.palaAnim.Rebind ();
					gameUI.newTurnGradientAnim.SetBool ("TurnOut", false);
					gameUI.newTurnGradientAnim.SetBool ("TurnIn", false);
					gameUI.newTurnTextAnim.SetBool ("TurnOut", false);
					gameUI.newTurnTextAnim.SetBool ("TurnIn", false);
					gameUI.palaAnim.SetBool ("TurnOut", false);
					gameUI.palaAnim.SetBool ("TurnIn", false);
					// The state chosen here makes the BigButton1PreshedAux call below forward to
					// that player's BigButton1Preshed.
					if (nextPlayer.numPlayer == 1) {
						state = GameState.PLAYER1_TURN;
					} else {
						state = GameState.PLAYER2_TURN;
					}


					//-----------FADEOUT MUSIC
					if(audioCtrl){
						audioCtrl.FadeOutMusic();
					}
					//////////////////
					BigButton1PreshedAux();
				}
			}
		}
	}

	/// <summary>
	/// Checking in the physics step means ball velocities are read at the rate they are updated.
	/// </summary>
	public void FixedUpdate(){
		if (state == GameState.THROWING) {
			checkAllBallsVelocity();
		}
	}

	/// <summary>
	/// Overridable so derived controllers can load extra menu choices; the avatars are copied only
	/// for players that exist.
	/// </summary>
	protected virtual void LoadParametersFromMenu(){
		throwModeSelected = parameters.throwModeSelected;
		if (player1) {
			player1.avatarType = parameters.avatarPlayer1;
		}
		if (player2) {
			player2.avatarType = parameters.avatarPlayer2;
		}
	}


	/// <summary>
	/// Returns the next ball in arrayBalls and advances ballIndex; it is ready to aim but held
	/// still until thrown.
	/// </summary>
	public BocciaBall NextBall(){
		BocciaBall bb = arrayBalls [ballIndex++];
		bb.enabled = true;
		bb.gameObject.SetActive (true);
		// Kinematic means the ball ignores physics until the thrower releases it.
		bb.rigidbody.isKinematic = true;
		bb.directionArrow.rotation = Quaternion.identity;
		// Same aim rotation that InitWhiteBall and ReLaunchWhiteBall reset to.
		bb.angleTr.rotation = Quaternion.Euler (47.72408f, -90, -90);
		bb.forceMat.SetTextureOffset ("_MainTex", new Vector2(0,0));	
		bb.isWhiteBall = false;
		return bb;
	}

	/// <summary>
	/// Picks who throws next and returns true when that differs from the previous nextPlayer, which
	/// tells checkNextTurn to play the turn-change animation.
	/// </summary>
	public bool ChangeTurn(){
		Debug.Log ("Change Turn");
		// With no previous nextPlayer, player2 counts as previous, so a first choice of player1
		// reports a change.
		Player previousPlayer = player2;
		if (nextPlayer != null) {
			previousPlayer = nextPlayer;
		}

		// Both players go back to waiting and lose their ball in hand before the new turn is
		// chosen.
		player1.state = player2.state = Player.PlayerState.WAITING_TURN;
		player1.throwingBall = player2.throwingBall = null;
		numTurns++;
		bool isEmpiezaP1 = false;
		bool fin = true;
		int countInvalid = 0;
		// Skips invalid balls at the head of the sorted list to find the closest valid one.
		while (fin && countInvalid < orderedBBallsByDistance.Count) {
			if(((BocciaBall) orderedBBallsByDistance[countInvalid]).isInvalid){
				countInvalid++;
			}else{
				fin = false;
			}
		}
		// With no valid ball on the court, the turn stays with nextPlayer.
		if(countInvalid == orderedBBallsByDistance.Count){
			countInvalid--;
			playerTurn = nextPlayer.numPlayer;
		}else{
			// The side that is not closest throws: a Red closest ball gives turn 2, any other
			// colour gives turn 1.
			if(((BocciaBall)orderedBBallsByDistance[countInvalid]).tag == "Red"){
				playerTurn = 2;
			}else{
				playerTurn = 1;
			}
		}

		//siguiente possible turn
		isEmpiezaP1 = playerTurn == player1.numPlayer;
		// Provisional choice; the checks below can still hand the turn to the other player.
		nextPlayer = isEmpiezaP1? player1 : player2;

		//realizamos cambio de turno
		if (isEmpiezaP1) {
			// A player who has thrown MAX_THROWS balls cannot throw again, so the opponent keeps
			// throwing; for example, Red closest and player2 out of balls gives player1 the turn.
			if(player1.numBallsThrown >= Parameters.MAX_THROWS){
				playerTurn = player2.numPlayer;
				state = GameState.PLAYER2_TURN;
				nextPlayer = player2;
				gameUI.ChangeTurn(2);
			}else{
				state = GameState.PLAYER1_TURN;
				gameUI.ChangeTurn(1);
			}
		} else {
			if (player2.numBallsThrown >= Parameters.MAX_THROWS){
				playerTurn = player1.numPlayer;
				state = GameState.PLAYER1_TURN;
				nextPlayer = player1;
				gameUI.ChangeTurn(1);
			}else{
				state = GameState.PLAYER2_TURN;
				gameUI.ChangeTurn(2);
			}
		}

		// Compares by number rather than reference because the player fields may point at
		// different components of the same object.
		return previousPlayer.numPlayer != nextPlayer.numPlayer;
	}
		
	/// <summary>
	/// Scores the round once both players have finished, then schedules StartNewRound or GameOver.
	/// </summary>
	public void CalculatePointsWon(){
		// GAME_OVER is set first so presses are ignored by BigButton1PreshedAux while results
		// show.
		state = GameState.GAME_OVER;
		int count = 1;
		//find first ball non invalid
		bool fin = true;
		int countInvalid = 0;
		// Same search as in ChangeTurn: countInvalid ends on the closest valid ball, or equals
		// Count when none is valid.
		while (fin && countInvalid < orderedBBallsByDistance.Count) {
			if(((BocciaBall) orderedBBallsByDistance[countInvalid]).isInvalid){
				countInvalid++;
			}else{
				fin = false;
			}
		}
		// With no valid ball, a normal round counts with no points and an abandonment title; a
		// tie-break goes straight to GameOver with winnerIsRed unchanged.
		if(orderedBBallsByDistance.Count == countInvalid){
			if(!isTieBreak){
				numRounds++;
				if(numRounds >= parameters.MAX_ROUNDS){
					GameOver();
				}else{
					gameUI.UpdateTittleLbl(languageManager.GetTextValue("Loc.Abandono"));
					Invoke("StartNewRound", 6);
				}
			}else{
				isTieBreak = false;
				GameOver();
			}
		}else{

			// The closest valid ball decides the winning colour and is painted with the winning
			// material.
			string ballColor = ((BocciaBall)orderedBBallsByDistance[countInvalid]).tag;
			winnerIsRed = ballColor == "Red";
			Material auxMat;
			if(winnerIsRed){
				auxMat = materialRedWin;
			}else{
				auxMat = materialBlueWin;
			}
			((BocciaBall)orderedBBallsByDistance[countInvalid]).renderer.material = auxMat;
			// In a tie-break no points are recorded; only winnerIsRed matters.
			int playerWinParcial = 1;
			if (!isTieBreak) {
				BocciaBall bbAux;
				// Invalid balls of either colour are passed over without scoring; a valid ball of
				// the other colour stops the count. Example: Red, Red, Blue, Red gives Red 2
				// points.
				for (int i = countInvalid + 1; i < orderedBBallsByDistance.Count; i++) {
					bbAux = ((BocciaBall)orderedBBallsByDistance [i]);
					if (bbAux.tag == ballColor) {
						if (!bbAux.isInvalid) {
							bbAux.renderer.material = auxMat;
							count++;
						}
					} else if (!bbAux.isInvalid) {
						break;
					}
				}
				Debug.Log("NumRounds: "+numRounds);
				// Both sides are cleared for this round so only the winner's count remains.
				pointsP1 [numRounds] = pointsP2 [numRounds] = 0;
				// Red scores for whichever field has numPlayer 1: if player1.numPlayer is 1, the
				// points go to pointsP1, otherwise to pointsP2.
				if (winnerIsRed) {
					if (player1.numPlayer == 1) {
						pointsP1 [numRounds] = count;
						playerWinParcial = 1;
					} else {
						pointsP2 [numRounds] = count;
						playerWinParcial = 2;
					}
				} else {
					if (player1.numPlayer == 2) {
						playerWinParcial = 1;
						pointsP1 [numRounds] = count;
					} else {
						playerWinParcial = 2;
						pointsP2 [numRounds] = count;
					}
				}
				// numRounds now counts this round, so the labels below read index numRounds-1 and
				// show it as round numRounds.
				numRounds++;
				int ganadoP1 = 0;
				int ganadoP2 = 0;
				// Running totals across all rounds, passed to the round display.
				for (int p = 0; p < pointsP1.Length; p++) {
					ganadoP1 += pointsP1 [p];
					ganadoP2 += pointsP2 [p];
				}
				if (!isTieBreak) {
					gameUI.UpdateRounds (count, playerWinParcial, ganadoP1, ganadoP2);
				}

			}
			gameUI.tittleText.color = Color.black;
			gameUI.tittleText2.color = Color.black;
			// Result text is built in code: English when the loaded language is en, Spanish
			// otherwise.
			if (languageManager.CurrentlyLoadedCulture.languageCode == "en")
			{				
				// A tie-break shows 1 - 0 when Red won and 0 - 1 otherwise.
				if(isTieBreak){
					string ganador = "0";
					string perdedor = "0";
					if(winnerIsRed){
						ganador = "1";
					}else{
						perdedor = "1";
					}
					gameUI.UpdateTittleLbl("Results of partial X:");
					gameUI.tittleText2.text = ganador + " - " + perdedor;
				}else{
					gameUI.UpdateTittleLbl("Results of partial "+numRounds+":");
					gameUI.tittleText2.text = pointsP1[numRounds-1] + " - " + pointsP2[numRounds-1];
				}
			} else {
				if(isTieBreak){
					string ganador = "0";
					string perdedor = "0";
					if(winnerIsRed){
						ganador = "1";
					}else{
						perdedor = "1";
					}
					gameUI.UpdateTittleLbl("Resultado del parcial X:");
					gameUI.tittleText2.text = ganador + " - " + perdedor;
				}else{
					gameUI.UpdateTittleLbl("Resultado del parcial "+numRounds+":");
					gameUI.tittleText2.text = pointsP1[numRounds-1] + " - " + pointsP2[numRounds-1];
				}
			}
			// A 7-second delay leaves the partial result on screen before moving on.
			if (numRounds >= parameters.MAX_ROUNDS) {
				Invoke("GameOver", 7);
			} else {
				Invoke("StartNewRound", 7);
			}
		}
	}

	/// <summary>
	/// Resets the last ball in arrayBalls as the white ball owned by player1; a tie-break places it
	/// on the cross, otherwise at the spawn point, held kinematic.
	/// </summary>
	public void InitWhiteBall()
	{
		whiteBall = arrayBalls [arrayBalls.Length - 1];
		whiteBall.enabled = true;
		whiteBall.directionArrow.rotation = Quaternion.identity;
		whiteBall.angleTr.rotation = Quaternion.Euler (47.72408f, -90, -90);
		if (isTieBreak) {
			whiteBall.transform.position = whiteCrossTr.position;				
		} else {
			whiteBall.rigidbody.isKinematic = true;
			whiteBall.transform.position = whiteBallTr.position;
		}
		whiteBall.forceMat.SetTextureOffset ("_MainTex", new Vector2(0,0));
		whiteBall.isWhiteBall = true;
		whiteBall.player = player1;
	}

	/// <summary>
	/// Clears the court and player state, then re-enters ENTER_SCENE, which picks the thrower of
	/// the white ball.
	/// </summary>
	public void StartNewRound() {
		gameUI.tittleText2.text = string.Empty;
		isWhiteBallInArea = false;
		gameUI.ShowCurrentParcial (isTieBreak, numRounds);
		// Each thrown coloured ball is reset before the lists are cleared.
		for (int i = orderedBBallsByDistance.Count-1; i >= 0; i--) {
			((BocciaBall)orderedBBallsByDistance [i]).Reset ();
		}
		InitWhiteBall ();

		// The white ball was just reset by InitWhiteBall, so clearing allBalls also drops it until
		// it is thrown again.
		orderedBBallsByDistance.Clear ();
		allBalls.Clear ();
		numTurns = 0;
		numPlayersEnded = 0;
		player1.ResetPlayer ();
		player2.ResetPlayer ();

		// Restarting at 0 reuses the same ball objects from arrayBalls.
		ballIndex = 0;
		state = GameState.ENTER_SCENE;
		BigButton1PreshedAux ();
	}

	/// <summary>
	/// Registers a thrown ball: white-ball throws stay out of the distance list, and a white ball
	/// is added to allBalls only while allBalls does not hold exactly one entry, so a second
	/// white-ball throw does not add another.
	/// </summary>
	public void addBallToArray(BocciaBall bb) {
		if (!bb.player.hasToThrowWhiteBall) {
			orderedBBallsByDistance.Add(bb);
		}
		if (!bb.player.hasToThrowWhiteBall || allBalls.Count != 1) {
			allBalls.Add(bb);
		}
	}

	/// <summary>
	/// Restores both sides to human control and starts from round zero, where ENTER_SCENE chooses
	/// the AI side again.
	/// </summary>
	protected virtual void ResetGame(){
		numRounds = 0;
		isTieBreak = false;
		whiteBallTr = player1.spawnBallPoint;
		player1.ResetPlayer ();
		player2.ResetPlayer ();

		// Disables the AIPlayer component and makes the HumanPlayer component on the same object
		// the active player.
		player1.GetComponent<AIPlayer> ().enabled = false;
		player1 = player1.gameObject.GetComponent<HumanPlayer> ();
		player1.enabled = true;

		player2.GetComponent<AIPlayer> ().enabled = false;
		player2 = player2.gameObject.GetComponent<HumanPlayer> ();
		player2.enabled = true;

		StartNewRound ();
	}

	/// <summary>
	/// Called by a player with no balls left; two calls end the round.
	/// </summary>
	public void playerFinished(){
		numPlayersEnded++;
	}

	/// <summary>
	/// True while an extra round is played after level totals; it is cleared by ResetGame or by
	/// GameOver when no valid ball remains in the tie-break.
	/// </summary>
	public bool isTieBreak = false;
	/// <summary>
	/// Totals the points and either starts a tie-break round when they are level or shows the final
	/// result.
	/// </summary>
	protected virtual void GameOver(){
		int ganadoP1 = 0;
		int ganadoP2 = 0;
		for (int p = 0; p < pointsP1.Length; p++) {
			ganadoP1 += pointsP1 [p];
			ganadoP2 += pointsP2 [p];
		}
		// In a tie-break the totals are still level, so the winner is the colour that was closest,
		// Red counting as player1.
		bool p1Win = ganadoP1 > ganadoP2;

		if (isTieBreak) {
			p1Win = winnerIsRed;
		}
		// Level totals outside a tie-break start one extra round after 6 seconds instead of ending
		// the match.
		if (ganadoP1 == ganadoP2 && !isTieBreak) {
			isTieBreak = true;
			gameUI.UpdateTittleLbl(languageManager.GetTextValue("Loc.Empate"));
			gameUI.tittleText2.text = string.Empty;
			Invoke ("StartNewRound", 6);
		} else {
			string colorWinner;
			string colorLooser;
			Color color1;
			Color color2;
			// colorWinner holds player1's colour name and colorLooser holds player2's; p1Win then
			// chooses between them.
			if (player1.numPlayer == 1) {
				colorWinner = languageManager.GetTextValue("Loc.rojas");
				colorLooser = languageManager.GetTextValue("Loc.azules");
				color1 = Color.red;
				color2 = Color.blue;
			} else {
				colorWinner = languageManager.GetTextValue("Loc.azules");
				colorLooser = languageManager.GetTextValue("Loc.rojas");
				color1 = Color.blue;
				color2 = Color.red;
			}


			gameUI.tittleText.color = Color.black;
			gameUI.tittleText2.color = Color.black;
			string end= "";
			// Word order differs by language: colour first in English, colour last otherwise.
			if (languageManager.CurrentlyLoadedCulture.languageCode == "en")
			{
				end = (p1Win ? colorWinner : colorLooser) + " " + languageManager.GetTextValue ("Loc.GanaJugador");
				end +=" "+ ganadoP1 + " - " + ganadoP2;
			}
			else
			{
				end = languageManager.GetTextValue("Loc.GanaJugador")+ " "+(p1Win ? colorWinner : colorLooser);
				end +=" "+ ganadoP1 + " - " + ganadoP2;
			}
			gameUI.UpdateTittleLbl(languageManager.GetTextValue("Loc.ResultadoPartido"));
			gameUI.tittleText2.text = end;
			gameUI.UpdateResults(p1Win ? ganadoP1 : ganadoP2, pointsP1, pointsP2);
			// In a tournament the match counts as lost when the AI's side won; otherwise the stage
			// counter advances and particles appear after the fourth win.
			if (parameters.gameModeSelected == Parameters.GameMode.TOURNAMENT) {
				if ((p1Win && whoIsAI == 1) || (!p1Win && whoIsAI == 2)) {
					gameUI.setResultsFirstButtonTittle("Loc.OtraVez");
					playerLose = true;
				} else {
					numRoundTournament++;
					if (numRoundTournament == 4) {
						particlesTournament.SetActive(true);
					}
					playerLose = false;
					gameUI.setResultsFirstButtonTittle("Loc.Continuar");
				}
			} else {
				gameUI.setResultsFirstButtonTittle("Loc.OtraVez");
			}
			resultsUI.SetActive (true);
			state = GameState.GAME_OVER;
			// Puts the Android plug into score-screen mode before its button handler is called.
			android.sceneType = AndroidController.SceneType.SCORES;
			android.BigButton1Click ("");
			android.BigButton1Click ("");

		}

	}

	/// <summary>
	/// Runs after the balls have settled: re-sorts by distance, then scores the round or changes
	/// turn.
	/// </summary>
	private void checkNextTurn(){
		Player playerThrew;
		if (player1.state == Player.PlayerState.THROWING) {
			playerThrew = player1;
		} else {
			playerThrew = player2;
		}
		// Distances must be fresh before either ChangeTurn or CalculatePointsWon reads the sorted
		// list.
		CalculateDistances ();
		if (numPlayersEnded == 2) {
			CalculatePointsWon ();
			gameUI.ResetTimers ();
			return;
		}
		// When the same player keeps the turn, there is no animation and the next press goes
		// straight to that player.
		bool playerChanged = ChangeTurn();
		if (playerChanged) {
			if(state == GameState.EXITING){
				exitLastState = GameState.CHANGE_TURN_IN;
			}else{
				state = GameState.CHANGE_TURN_IN;
			}
			// True when the closest ball lies within minDistanceNearlyBall and is not the next
			// player's; it is passed to ShowPlayerTurn and stops the AI auto-press.
			bool playerDontThrowing = (((BocciaBall)orderedBBallsByDistance [0]).distanceToWhiteBall < parameters.minDistanceNearlyBall 
				&& ((BocciaBall)orderedBBallsByDistance [0]).player != nextPlayer);
			// An AI player gets an automatic press after 1 second.
			if (nextPlayer.GetComponent<AIPlayer> ().enabled && !playerDontThrowing) {
				Invoke ("BigButton1PreshedAux", 1);
			}
			gameUI.ShowPlayerTurn (nextPlayer, playerDontThrowing);
		} else {
			BigButton1PreshedAux ();
		}
	}

	/// <summary>
	/// Each valid ball slower than minVelocityToStop and touching the ground is stopped completely.
	/// </summary>
	private void checkAllBallsVelocity(){
		for (int i = 0; i < allBalls.Count; i++) {
			BocciaBall bb = ((BocciaBall)allBalls [i]);
			if (!bb.isInvalid) {
				if (bb.rigidbody) {
					if (bb.rigidbody.velocity.magnitude < parameters.minVelocityToStop && bb.IsGrounded()) {
						bb.rigidbody.velocity = Vector3.zero;
						bb.rigidbody.angularVelocity = Vector3.zero;
						// A stopped white-ball throw either lets the same player throw a coloured
						// ball, when inside the area, or counts as out and is relaunched after 3
						// seconds.
						if (bb.player.hasToThrowWhiteBall) {
							if (isWhiteBallInArea) {
								bb.player.state = Player.PlayerState.WAITING_TURN;
								bb.player.hasToThrowWhiteBall = false;
								state = bb.player.numPlayer == player1.numPlayer ? GameState.PLAYER1_TURN : GameState.PLAYER2_TURN;
								bb.player.throwingBall = null;
								bb.player.BigButton1Preshed();
							} else {
								state = GameState.BALLS_OUT;
								gameUI.BallOut(3);
								Invoke ("ReLaunchWhiteBall", 3);
							}
						} else {
							// Only when the last entry of allBalls is stopped does the round move
							// to DELAY; leaving THROWING stops further checks from FixedUpdate.
							if (bb != whiteBall) {
								bb.player.BallStoped ();
							}
							if (i == allBalls.Count - 1) {
								state = GameState.DELAY;
								Invoke ("DelayToCheckBalls", 1.5f);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs 1.5 seconds after the balls stop; if any ball left the area, a 3-second ball-out notice
	/// shows before the turn moves on.
	/// </summary>
	public void DelayToCheckBalls(){
		//if ball has exit from player area
		if (!checkInvalidBalls ()) {
			checkNextTurn ();
		} else {
			gameUI.BallOut(3);
			Invoke ("checkNextTurn", 3);
		}
	}

	/// <summary>
	/// Sets each ball's straight-line distance to the white ball, then sorts ascending so index 0
	/// is the closest.
	/// </summary>
	public void CalculateDistances(){
		for (int i = 0; i < orderedBBallsByDistance.Count; i++) {
			BocciaBall ballAux = (BocciaBall)orderedBBallsByDistance [i];
			Vector3 distanceVector = ballAux.transform.position -whiteBall.transform.position;
			ballAux.distanceToWhiteBall = distanceVector.magnitude;
		}

		orderedBBallsByDistance.Sort(new BocciaBallComparer ());
	}

	/// <summary>
	/// Orders balls by distanceToWhiteBall, smallest first.
	/// </summary>
	public class BocciaBallComparer:System.Collections.IComparer {
		public BocciaBallComparer()
		{
		}
		
		public int Compare(System.Object x, System.Object y)
		{
			return ((BocciaBall)x).distanceToWhiteBall.CompareTo(((BocciaBall)y).distanceToWhiteBall);
		}
	}

	/// <summary>
	/// Entering THROWING makes FixedUpdate start checking for stopped balls.
	/// </summary>
	public void ChangeStateToThrowing(){
		state = GameState.THROWING;
	}

	/// <summary>
	/// When a player's time runs out, the ball in hand is voided and the count is set to MAX_THROWS,
	/// so the turn logic treats that player as finished.
	/// </summary>
	public void TimerStop(int player){
		if (player == 1) {
			// A white ball in hand is not voided.
			if (player1.throwingBall != null && !player1.throwingBall.isWhiteBall) {
				player1.throwingBall.gameObject.SetActive (false);
				player1.throwingBall.isInvalid = true;
			}
			// Setting the count to MAX_THROWS makes ChangeTurn skip this player for the rest of
			// the round.
			player1.numBallsThrown = Parameters.MAX_THROWS;
			gameUI.TimeOut ();
			player1.RenounceBallsLeft ();
		} else {
			if (player2.throwingBall != null && !player2.throwingBall.isWhiteBall) {
				player2.throwingBall.gameObject.SetActive (false);
				player2.throwingBall.isInvalid = true;
			}
			player2.numBallsThrown = Parameters.MAX_THROWS;
			gameUI.TimeOut ();
			player2.RenounceBallsLeft ();
		}
	}

	/// <summary>
	/// Player 1's button acts when it is player 1's turn or when the device has a single button.
	/// </summary>
	public virtual void BigButtonP1Preshed(){
		// Player 2's button only acts on player 2's turn.
		if (nextPlayer.numPlayer == 1 || !android.thereAre2Buttons) {
			BigButton1Preshed ();
		}
	}

	public virtual void BigButtonP2Preshed(){
		if (nextPlayer.numPlayer == 2) {
			BigButton1Preshed ();
		}
	}

	/// <summary>
	/// With the exit prompt open, a press either closes the prompt or leaves the game, depending on
	/// the current exit selection.
	/// </summary>
	public virtual void BigButton1Preshed(){
		if (exitTouched) {
			if (!gameUI.GetExitSelection ()) {
				exitTouched = false;
				gameUI.exitUI.SetActive (false);
				gameUI.ResetExitSelection ();
			} else {
				ButtonSalir ();
			}
		}else{
			BigButton1PreshedAux();		
		}
	}

	/// <summary>
	/// Central dispatcher: what a press does depends only on state, and the states not listed do
	/// nothing.
	/// </summary>
	public void BigButton1PreshedAux(){
		switch (state) {
		case GameState.TOURNAMENT:
			// resetscores
			for (int i = 0; i < pointsP1.Length; i++) {
				pointsP1 [i] = 0;
				pointsP2 [i] = 0;
			}
			// Resets both score arrays, swaps the game UI for the tournament screen and sets the
			// AI spread for the stage.
			gameUI.gameObject.SetActive (false);
			tournamentUI.gameObject.SetActive (true);
			tournamentUI.ShowRound (numRoundTournament);
			// GAUSS
			switch (numRoundTournament) {
			// Stages 0 to 3 use easy, medium, hard and boss spreads; any other stage leaves
			// AIPlayer.stdDev unchanged.
			case 0:
				AIPlayer.stdDev = parameters.easyGaussStdDev;
				break;				
			case 1:
				AIPlayer.stdDev = parameters.mediumGaussStdDev;
				break;
			case 2:
				AIPlayer.stdDev = parameters.hardGaussStdDev;
				break;
			case 3:
				AIPlayer.stdDev = parameters.bossGaussStdDev;
				break;
			default:
				break;
			}

			android.sceneType = AndroidController.SceneType.TOURNAMENT;
			android.BigButton1Click ("");
			break;
		// Sets up a round: the first round chooses sides, colours and the AI, and later rounds
		// either start a tie-break or alternate who throws the white ball.
		case GameState.ENTER_SCENE:
			int pTurn1 = 1;
			int pTurn2 = 2;
			player1.SetPlayerAvatar ();
			player2.SetPlayerAvatar ();
			// First round: player1 is Red and throws the white ball, and a coin toss is shown
			// unless dontLaunchCoin is set.
			if (numRounds == 0) {
				gameUI.SetUIRounds ();
				playerTurn = 1;
				starterPlayer = 1;
				whiteBallTr = player1.spawnBallPoint;
				//Set the computer
				if (parameters.gameModeSelected == Parameters.GameMode.QUICK_MATCH || parameters.gameModeSelected == Parameters.GameMode.TOURNAMENT) {
					// Random.Range with integer bounds excludes the upper one, so the AI side is 1
					// or 2 with equal chance.
					whoIsAI = UnityEngine.Random.Range (1, 3);
					SetPlayerAsAI (whoIsAI);
				}
				player1.setColor ("Red");
				player2.setColor ("Blue");
				int cara = 1;
				if (cara == 1) {
					state = GameState.PLAYER1_TURN;
					whiteBall.player = player1;
					nextPlayer = player1;
					player1.hasToThrowWhiteBall = true;
					whiteBall.SetPhysics (parameters.whiteBallType1);
					gameUI.ChangeTurn (1);
				} else {
					state = GameState.PLAYER2_TURN;
					whiteBall.player = player2;
					nextPlayer = player2;
					player2.hasToThrowWhiteBall = true;
					whiteBall.SetPhysics (parameters.whiteBallType2);
					gameUI.ChangeTurn (2);
				}
				player1.SetPlayerTurn (pTurn1);
				player2.SetPlayerTurn (pTurn2);
				if (parameters.dontLaunchCoin) {
					gameUI.StartGame ();
				} else {
					state = GameState.THROWING_COIN;
					gameUI.LaunchCoin(whoIsAI == 1?2:1, false);
				}
			} else {
				// From here on the players keep the turn numbers they already hold.
				pTurn1 = player1.numPlayer;
				pTurn2 = player2.numPlayer;
				if (isTieBreak) {
					// A tie-break picks a random starter, and nobody throws the white ball because
					// InitWhiteBall already placed it on the cross.
					playerTurn = UnityEngine.Random.Range (1, 3);
					player1.hasToThrowWhiteBall = player2.hasToThrowWhiteBall = false;
					if (playerTurn == 1) {
						nextPlayer = player1;
					} else {
						nextPlayer = player2;
					}
					player1.SetPlayerTurn (pTurn1);
					player2.SetPlayerTurn (pTurn2);
					if (parameters.dontLaunchCoin) {
						gameUI.StartGame ();
					} else {
						state = GameState.THROWING_COIN;
						gameUI.LaunchCoin (nextPlayer.numPlayer, true);
						gameUI.ChangeTurn (playerTurn);
					}
				} else {
					// Normal later round: the white-ball thrower alternates, e.g. 1 last round
					// gives 2 now.
					if (starterPlayer == 1) {
						starterPlayer = 2;
					} else {
						starterPlayer = 1;
					}
				
					playerTurn = starterPlayer;
					if (player1.numPlayer == starterPlayer) {
						player1.hasToThrowWhiteBall = true;
						whiteBall.player = player1;
						whiteBall.SetPhysics (parameters.whiteBallType1);
						nextPlayer = player1;
					} else {
						player2.hasToThrowWhiteBall = true;
						whiteBall.player = player2;
						whiteBall.SetPhysics (parameters.whiteBallType2);
						nextPlayer = player2;
					}
					// The white ball is moved to the new thrower's spawn point.
					whiteBallTr = nextPlayer.spawnBallPoint;
					whiteBall.transform.position = whiteBallTr.position;
					player1.SetPlayerTurn (pTurn1);
					player2.SetPlayerTurn (pTurn2);
					if(state == GameState.EXITING){
						exitLastState = GameState.CHANGE_TURN_IN;
					}else{
						state = GameState.CHANGE_TURN_IN;
					}


					// An AI starter gets an automatic press after 1 second.
					if (nextPlayer.GetComponent<AIPlayer> ().enabled) {
						Invoke ("BigButton1PreshedAux", 1);					
					}
					gameUI.ChangeTurn (playerTurn);
					gameUI.SetUIBalls ();
					gameUI.ShowPlayerTurn (nextPlayer, false);
				}
			}
			// Ball selection is refreshed for both players in every round-setup branch.
			player1.SetBallsSelection ();
			player2.SetBallsSelection ();
			break;
		case GameState.PLAYER1_TURN:
			player1.BigButton1Preshed ();
			break;
		case GameState.PLAYER2_TURN:
			player2.BigButton1Preshed ();
			break;
		// A press only skips ahead once the TurnIn animation has finished; it then starts the out
		// animations and cancels any pending AI auto-press.
		case GameState.CHANGE_TURN_IN:
			if (gameUI.newTurnGradientAnim.GetCurrentAnimatorStateInfo (0).normalizedTime > 1) {
				if (gameUI.newTurnGradientAnim.GetCurrentAnimatorStateInfo (0).IsName ("TurnIn")) {
					gameUI.newTurnGradientAnim.Play("TurnOut",-1,0f);
					gameUI.newTurnTextAnim.Play ("NewTurnTextOut",-1,0f);
					gameUI.palaAnim.Play ("PalaAnimOut",-1,0f);
					gameUI.newTurnGradientAnim.SetBool ("TurnIn", false);
					gameUI.newTurnTextAnim.SetBool ("TurnIn", false);
					gameUI.palaAnim.SetBool ("TurnIn", false);
					CancelInvoke ("BigButton1PreshedAux");
					gameUI.HidePlayerTurn ();
					state = GameState.CHANGE_TURN_OUT;
				}
			}
			break;
		case GameState.CHANGE_TURN_OUT:
			break;
		case GameState.THROWING:
			break;
		case GameState.GAME_OVER:
			break;
		default:
			break;
		}
	}


	//Check if a ball is out of player area and invalidates it. Returns true if a ball was out,
	//false if all balls are inside the area.
	private bool checkInvalidBalls(){
		// The check covers every valid ball in allBalls, so several can be invalidated in one
		// call; the white ball is moved back instead of hidden.
		bool ret = false;
		for (int i = 0; i < allBalls.Count; i++) {
			BocciaBall bb = ((BocciaBall)allBalls [i]);
			if (!bb.isInvalid) {
				if (!playerBallArea.bounds.Contains (bb.transform.position)) {
					ret = true;
					state = GameState.BALLS_OUT;
					if(!bb.isWhiteBall){
						gameUI.BallOut(bb);
					}
					InvalidateBall (bb);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// A white ball goes back to the cross and stays valid; a coloured ball is hidden and marked
	/// invalid.
	/// </summary>
	public void InvalidateBall(BocciaBall bb){
		if (bb.isWhiteBall) {
			Vector3 originPos = whiteCrossTr.position;
			BocciaBall placedBall;
			bool salir = false;
			float distance;
			// Repeats until no coloured ball lies within a ball diameter of the target on the
			// ground plane; each clash moves the target past that ball along z.
			while (!salir) {
				salir = true;
				for (int i = 0; i < orderedBBallsByDistance.Count; i++) {
					placedBall = (BocciaBall)orderedBBallsByDistance [i];
					distance = Vector2.Distance (new Vector2 (placedBall.transform.position.x, placedBall.transform.position.z), new Vector2 (originPos.x, originPos.z));
					if (distance <= whiteBall.GetComponent<SphereCollider> ().radius * 2) {
						salir = false;
						// For example, with a radius of 0.1 the target moves to the clashing
						// ball's z plus 0.23, with y at 0.2.
						originPos = new Vector3 (	placedBall.transform.position.x,
							whiteBall.GetComponent<SphereCollider>().radius+0.1f,
							placedBall.transform.position.z + whiteBall.GetComponent<SphereCollider>().radius*2 + 0.03f);
						break;
					}
				}
			}
			bb.transform.position = originPos;
		} else {
			// Invalid balls stay in the lists but are skipped by scoring, turn choice and the
			// velocity checks.
			bb.gameObject.SetActive (false);
			bb.isInvalid = true;
		}
	}

	/// <summary>
	/// Called 3 seconds after a white-ball throw stopped outside the area.
	/// </summary>
	public void ReLaunchWhiteBall(){
		// If only the white ball has been thrown, the white-ball throw passes to the other player;
		// otherwise the white ball is placed on the cross.
		if (allBalls.Count == 1) {
			player1.state = player2.state = Player.PlayerState.WAITING_TURN;
			if (whiteBall.player == player2) {
				player1.hasToThrowWhiteBall = true;
				player2.hasToThrowWhiteBall = false;
				player2.throwingBall = null;
				player1.throwingBall = whiteBall;
				player1.throwingBall.angleSel= player1.angleSel;
				player1.throwingBall.angleTr = player1.angleTr;
				player1.setArrowTexture ();
				whiteBall.player = player1;
				whiteBall.SetPhysics (parameters.whiteBallType1);
				nextPlayer = player1;
				state = GameState.PLAYER1_TURN;
				playerTurn = player1.numPlayer;
				gameUI.ChangeTurn (1);
			} else {
				player2.hasToThrowWhiteBall = true;
				player1.hasToThrowWhiteBall = false;
				player1.throwingBall = null;
				player2.throwingBall = whiteBall;
				player2.throwingBall.angleSel = player2.angleSel;
				player2.throwingBall.angleTr = player2.angleTr;
				whiteBall.player = player2;
				whiteBall.SetPhysics (parameters.whiteBallType2);
				nextPlayer = player2;
				state = GameState.PLAYER2_TURN;
				playerTurn = player2.numPlayer;
				player2.setArrowTexture ();
				gameUI.ChangeTurn (2);
			}
			// Same reset as NextBall: held still, with the arrow and aim rotations restored.
			whiteBall.rigidbody.isKinematic = true;
			whiteBall.directionArrow.rotation = Quaternion.identity;
			whiteBall.angleTr.rotation = Quaternion.Euler (47.72408f, -90, -90);
			whiteBallTr = nextPlayer.spawnBallPoint;
			whiteBall.transform.position = whiteBallTr.position;
			gameUI.ShowPlayerTurn (nextPlayer, false);
			// Set after ShowPlayerTurn so the next press runs the turn-change animation.
			state = GameState.CHANGE_TURN_IN;

			if (nextPlayer.GetComponent<AIPlayer> ().enabled) {
				Invoke ("BigButton1PreshedAux", 1);					
			}
		} else {
			whiteBall.transform.position = whiteCrossTr.position;
		}
	}

	/// <summary>
	/// After the fourth tournament win, returns to the menu; otherwise it clears the scores and UI
	/// and restarts the match.
	/// </summary>
	public virtual void ButtonPlayAgain(){
		if (parameters.gameModeSelected == Parameters.GameMode.TOURNAMENT && numRoundTournament == 4) {
			ButtonSalir ();
		} else {
			android.sceneType = AndroidController.SceneType.GAME;
			resultsUI.SetActive (false);
			gameUI.gameObject.SetActive (true);
			tournamentUI.gameObject.SetActive (false);
			gameUI.Reset ();
			for (int i = 0; i < pointsP1.Length; i++) {
				pointsP1 [i] = 0;
				pointsP2 [i] = 0;
			}
			ResetGame ();
		}
	}

	/// <summary>
	/// From the results screen, a tournament win continues to the next stage, while a loss or a
	/// non-tournament match replays.
	/// </summary>
	public void ButtonTournament(){
		android.sceneType = AndroidController.SceneType.GAME;
		if (parameters.gameModeSelected == Parameters.GameMode.TOURNAMENT) {
			if (playerLose) {
				ButtonPlayAgain ();
			} else {
				state = GameState.TOURNAMENT;
				BigButton1PreshedAux ();
			}
		} else {
			ButtonPlayAgain ();
		}
	}

	/// <summary>
	/// Loads the menu scene by name.
	/// </summary>
	public void ButtonSalir()
	{
		android.sceneType = AndroidController.SceneType.MENU;
		Application.LoadLevel("MenuTest");
	}
		
	//----------------Sets the ai to the player selected
	public void SetPlayerAsAI(int player){
		// The computer's balls are drawn independently: 0 gives HARD, 2 gives SOFT and 1 gives
		// MEDIUM, each with equal chance.
		parameters.ballsComputer = new BocciaBall.BallType[Parameters.MAX_THROWS];
		int ballTypeNum;
		for (int i = 0; i < parameters.ballsComputer.Length; i++) {
			ballTypeNum = UnityEngine.Random.Range (0, 3);
			parameters.ballsComputer [i] = ballTypeNum == 0 ? 
				BocciaBall.BallType.HARD : ballTypeNum == 2 ? BocciaBall.BallType.SOFT : BocciaBall.BallType.MEDIUM;
		}
		ballTypeNum = UnityEngine.Random.Range (0, 3);
		BocciaBall.BallType whiteBallType = ballTypeNum == 0 ? 
			BocciaBall.BallType.HARD : ballTypeNum == 2 ? BocciaBall.BallType.SOFT : BocciaBall.BallType.MEDIUM;
		// Switches the chosen side to its AIPlayer component and stores its white-ball type in the
		// parameters slot for that side.
		if (player == 1) {
			player1.GetComponent<HumanPlayer> ().enabled = false;
			player1 = player1.gameObject.GetComponent<AIPlayer> ();
			player1.enabled = true;
			parameters.whiteBallType1 = whiteBallType;
			((AIPlayer)player1).SetDificulty (parameters.dificultySelected);
		}else {
			player2.GetComponent<HumanPlayer> ().enabled = false;
			player2 = player2.gameObject.GetComponent<AIPlayer> ();
			player2.enabled = true;
			parameters.whiteBallType2 = whiteBallType;
			((AIPlayer)player2).SetDificulty (parameters.dificultySelected);
		}
		// In a tournament the spread set by the stage is kept; other modes use a fixed 0.6.
		if (parameters.gameModeSelected != Parameters.GameMode.TOURNAMENT) {
			AIPlayer.stdDev = 0.6f;
		}
	}
}
