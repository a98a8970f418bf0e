/*
 * Handles a human player's button presses and aim assistance. BigButton1Preshed advances a state
 * machine from waiting for a turn through ball choice, direction, angle (skipped in BC3 mode) and
 * force, calling into the throwing ball at each step, while the ball's Update animates whichever
 * state is current. For assisted avatar types, CalculateDirection and CalculateForce fill the
 * windows the ball reads each frame to slow its arrow or force bar. SetPlayerAvatar picks reduced
 * speeds by avatar type. RestartSelection, which the ball calls after five unconfirmed sweep
 * cycles, rewinds the player to ball choice.
 */
using UnityEngine;

public class HumanPlayer : Player {

	/// <summary>
	/// Assist window for the direction sweep, expressed as yaw plus 90 and wrapped to 0-360; set by
	/// CalculateDirection.
	/// </summary>
	public float directionAngleRotationMin;
	public float directionAngleRotationMax;
	public float angleRotationMin;
	public float angleRotationMax;
	/// <summary>
	/// Force bar offset window, in negative offsets, set by CalculateForce; forceScaleOpt splits it
	/// into an optimal region and a help region.
	/// </summary>
	public float forceScaleMin;
	public float forceScaleOpt;
	public float forceScaleMax;

    public void Awake() {
        base.Awake();
    }

    // Use this for initialization
    void Start () {
		base.Start();
	}

	//calcula el rango máximo de direccion (en grados) que debe tener la flecha para ayudarle al jugador
	void CalculateDirection()
	{
		//Vector entre la bola que rebota y el punto de lanzamiento
		Vector3 vLast = throwingBall.directionArrow.position - gameCtrl.whiteBall.transform.position;

		//proyectar sobre el plano horizontal
		vLast.y = 0;

		//Rotación con mirada en esa dirección
		Quaternion qLast = Quaternion.LookRotation(vLast);

		//Cálculo del minimo y máximo para ayudar
		directionAngleRotationMin = (450 + qLast.eulerAngles.y - gameCtrl.parameters.avatarDirectionOffset) % 360;
		// 450 is 360+90, so both bounds are the horizontal look yaw shifted by 90 and widened by
		// avatarDirectionOffset, kept non-negative before the modulo. For example, yaw 30 and
		// offset 10 give min 110 and max 130.
		directionAngleRotationMax = (qLast.eulerAngles.y + gameCtrl.parameters.avatarDirectionOffset + 90) % 360;
	}

	void CalculateForce()
	{
		// Only the horizontal distance counts, because both points are flattened to y = 0.
		Vector3 initialPos = gameCtrl.whiteBall.transform.position;

		Vector3 vectPosWhite = new Vector3 (initialPos.x, 0.0f, initialPos.z);
		Vector3 vectPosFinal = new Vector3(throwingBall.transform.position.x, 0.0f, throwingBall.transform.position.z);

		float distance = Vector3.Distance (vectPosWhite, vectPosFinal);
		float angleArrow = throwingBall.directionArrow.transform.rotation.eulerAngles.x;


		float[][] auxPrecalc;
		switch (throwingBall.typeBall)
        {
			case BocciaBall.BallType.HARD: auxPrecalc = gameCtrl.precalcHard.angles; break;
			case BocciaBall.BallType.SOFT: auxPrecalc = gameCtrl.precalcSoft.angles; break;
			case BocciaBall.BallType.MEDIUM: auxPrecalc = gameCtrl.precalcMed.angles; break;
			default: auxPrecalc = gameCtrl.precalcMed.angles; break;
		}

		// The arrow pitch, rounded to whole degrees, selects the table row.
		int angleIndex = Mathf.RoundToInt (angleArrow);
		float forceStep =  0.5f/gameCtrl.parameters.forceStepDenom;

		// Binary search for the last entry that does not exceed the distance, which assumes each
		// row rises. It narrows [min, max) until the two differ by one. For row {0,1,3,6} and
		// distance 2: index 2 holds 3 > 2, so max becomes 2 and index 1; entry 1 holds 1 <= 2, so
		// min becomes 1 and the search stops with index 1.
		int min = 0;
		int max = auxPrecalc[angleIndex].Length;
		int index = min + max/2;
		bool finished = false;

		while (!finished)
		{
			if (auxPrecalc[angleIndex][index] > distance)
				max = index;
			else
				min = index;

			float lookPoint = (min+max)/2f;
			index = Mathf.FloorToInt(lookPoint);

			if (min == max-1)
				finished = true;
		}

		//Factor = offset/((forceAmount*4/7)*mass*valor precalculado)
		float offsetForce = -forceStep * index * distance / auxPrecalc[angleIndex][min];
		offsetForce += forceStep;


		// Clamps keep forceScaleMin and forceScaleOpt no higher than -0.05, and forceScaleMax no
		// lower than -0.45.
		forceScaleMin = Mathf.Min (-0.05f, offsetForce);
		forceScaleOpt = Mathf.Min (-0.05f, offsetForce + (gameCtrl.parameters.avatarForceOffset/4f));
		forceScaleMax = Mathf.Max (-0.45f, offsetForce + gameCtrl.parameters.avatarForceOffset);
	}

