/*
 * Computer opponent that plays a throw through the same state machine as a human player. It picks
 * target values for direction, launch angle and force, and on each Update it waits until the
 * throwing ball's moving indicator comes within a small tolerance of the target, then locks the
 * indicator there. A button press in WAITING_TURN creates the ball. A white ball is then aimed at
 * random, and any other ball opens ball selection, whose countdown in SELECTING_BALL ends in an
 * aimed direction. The targets live in directionAngleRotation, angleRotation and forceScale, each
 * written by a calculate method before the state that reads it is entered. Aiming errors come from
 * SetDificulty and are scaled by half-normal samples.
 */
using UnityEngine;

public class AIPlayer : Player
{
	/// <summary>
	/// Seconds left in SELECTING_BALL before the ball currently chosen in the selection UI is
	/// taken; it is set by VisualSelectBall or VisualRandomSelectBall and counted down in Update.
	/// </summary>
	private float timeToSelectBall = 0.0f;

    /// <summary>
    /// Error magnitudes copied from Parameters by SetDificulty; they stay zero until then, which
    /// removes all random error. Direction and angle errors are added in degrees, and the force
    /// error in force-bar texture-offset units.
    /// </summary>
    private float dirAngleError;
    private float angleError;
    private float forceError;
    private float initialAngle;

    /// <summary>
    /// Target yaw for the direction arrow, matched within ±2° in both direction states.
    /// </summary>
    public Quaternion directionAngleRotation;
    /// <summary>
    /// Target rotation about Z for the angle transform; Update compares only its Z Euler angle.
    /// </summary>
    public Quaternion angleRotation;

    /// <summary>
    /// Target texture offset on the force bar: CalculateAngleAndForce keeps it in [-0.45, -0.05],
    /// and VisualCalculateForce draws it from [-0.25, -0.15].
    /// </summary>
    public float forceScale;

    void Start()
    {
        base.Start();
    }

    public void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Static, so one value scales the samples of every AIPlayer; left at its default of 0, every
    /// sample, and so every error, is 0.
    /// </summary>
    public static float stdDev;

    //Generate random numbers by Gaussian Distribution and clamp out-of-range value
    public static float NextGaussianPositiveFloat()
    {
        // Marsaglia polar method: it draws a point in the square [-1,1]² and retries until the
        // point lies strictly inside the unit circle, so roughly 21% of draws are rejected.
        float u1, u2, fac;
        do
        {
            u1 = 2.0f * Random.value - 1.0f;
            u2 = 2.0f * Random.value - 1.0f;
            fac = u1 * u1 + u2 * u2;
        } while (fac >= 1.0);

        //Polar transform to a normal sample
        float nData = Mathf.Sqrt(-2.0f * Mathf.Log(fac) / fac);
        // u1*nData is a standard normal value; its absolute value times stdDev is half-normal and
        // is capped at 1, so an error never exceeds its configured magnitude. Example: u1 = u2 =
        // 0.5 gives fac 0.5, nData ≈ 1.665 and a sample ≈ 0.833, which with stdDev 0.5 gives ≈
        // 0.416.
        return Mathf.Min(1, Mathf.Abs(u1 * nData) * stdDev);
    }
    
