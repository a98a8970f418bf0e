using UnityEngine;

// Base de HumanPlayer y AIPlayer: bolas del jugador, turno y selectores que avanzan solos
public abstract class Player : MonoBehaviour {

	public enum PlayerState {WAITING_TURN, SELECTING_BALL, SELECTING_BALL_DIRECTION, SELECTING_RAMP_DIRECTION, SELECTING_ANGLE,
							SELECTING_FORCE, BALL_DIRECTION_AVATAR, SELECTING_FORCE_AVATAR, RENOUNCING, THROWING, FINISHED};

	public GameController gameCtrl;
	public int numPlayer;
	public PlayerState state;

	public BocciaBall throwingBall;
	public bool hasToThrowWhiteBall;
	public Parameters.AvatarType avatarType;

	public Transform spawnBallPoint;
	public GameObject angleSel;
	public Transform angleTr;
	public string ballColor;

	// Bolas de color repartidas en este parcial y las que quedan de cada tipo
	public int numBallsThrown;
	public int hardBalls, mediumBalls, softBalls;

	public float reducedDirectionRotationVelocity;
	public float reducedForceSelectionVelocity;

	// Tiempo desde el ultimo cambio del selector de bola o de renuncia
	protected float auxTimer;
	// Ya se ha avisado a GameController de que este jugador ha terminado el parcial
	private bool finished;

	public void Awake () {
		// Por si no se ha asignado en el inspector
		if (!gameCtrl) {
			GameObject go = GameObject.Find ("GameController");
			if (go) {
				gameCtrl = go.GetComponent<GameController> ();
			}
		}
	}

	public void Start () {
		// Nada mas: GameController reparte turno, color y bolas al empezar cada parcial
	}

	public void Update () {
		// Con pulsador (sin tactil) o en la maquina, los selectores avanzan solos en su turno
		if (gameCtrl.playerTurn != numPlayer || (gameCtrl.touchEnabled && !(this is AIPlayer))) {
			return;
		}
		if (state == PlayerState.SELECTING_BALL || state == PlayerState.RENOUNCING) {
			auxTimer += Time.deltaTime;
			if (auxTimer > gameCtrl.parameters.timeToChangeSelectedBall) {
				auxTimer -= gameCtrl.parameters.timeToChangeSelectedBall;
				if (state == PlayerState.SELECTING_BALL) {
					gameCtrl.gameUI.ChangeSelectedBall ();
				} else {
					gameCtrl.gameUI.ChangeRenounceSelection ();
				}
			}
		}
	}

	public abstract void BigButton1Preshed ();

	public virtual void SetPlayerAvatar () {
	}

	// La blanca mientras le toque lanzarla; si no, la siguiente bola de color si le quedan
	public void CreateBall () {
		if (hasToThrowWhiteBall) {
			throwingBall = gameCtrl.whiteBall;
		} else if (numBallsThrown < Parameters.MAX_THROWS) {
			throwingBall = gameCtrl.NextBall ();
			throwingBall.tag = ballColor;
			numBallsThrown++;
		} else {
			throwingBall = null;
			return;
		}
		throwingBall.player = this;
		throwingBall.angleSel = angleSel;
		throwingBall.angleTr = angleTr;
		throwingBall.transform.position = spawnBallPoint.position;
		throwingBall.transform.rotation = Quaternion.identity;
		setArrowTexture ();
	}

	public void SetPlayerTurn (int n) {
		numPlayer = n;
		// Quien lanza la blanca la tiene ya en la mano para la primera pulsacion
		if (hasToThrowWhiteBall) {
			CreateBall ();
		}
	}

	public void setColor (string color) {
		ballColor = color;
	}

	public void setArrowTexture () {
		if (throwingBall) {
			throwingBall.forceMat.SetTexture ("_MainTex", Resources.Load<Texture> ("Materials/Textures/" + ballColor + "ArrowDifuse"));
		}
	}