    public override void SetPlayerAvatar()
    {
        // Player 1 reads avatarPlayer1, and any other number reads avatarPlayer2. POTENTE sets
        // only the force speed, TECNICO only the direction speed, and EQUILIBRADO both; a speed
        // that is not set keeps its previous value.
        Parameters.AvatarType auxType;

        if (numPlayer == 1)
        {
            auxType = gameCtrl.parameters.avatarPlayer1;
        } else
        {
            auxType = gameCtrl.parameters.avatarPlayer2;
        }

        switch (auxType)
        {
            case Parameters.AvatarType.POTENTE:
                reducedForceSelectionVelocity = gameCtrl.parameters.potenceForceSelectionVelocity;
                break;
            case Parameters.AvatarType.EQUILIBRADO:
                reducedDirectionRotationVelocity = gameCtrl.parameters.balancedDirectionRotationVelocity;
                reducedForceSelectionVelocity = gameCtrl.parameters.balancedForceSelectionVelocity;
                break;
            case Parameters.AvatarType.TECNICO:
                reducedDirectionRotationVelocity = gameCtrl.parameters.tecnicDirectionRotationVelocity;
                break;
            default:
                break;
        }
        
    }

    /*
	 * Voy a comprobar la última acción que hizo el jugador y en ese mismo estado comenzar poniendo la flecha a 0 grado, seleccionar bola etc :)
	 */
    public void RestartSelection() {
        // Resets the ball's arrow, sprite and sweep signs, and clears any pending ball or renounce
        // choice in the UI.
        throwingBall.setInitialArrow();
		gameCtrl.gameUI.ballSelectionUI.SetActive (false);
		gameCtrl.gameUI.ResetSelectedBall ();
		gameCtrl.gameUI.ResetRenounceSelection ();
		// The white ball skips ball-type choice in BC2 mode. BigButton1Preshed then advances
		// from the state set just above.
		if (throwingBall.isWhiteBall)
        {
			if(gameCtrl.parameters.throwModeSelected == Parameters.ThrowMode.BC2){
	            state = PlayerState.SELECTING_BALL;
			}
			else{
				state = PlayerState.SELECTING_RAMP_DIRECTION;
			}
			BigButton1Preshed();
		}
        else
        {
            // A coloured ball goes back to ball choice with the selection UI shown again.
            state = PlayerState.SELECTING_BALL;
            gameCtrl.gameUI.ShowBallSelection();
        }
    }