    //Se le tiene que pasar el angulo inicial siempre positivo
    private void CalculateAngleAndForce(float initialAngle)
    {
        //Calculate the angle

        Vector3 whiteBallPos = gameCtrl.whiteBall.transform.position;
        // Distance is measured only in the horizontal XZ plane; the height difference enters the
        // formula separately.
        Vector3 whiteBallXZPos = new Vector3(whiteBallPos.x, 0, whiteBallPos.z);
        Vector3 throwingBallPos = new Vector3(throwingBall.transform.position.x, 0, throwingBall.transform.position.z);

        float dist = Vector3.Distance(whiteBallXZPos, throwingBallPos);
        float verticalDeltaPos = throwingBall.transform.position.y - whiteBallPos.y; // we assume the ground is the 0 of this reference

        float initialAngleRad = initialAngle * Mathf.Deg2Rad;

        // Launch speed (1/cosθ)·sqrt(1.75·d²/(d·tanθ + h)), with d the horizontal distance and h
        // the throwing ball's height minus the white ball's. Example: θ = 45°, d = 4, h = 0 gives
        // 1.75·16/4 = 7, sqrt ≈ 2.646, divided by cos 45° ≈ 3.74.
        float velocity = 1 / Mathf.Cos(initialAngleRad) * Mathf.Sqrt(1.75f * Mathf.Pow(dist, 2) / (dist * Mathf.Tan(initialAngleRad) + verticalDeltaPos));

        //Calculates the 3D Vector local to the world coordinates with y being vertical
        //launchVelocity is the vector to get to the ball from
        Vector3 launchVelocity = new Vector3(0, velocity * Mathf.Sin(initialAngleRad), velocity * Mathf.Cos(initialAngleRad));

        //VISUAL CALCULATE OF THE ANGLE

        float errorAngle = angleError * NextGaussianPositiveFloat();
        // Random.Range with int arguments excludes the upper bound, so it returns 0 or 1 and flips
        // the error's sign half the time; the same trick is used for every error below.
        errorAngle = Random.Range(0, 2) == 0 ? errorAngle : -errorAngle;

        Debug.Log("angleError: " + angleError);

        // For a positive speed, the angle between launchVelocity and forward equals θ, so the
        // speed does not change the result. The Z rotation is -θ plus the error: 45° with an error
        // of 2 gives -43°, which reads back as Euler Z 317° when Update compares it.
        angleRotation = Quaternion.AngleAxis(-Vector3.Angle(Vector3.forward, launchVelocity) + errorAngle, Vector3.forward);


        //CALCULATE OF THE FORCE
        float[][] angles;
        // Precomputed distance tables per ball type; MEDIUM and any unlisted type share the medium
        // table.
        switch (throwingBall.typeBall)
        {
            case BocciaBall.BallType.HARD:
                angles = gameCtrl.precalcHard.angles;
                break;
            case BocciaBall.BallType.SOFT:
                angles = gameCtrl.precalcSoft.angles;
                break;
            case BocciaBall.BallType.MEDIUM:
                angles = gameCtrl.precalcMed.angles;
                break;
            default:
                angles = gameCtrl.precalcMed.angles;
                break;
        }

        // The row index is the launch angle in whole degrees, so 45 reads row 45 and ramp throws
        // (angle 0) read row 0.
        int roundedInitialAngle = Mathf.RoundToInt(initialAngle);

        float step = 0.5f / gameCtrl.parameters.forceStepDenom; // like 0.5f / 100
        int min = 0;
        int max = angles[ roundedInitialAngle ].Length;
        // Binary search over a row that must be ascending. It narrows [min, max) until max = min +
        // 1, leaving angles[row][min] ≤ dist < angles[row][max], or min at the nearest end when
        // dist lies outside the row.
        int itr = min + (max - min) / 2;
        bool exit = false;

        while (!exit)
        {
            if (angles[ roundedInitialAngle ][itr] > dist)
            {
                max = itr;
            }
            else
            {
                min = itr;
            }

            float floatItr = ( min + max) / 2.0f;

            itr = Mathf.FloorToInt( floatItr );

            if( min == ( max - 1 ) )
                exit = true;
                
        }
                
        // After the loop itr equals min. The force is the step times that index times the ratio of
        // the real distance to the table entry, negated, plus one step. Example: step 0.005, min
        // 40, entry 4.0 and dist 4.2 give -0.005·40·1.05 + 0.005 = -0.205.
        forceScale = - step * itr * dist / angles[ roundedInitialAngle ][ min ];
        forceScale += step;

        //Add the error as well

        float errorForce = forceError * NextGaussianPositiveFloat();
        errorForce = Random.Range(0, 2) == 0 ? errorForce : -errorForce;

        forceScale += errorForce;

        // Applied after the error so that the final force always stays within [-0.45, -0.05].
        forceScale = Mathf.Min( -0.05f, forceScale );
        forceScale = Mathf.Max( -0.45f, forceScale );
    }

    private void VisualCalculateDirection()
    {
        // Aims along the horizontal line from the white ball to the arrow's position; zeroing y
        // makes LookRotation a pure yaw.
        Vector3 vecDir = throwingBall.directionArrow.position - gameCtrl.whiteBall.transform.position;
        vecDir.y = 0;
        directionAngleRotation = Quaternion.LookRotation(vecDir);

        float error = dirAngleError * NextGaussianPositiveFloat();
        error = Random.Range(0, 2) == 0 ? error : -error;
         
        Debug.Log("dirAngleError: " + error);

        // Premultiplying by a rotation about world up adds the error to the yaw without tilting
        // the aim.
        directionAngleRotation = Quaternion.AngleAxis( error , Vector3.up ) * directionAngleRotation;
    }