	// Cuenta las bolas de cada tipo elegidas en el menu (las de la maquina si es la IA)
	public void SetBallsSelection () {
		BocciaBall.BallType[] balls;
		if (this is AIPlayer) {
			balls = gameCtrl.parameters.ballsComputer;
		} else if (numPlayer == 1) {
			balls = gameCtrl.parameters.ballsPlayer1;
		} else {
			balls = gameCtrl.parameters.ballsPlayer2;
		}
		hardBalls = mediumBalls = softBalls = 0;
		if (balls == null) {
			return;
		}
		foreach (BocciaBall.BallType type in balls) {
			switch (type) {
			case BocciaBall.BallType.HARD:
				hardBalls++;
				break;
			case BocciaBall.BallType.MEDIUM:
				mediumBalls++;
				break;
			case BocciaBall.BallType.SOFT:
				softBalls++;
				break;
			default:
				break;
			}
		}
	}

	// Deja al jugador listo para un parcial nuevo; el resto lo pone GameController
	public void ResetPlayer () {
		state = PlayerState.WAITING_TURN;
		throwingBall = null;
		hasToThrowWhiteBall = false;
		numBallsThrown = 0;
		finished = false;
		auxTimer = 0;
	}

	// GameController lo llama en cada paso mientras reposa una bola de este jugador
	public void BallStoped () {
		if (numBallsThrown >= Parameters.MAX_THROWS) {
			TellFinished ();
		}
	}

	// Renuncia a las bolas que le quedan (boton "si" al renunciar, o fin del tiempo)
	public void RenounceBallsLeft () {
		if (state == PlayerState.FINISHED) {
			return;
		}
		bool thrown = state == PlayerState.THROWING;
		// Sin bola en la mano (fin del tiempo esperando el turno) se saca la siguiente para anularla,
		// asi la lista de distancias de GameController no queda vacia
		if (throwingBall == null && !hasToThrowWhiteBall) {
			throwingBall = gameCtrl.NextBall ();
			throwingBall.player = this;
			throwingBall.tag = ballColor;
			throwingBall.transform.position = spawnBallPoint.position;
		}
		// La bola de color se anula; si no se habia lanzado entra en la lista como nula,
		// y StartNewRound la repone para el parcial siguiente
		if (throwingBall != null && !throwingBall.isWhiteBall) {
			throwingBall.gameObject.SetActive (false);
			throwingBall.isInvalid = true;
			if (!thrown) {
				gameCtrl.addBallToArray (throwingBall);
			}
		}
		throwingBall = null;
		numBallsThrown = Parameters.MAX_THROWS;
		hardBalls = mediumBalls = softBalls = 0;
		state = PlayerState.FINISHED;
		if (angleSel) {
			angleSel.SetActive (false);
		}
		gameCtrl.gameUI.ballSelectionUI.SetActive (false);
		gameCtrl.gameUI.ResetSelectedBall ();
		gameCtrl.gameUI.ballRenounceUI.SetActive (false);
		gameCtrl.gameUI.ResetRenounceSelection ();
		gameCtrl.gameUI.SetPlayerTimer (false, false);
		TellFinished ();

		// Sigue el juego como tras un lanzamiento, salvo que GameController ya tenga algo pendiente.
		// Si aun no ha colocado la blanca, la lanza el otro jugador (ReLaunchWhiteBall con la blanca
		// como unica bola de allBalls).
		if (gameCtrl.state != GameController.GameState.DELAY && gameCtrl.state != GameController.GameState.BALLS_OUT) {
			gameCtrl.CancelInvoke ("ChangeStateToThrowing");
			if (gameCtrl.state != GameController.GameState.CHANGE_TURN_OUT) {
				gameCtrl.state = GameController.GameState.DELAY;
			}
			if (hasToThrowWhiteBall) {
				gameCtrl.addBallToArray (gameCtrl.whiteBall);
				gameCtrl.Invoke ("ReLaunchWhiteBall", 1.5f);
			} else {
				gameCtrl.Invoke ("DelayToCheckBalls", 1.5f);
			}
		}
	}

	private void TellFinished () {
		if (!finished) {
			finished = true;
			gameCtrl.playerFinished ();
		}
	}
}