  		public override void BigButton1Preshed()
		{
			// Presses are ignored unless it is this player's turn. Each press confirms the current
			// step and sets the next state, which the ball's Update then animates.
			if (gameCtrl.playerTurn == numPlayer)
			{
				switch (state) {

				case PlayerState.WAITING_TURN:
				// A white ball has no type to choose, so it goes straight to aiming.
				if (hasToThrowWhiteBall) {
					//No hay que seleccionar, si no apuntar
						//Acciones segun el avatar
						if ((avatarType == Parameters.AvatarType.EQUILIBRADO || avatarType == Parameters.AvatarType.TECNICO) && !hasToThrowWhiteBall) {
								state = PlayerState.BALL_DIRECTION_AVATAR;
								CalculateDirection ();
						} else {
								state = PlayerState.SELECTING_BALL_DIRECTION;
							}
							throwingBall.enabled = true;
							throwingBall.StartSelectDirection ();
					}
					else {
					if(throwingBall == null)
						CreateBall(); 
	                    gameCtrl.gameUI.ShowBallSelection();
	                    state = PlayerState.SELECTING_BALL;
	                }
					break;
					
				case PlayerState.SELECTING_BALL_DIRECTION: 
				case PlayerState.BALL_DIRECTION_AVATAR:
					// In BC3 mode the angle step is skipped and direction leads straight to force.
					if (gameCtrl.throwModeSelected == Parameters.ThrowMode.BC3)
					{
						throwingBall.auxCyclesCount = 0;
						// POTENTE and EQUILIBRADO get the assisted force state, with its window
						// computed from the current aim.
						if ((avatarType == Parameters.AvatarType.POTENTE || avatarType == Parameters.AvatarType.EQUILIBRADO) && !hasToThrowWhiteBall)
						{
								state = PlayerState.SELECTING_FORCE_AVATAR;
								CalculateForce();
						}
						else
						{
							state = PlayerState.SELECTING_FORCE;
						}
					}
					else{
						
						throwingBall.StartSelectingAngle();
						state = PlayerState.SELECTING_ANGLE;
					}
						break;
					
				case PlayerState.SELECTING_ANGLE:
						throwingBall.AngleSelected();
						
						if ((avatarType == Parameters.AvatarType.POTENTE || avatarType == Parameters.AvatarType.EQUILIBRADO) && !hasToThrowWhiteBall)
						{
								state = PlayerState.SELECTING_FORCE_AVATAR;
								CalculateForce();
						}
						else
						{
							state = PlayerState.SELECTING_FORCE;
						}			
						break;
					
				case PlayerState.SELECTING_FORCE:
				case PlayerState.SELECTING_FORCE_AVATAR:
						// The ball is launched at once, but the switch to THROWING is delayed 0.1
						// seconds through the game controller.
						throwingBall.ForceSelected();
						gameCtrl.Invoke("ChangeStateToThrowing", 0.1f);
						break;
					
						//Modo BC3 (excepto en el caso de la bola blanca que no entraría nunca aquí) Mismo comportamiento que en los di
					case PlayerState.SELECTING_RAMP_DIRECTION:
					// After the ramp direction, the player chooses a ball type.
					gameCtrl.gameUI.ShowBallSelection();
					state = PlayerState.SELECTING_BALL;
					break;

				case PlayerState.SELECTING_BALL:
					if (!hasToThrowWhiteBall) {
	                    BocciaBall.BallType auxTypeSelected = gameCtrl.gameUI.GetSelectedBall();
	                    // Choosing BC2 here means renouncing. If renouncing is enabled the
	                    // renounce prompt opens; otherwise the press is dropped and the state
	                    // stays SELECTING_BALL.
	                    if (auxTypeSelected == BocciaBall.BallType.BC2)
	                    {
	                        //El jugador quiere renunciar a las nulas
	                        if (gameCtrl.parameters.renounceSelection)
	                        {
	                            //El jugador quiere renunciar?
	                            state = PlayerState.RENOUNCING;
	                            if (gameCtrl.touchEnabled)
	                                gameCtrl.gameUI.noRenounceUI.SetActive(false);
	                            gameCtrl.gameUI.ballRenounceUI.SetActive(true);
	                        }
	                        else
	                        {
	                            //Break por si el jugador no quiere renunciar a la bola
	                            return;
	                        }
	                    }
	                    else
	                    {
	                        throwingBall.SetPhysics(auxTypeSelected);
	                    }
						}
						gameCtrl.gameUI.ballSelectionUI.SetActive(false);
						gameCtrl.gameUI.ResetSelectedBall();
						auxTimer = 0.0f;
						// The player moves on to aiming only when a ball exists and no renounce
						// prompt is pending; EQUILIBRADO and TECNICO also get the direction assist
						// window.
						if (throwingBall && state != PlayerState.RENOUNCING)
						{
							if ((avatarType == Parameters.AvatarType.EQUILIBRADO || avatarType == Parameters.AvatarType.TECNICO) && !hasToThrowWhiteBall) {
								state = PlayerState.BALL_DIRECTION_AVATAR;
								CalculateDirection ();
							}
							else {
								state = PlayerState.SELECTING_BALL_DIRECTION;
							}
							throwingBall.enabled = true;
							throwingBall.StartSelectDirection ();
						}

						break;
						
				case PlayerState.RENOUNCING:
						// A confirmed renounce calls RenounceBallsLeft; otherwise the player
						// returns to ball choice. In either case the prompt closes and its choice
						// is cleared.
						if(gameCtrl.gameUI.GetRenounceSelection ()){
							RenounceBallsLeft ();
						}
						else{
						state = PlayerState.SELECTING_BALL;
						gameCtrl.gameUI.ShowBallSelection ();
						}
	                    gameCtrl.gameUI.ballRenounceUI.SetActive(false);
	                    gameCtrl.gameUI.ResetRenounceSelection();
						auxTimer = 0.0f;
						break;
						
				case PlayerState.THROWING:
						break;
					
				case PlayerState.FINISHED:
                    break;

				default:
					break;
				}	
			}
		}
}