    private void VisualCalculateRandomDirection()
    {
        throwingBall.player = this;
        // The yaw lands 30–60° below minAngleDirection (75–105° with the default of 135);
        // white-ball aims get no difficulty error.
        float randomDirOffset = Random.Range(30.0f, 60.0f);
        directionAngleRotation = Quaternion.Euler(0, gameCtrl.parameters.minAngleDirection - randomDirOffset, 0);
    }

    private void VisualCalculateAngle()
    {
        float limitAngleOffset = 30.0f;
        
        // Keeps the angle 30° inside both ends of the ball's allowed range. x and y are copied
        // from the direction target, but Update compares only Z.
        float angleValue = Random.Range(throwingBall.minAngleRotation + limitAngleOffset, throwingBall.maxAngleRotation - limitAngleOffset);
        angleRotation = Quaternion.Euler(directionAngleRotation.eulerAngles.x, directionAngleRotation.eulerAngles.y, angleValue);
    }
   
    private void VisualCalculateForce()
    {
        float limitForce = 0.15f;
        // Random offset between -0.25 and -0.15, inside the clamp range used for coloured balls.
        forceScale = Random.Range(-0.5f + limitForce + 0.1f, -limitForce);

    }

    private void VisualRandomSelectBall()
    {
        //Hay 3 posibles bolas para seleccionar, por lo tanto dividimos en 3 partes la barra del tiempo y seleccionamos un random y restamos la mitad para que se pueda quedar donde está
        int rand = Random.Range(1, 4);
        // With T = timeToChangeSelectedBall, rand 1..3 gives waits of 0.5T, 1.5T or 2.5T.
        timeToSelectBall = (gameCtrl.parameters.timeToChangeSelectedBall * rand) - (gameCtrl.parameters.timeToChangeSelectedBall / 2.0f);
    }

    private void VisualSelectBall()
    {
        //Calculo distancia y direccion
        Vector3 whiteBallPos = gameCtrl.whiteBall.transform.position;
        Vector3 whiteBallXZPos = new Vector3(whiteBallPos.x, 0, whiteBallPos.z);
        Vector3 throwingBallPos = new Vector3(throwingBall.transform.position.x, 0, throwingBall.transform.position.z);
        float dist = Vector3.Distance(whiteBallXZPos, throwingBallPos);

        // The slot is chosen by horizontal distance: up to 6 gives 1, over 6 up to 8 gives 2, over
        // 8 gives 3. The first fallback treats 1, 2 and 3 as hard, medium and soft, and switches
        // to a type that still has balls.
        int num = 1;
        if (dist > 8.0f) //Si esta muy lejos le forzamos a que elija la mas potente ya que es mucha distancia 
        {
            num = 3;
        }
        else if (dist > 6.0f) //Medio distancia con las fuertes y la media
        {
            num = 2;
        }

        bool equilibradaDisponible = mediumBalls > 0 ? true : false;
        bool duraDisponible = hardBalls > 0 ? true : false;
        bool potenteDisponible = softBalls > 0 ? true : false;


        if (num == 1 && !duraDisponible)
        {
            if (!equilibradaDisponible)
            {
                num = 3;
            }
            else
            {
                num = 2;
            }
        }
        else if (num == 2 && !equilibradaDisponible)
        {
            if (!duraDisponible)
            {
                num = 3;
            }
            else
            {
                num = 1;
            }
        }
        else if (num == 3 && !potenteDisponible)
        {

            if (!equilibradaDisponible)
            {
                num = 1;
            }
            else
            {
                num = 2;
            }
        }

        // This second pass turns the type into its position among the types still available,
        // subtracting one for each missing type ahead of it in the order hard, medium, soft.
        // Example: dist 9, soft left, no hard balls gives 3 and then 2.
        if (num == 2 && !duraDisponible)
        {
            num = 1;
        }

        if (num == 3)
        {
            if (!duraDisponible)
            {
                num--;
            }
            if (!equilibradaDisponible)
            {
                num--;
            }
        }

        // The wait lands midway through the num-th period: num 2 with T = 1 s waits 1.5 s.
        timeToSelectBall = (gameCtrl.parameters.timeToChangeSelectedBall * num) - (gameCtrl.parameters.timeToChangeSelectedBall / 2.0f);

    }

    public void SetDificulty(Parameters.DificultyType type)
    {
        // An unlisted type keeps the previous values, or zeros if none were ever set.
        switch (type)
        {
            case Parameters.DificultyType.FACIL:
                dirAngleError = gameCtrl.parameters.easyDirectionError;
                angleError = gameCtrl.parameters.easyAngleError;
                forceError = gameCtrl.parameters.easyForceError;
                initialAngle = gameCtrl.parameters.easyInitialAngleOffset;

                break;
            case Parameters.DificultyType.MEDIO:
                dirAngleError = gameCtrl.parameters.mediumDirectionError;
                angleError = gameCtrl.parameters.mediumAngleError;
                forceError = gameCtrl.parameters.mediumForceError;
                initialAngle = gameCtrl.parameters.mediumInitialAngleOffset;
                break;

            case Parameters.DificultyType.DIFICIL:
                dirAngleError = gameCtrl.parameters.hardDirectionError;
                angleError = gameCtrl.parameters.hardAngleError;
                forceError = gameCtrl.parameters.hardForceError;
                initialAngle = gameCtrl.parameters.hardInitialAngleOffset;
                break;

            default:
                break;
        }
    }

    public override void BigButton1Preshed()
    {
        //Si es mi turno miramos que lado de la mesa me toca
        if (gameCtrl.playerTurn == this.numPlayer)
        {
            // Only WAITING_TURN reacts; presses in every other state do nothing.
            switch (state)
            {
                case PlayerState.WAITING_TURN:

                    //Creamos la bola
                    if (throwingBall == null)
                    {
                        CreateBall();
                    }
                    // If CreateBall leaves throwingBall null, the state stays WAITING_TURN, so a
                    // later press tries again.
                    if (throwingBall == null)
                    {
                        break;
                    }

                    //Miramos si es blanca o no
                    if (hasToThrowWhiteBall)
                    {
                        //Depende del modo de juego
                        if (gameCtrl.throwModeSelected == Parameters.ThrowMode.BC2)
                        {
                            // White balls skip ball selection. BC2 goes through direction and then
                            // angle; other modes use the ramp path, which has no angle step.
                            state = PlayerState.SELECTING_BALL_DIRECTION;
                            throwingBall.enabled = true;
                            throwingBall.StartSelectDirection();
                        }
                        else
                        {
                            state = PlayerState.SELECTING_RAMP_DIRECTION;
                            throwingBall.enabled = true;
                            throwingBall.StartSelectDirection();
                        }
                        // The target is set after entering the direction state, and Update
                        // compares against it from the next frame.
                        this.VisualCalculateRandomDirection();
                    }
                    else//si no mostramos el menu
                    {
                        gameCtrl.gameUI.ShowBallSelection();
                        auxTimer = 0.0f;
                        // Sets timeToSelectBall, which Update counts down in SELECTING_BALL before
                        // taking the UI's chosen ball.
                        this.VisualSelectBall();
                       
                        state = PlayerState.SELECTING_BALL;
                    }
                    break;

                case PlayerState.SELECTING_BALL_DIRECTION:
                   
                    break;

                case PlayerState.SELECTING_ANGLE:
                  
                    break;

                case PlayerState.SELECTING_FORCE:
                   
                    break;

                case PlayerState.SELECTING_RAMP_DIRECTION:
                    
                    break;

                case PlayerState.SELECTING_BALL:
                    
                    break;

                case PlayerState.THROWING:
                    //No se usa
                    break;

                case PlayerState.FINISHED:
                    break;

                default:
                    break;
            }
        }
    }

    public void Update()
    {
        switch (state)
        {
            case PlayerState.WAITING_TURN:
                break;

            case PlayerState.SELECTING_BALL_DIRECTION:

                // ±2° window around the target yaw. Once the arrow is inside it, the arrow is
                // snapped to the exact target, so the error drawn earlier decides the aim rather
                // than the frame timing.
                if (throwingBall.directionArrow.rotation.eulerAngles.y > directionAngleRotation.eulerAngles.y - 2
                        && throwingBall.directionArrow.rotation.eulerAngles.y < directionAngleRotation.eulerAngles.y + 2)
                {
                    throwingBall.directionArrow.rotation = directionAngleRotation;
                    throwingBall.StartSelectingAngle();
                    // The angle target is computed only after the state change and is used from
                    // the next frame. White balls get a random angle; other balls get angle and
                    // force together from the 45° table row.
                    state = PlayerState.SELECTING_ANGLE;

                    //Una registramos si debemos mover el angulo o simplemente lo calculamos 
                    if (throwingBall.tag == "White")
                    {
                        //En caso de que sea la blanca no queremos que se lance casi en parabola, por lo que simplemente metemos un angulo random entre 30-330 
                        this.VisualCalculateAngle();
                    }
                    else
                    {
                        this.CalculateAngleAndForce(45.0f);
                    }
                }
                break;

            case PlayerState.SELECTING_ANGLE:

                if (throwingBall.angleTr.rotation.eulerAngles.z > angleRotation.eulerAngles.z - 2
                        && throwingBall.angleTr.rotation.eulerAngles.z < angleRotation.eulerAngles.z + 2)
                {
                    // Replaces only Z and keeps the transform's own x and y.
                    throwingBall.angleTr.rotation = Quaternion.Euler(throwingBall.angleTr.rotation.eulerAngles.x, throwingBall.angleTr.rotation.eulerAngles.y, angleRotation.eulerAngles.z);       
                    throwingBall.AngleSelected();
                    state = PlayerState.SELECTING_FORCE;

                    // Coloured balls already got forceScale from CalculateAngleAndForce; white
                    // balls draw it here.
                    if (throwingBall.tag == "White")
                    {
                        this.VisualCalculateForce(); // In white ball we put a random force
                    }
                }
                break;

            case PlayerState.SELECTING_FORCE:
                // ±0.01 window on the force bar's texture offset, after which the offset is
                // snapped to forceScale.
                if (throwingBall.forceMat.mainTextureOffset.x > forceScale- 0.01f 
                        && throwingBall.forceMat.mainTextureOffset.x < forceScale + 0.01f)
                {
                    throwingBall.forceMat.SetTextureOffset("_MainTex", new Vector2(forceScale, 0));
                    throwingBall.ForceSelected();

                    // GameController enters the throwing state 0.1 s later via Invoke by method
                    // name; until then the state here remains SELECTING_FORCE.
                    gameCtrl.Invoke("ChangeStateToThrowing", 0.1f);
                }
                break;

            case PlayerState.SELECTING_RAMP_DIRECTION:

                if (throwingBall.directionArrow.rotation.eulerAngles.y > directionAngleRotation.eulerAngles.y - 2
                        && throwingBall.directionArrow.rotation.eulerAngles.y < directionAngleRotation.eulerAngles.y + 2)
                {
                    throwingBall.directionArrow.rotation = directionAngleRotation;
                    // The ramp path goes straight to force, and the ball's auxCyclesCount is reset
                    // at this point.
                    throwingBall.auxCyclesCount = 0;
                    state = PlayerState.SELECTING_FORCE;

                    if (throwingBall.tag == "White")
                    {
                        this.VisualCalculateForce(); // already select the ball so we only need to select the force
                    }
                    else
                    {
                        // An angle of 0 uses row 0 of the table, and the angle target is only the
                        // error.
                        this.CalculateAngleAndForce(0);
                    }
                }
                break;

            case PlayerState.SELECTING_BALL:

                //Primero calculamos la posición relativa igual que con la button1
                base.Update();
                timeToSelectBall -= Time.deltaTime;
                if( timeToSelectBall < 0)
                {
                    //Seleccionamos la bola para poder rotar la direccion
                    if (!hasToThrowWhiteBall)
                    {
                        // For coloured balls, the UI's current selection sets the ball's physics
                        // before aiming starts.
                        throwingBall.SetPhysics(gameCtrl.gameUI.GetSelectedBall());
                    }
                    //Depende del modo de juego
                    if (gameCtrl.throwModeSelected == Parameters.ThrowMode.BC2)
                    {
                        state = PlayerState.SELECTING_BALL_DIRECTION;
                        throwingBall.enabled = true;
                        throwingBall.StartSelectDirection();
                    }
                    else
                    {
                        state = PlayerState.SELECTING_RAMP_DIRECTION;
                        throwingBall.enabled = true;
                        throwingBall.StartSelectDirection();
                    }
                    // Unlike the white-ball path, this direction includes the difficulty error.
                    this.VisualCalculateDirection();
                    //Quitamos el seleccionador de bolas
                    gameCtrl.gameUI.ballSelectionUI.SetActive(false);
                    gameCtrl.gameUI.ResetSelectedBall();
                }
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
