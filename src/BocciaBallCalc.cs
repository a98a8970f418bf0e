/*
 * Drives one ball's aiming and launch. Update dispatches on the owning player's state to animate a
 * direction arrow that sweeps in yaw, an angle sprite whose z angle also sets the arrow's pitch,
 * and a force bar made by scrolling the arrow material's texture offset between 0 and -0.5. The
 * player's button handler calls StartSelectDirection, StartSelectingAngle, AngleSelected and
 * finally ForceSelected, which turns the current offset into an impulse along the arrow.
 * SetPhysics copies rigidbody and collider settings from the parameter set for the chosen ball
 * type. The sweep signs and auxCyclesCount are shared by the update routines and reset by
 * setInitialArrow.
 */
using UnityEngine;

public class BocciaBallCalc : MonoBehaviour {

	public enum BallType {BC2, HARD, SOFT, MEDIUM};

    public BallType typeBall;
	public Player player;
	public Transform directionArrow; //flecha de dirección que se mueve
	public Transform directionTr; //Transform de mira de la bola para hacer la dirección
	public GameObject angleSel; // sprite de ángulo de lanzamiento
	public Transform angleTr; // Transform de apuntar ángulo de lanzamiento
	public Material forceMat; //Material de la imagen de la flecha
    public string arrowName;

    private float rotateDirectionVelocity; //Rotación de la dirección de la flecha
    public float minAngleRotation; // Ángulo mínimo de lanzamiento (sprite)
    public float maxAngleRotation; // Ángulo máximo de lanzamiento (sprite)
    private float rotateAngleVelocity; // Rotación del sprite del angulo de lanzamiento
    private Quaternion quaternionSelected;
    public float forceSelectionVelocity; // Velocidad de selección de fuerza
    private float forceAuxVelocity;
	public int forceAmount; // Factor de la fuerza de lanzamiento
	public float distanceToWhiteBall; // Distancia de la bola desde donde se lanza a la bola blanca (en el eje y solamente)
	
	/// <summary>
	/// Impulse magnitude computed in ForceSelected and consumed straight away by ThrowBall.
	/// </summary>
	private float forceSelected;

	//To Prepare the animations
	int rotationDirection = 1;
	/// <summary>
	/// Sweep signs, +1 or -1, for the angle sprite and the force bar; each flips whenever its
	/// animation passes a limit.
	/// </summary>
	int rotationAngleDir = 1;
	int forceSelectionDir =1;

    public float minVelocityToStop = 0.05f;

    private float mass, drag, angularDrag;
    private RigidbodyInterpolation interpolation;
    private CollisionDetectionMode collisionDetection;
    private PhysicMaterial physicMaterial;

	/// <summary>
	/// Half-height used by IsGrounded; the raycast reaches 0.02 beyond it.
	/// </summary>
	float distToGround = 0.2f;

	/// <summary>
	/// Counts completed sweep cycles of the angle or force animation; on reaching 5 the human
	/// player's selection restarts. It is zeroed when a new selection phase begins.
	/// </summary>
	public int auxCyclesCount;

    public bool isWhiteBall;

    public bool isInvalid;

	public Parameters parameters;
	public SoftBallParam softBallParam;
	public MediumBallParam medBallParam;
	public HardBallParam hardBallParam;

	public float initialAngleX;

	public LaunchPreCalculate lpc;

    public void Awake()
    {
		// The force bar material is taken from this child only when it exists; otherwise the
		// forceMat assigned in the inspector stays in use.
		Transform t = transform.Find("Pivot/Arrow"); //Vemos de coger el material del transform que mueve la bola
		
		if (t)
		{
			forceMat = t.renderer.materials[0];
		}
    }

    void Start()
    {
		if (directionArrow) {
			directionArrow.rotation = Quaternion.identity;
		}

		// The arrow was just set to identity, so this records a pitch of 0.
		initialAngleX = directionArrow.rotation.eulerAngles.x;
		transform.position = player.spawnBallPoint.position;
    }

    public void Reset()
    {
		// Kinematic keeps the ball still at the spawn point until ThrowBall releases it.
		gameObject.rigidbody.isKinematic = true;
		transform.position = player.spawnBallPoint.position;
		transform.rotation = Quaternion.identity;
		// The arrow pitch and bar offset are restored from the precalculated indices. For example,
		// forceStep 0.05 and forceIndex 3 give an offset of -0.15.
		directionArrow.rotation = Quaternion.Euler (lpc.angleIndex * 1, 0, 0);
		forceMat.SetTextureOffset ("_MainTex", new Vector2 (-lpc.forceStep*lpc.forceIndex, 0.0f));
		Debug.Log ((-lpc.forceStep*lpc.forceIndex));
		directionArrow.gameObject.SetActive(true);
    }

    public void StartSelectDirection() {
        setInitialArrow();
		directionArrow.gameObject.SetActive(true);
    }

    public void StartSelectingAngle()
    {
		if(player.state == Player.PlayerState.SELECTING_BALL_DIRECTION || player.state == Player.PlayerState.BALL_DIRECTION_AVATAR)
		{
			angleSel.SetActive(true);
			// Only from a direction state is the sprite shown. It starts 0.2 degrees above the
			// lower limit, so the bounds check in UpdateSelectAngle does not fire on the first
			// frame.
			angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y, minAngleRotation + 0.2f);
		}
		auxCyclesCount = 0;
    }

    public void AngleSelected()
    {
		// The arrow pitch already follows the sprite through UpdateSelectAngle, so this only keeps
		// a copy of the confirmed rotation.
		quaternionSelected = angleTr.rotation;
		Debug.Log("Quaternion: " + quaternionSelected);
		auxCyclesCount = 0;
    }

    /// <summary>
    /// BC2 and MEDIUM both load the medium parameter set. Any other value leaves the rigidbody
    /// untouched, though the new type is still recorded.
    /// </summary>
    public void SetPhysics(BallType newType) {
        typeBall = newType;
        switch (typeBall) {
			case BallType.BC2:
				rigidbody.mass = medBallParam.mass;
				rigidbody.drag = medBallParam.drag;
				rigidbody.angularDrag = medBallParam.angularDrag;
				rigidbody.interpolation = medBallParam.interpolation;
	            rigidbody.collisionDetectionMode = medBallParam.collisionDetection;
				collider.material = medBallParam.physicMaterial;
			break;
			case BallType.HARD:
				rigidbody.mass = hardBallParam.mass;
				rigidbody.drag = hardBallParam.drag;
				rigidbody.angularDrag = hardBallParam.angularDrag;
				rigidbody.interpolation = hardBallParam.interpolation;
				rigidbody.collisionDetectionMode = hardBallParam.collisionDetection;
				collider.material = hardBallParam.physicMaterial;
            break;
			case BallType.SOFT:
				rigidbody.mass = softBallParam.mass;
	            rigidbody.drag = softBallParam.drag;
	            rigidbody.angularDrag = softBallParam.angularDrag;
				rigidbody.interpolation = softBallParam.interpolation;
	            rigidbody.collisionDetectionMode = softBallParam.collisionDetection;
				collider.material = softBallParam.physicMaterial;
            break;
			case BallType.MEDIUM:
				rigidbody.mass = medBallParam.mass;
				rigidbody.drag = medBallParam.drag;
				rigidbody.angularDrag = medBallParam.angularDrag;
				rigidbody.interpolation = medBallParam.interpolation;
				rigidbody.collisionDetectionMode = medBallParam.collisionDetection;
				collider.material = medBallParam.physicMaterial;
            break;
            default:
            break;
        }
    }

	public void ForceSelected()
	{
		// The bar offset runs from 0 to -0.5, so factor runs from -0.2 to -0.55, and the negated
		// product grows as the bar moves toward -0.5. With forceAmount 7 and mass 1: offset 0
		// gives 0.4*7*4/7 = 1.6, and offset -0.5 gives 1.1*4 = 4.4.
		float factor = forceMat.mainTextureOffset.x*0.7f - 0.2f;
		forceSelected = -2f * factor * parameters.forceAmount * 4f / 7f * rigidbody.mass;

		//Efectivamente lanza la bola
		ThrowBall ();
	}

	void ThrowBall()
	{
		// Hiding the arrow and zeroing the offset leaves the bar at its weak end for the next
		// selection.
		directionArrow.gameObject.SetActive (false);
		forceMat.SetTextureOffset ("_MainTex", new Vector2 (0.0f, 0.0f));


		// Points from the arrow toward the aim transform; it is normalized below so that only
		// forceSelected sets the magnitude.
		Vector3 force = directionTr.position - directionArrow.transform.position;


				gameObject.rigidbody.isKinematic = false; //Necesario para que la bola no se mueva antes del disparo
				// An impulse changes velocity by impulse divided by mass. Because forceSelected
				// was already multiplied by the mass, the launch speed does not depend on the ball
				// type's mass.
				gameObject.rigidbody.AddForce (force.normalized * forceSelected, ForceMode.Impulse);
	}

	/// <summary>
	/// Only the selection states animate anything. The avatar states use the assisted variants, and
	/// SELECTING_RAMP_DIRECTION reuses the plain direction sweep.
	/// </summary>
	void Update () {
		//Hay 6 animaciones
	
		switch (player.state)
		{
		case Player.PlayerState.WAITING_TURN :
			//No se actualiza nada de las bolas
			break;

		case Player.PlayerState.SELECTING_BALL_DIRECTION : //Animación de flecha de direccion
			UpdateSelectDirection();
			break;

		case Player.PlayerState.SELECTING_ANGLE : //Animación de ángulo
			UpdateSelectAngle();
			break;
			
		case Player.PlayerState.SELECTING_FORCE : //Animación de fuerza
			UpdateSelectForce();
			break;
			
		case Player.PlayerState.BALL_DIRECTION_AVATAR : //Animación de flecha de direccion
			UpdateSelectDirectionAvatar();
			break;
			
		case Player.PlayerState.SELECTING_FORCE_AVATAR : //Animación de fuerza
			UpdateSelectForceAvatar();
			break;

		case Player.PlayerState.SELECTING_RAMP_DIRECTION :
			UpdateSelectDirection();
			break;
					
		case Player.PlayerState.SELECTING_BALL : //Seleccionando el tipo de bola para bocciar
			break;

		case Player.PlayerState.THROWING :
			//no se actualiza nada de las bolas
			break;
		default:
			break;
		}
	}

	void UpdateSelectDirection()
	{
		// Yaw advances by velocity times frame time in the current sweep sign.
		directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
		                                                     directionArrow.transform.rotation.eulerAngles.y + 
			                                                 rotateDirectionVelocity * Time.deltaTime * rotationDirection, 
		                                                     directionArrow.transform.rotation.eulerAngles.z);

		// The allowed yaw range wraps through 0, so a yaw strictly between minAngleDirection and
		// maxAngleDirection lies outside it. On entering that gap the arrow snaps 0.4 degrees back
		// past the limit it crossed and the sweep reverses. For example, with min 45 and max 315,
		// a rising yaw that reaches 46 snaps to 44.6.
		if (directionArrow.transform.rotation.eulerAngles.y > player.gameCtrl.parameters.minAngleDirection)
		{
			if (directionArrow.transform.rotation.eulerAngles.y < player.gameCtrl.parameters.maxAngleDirection)
			{
				if (rotationDirection == 1)
				{
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
					                                                     player.gameCtrl.parameters.minAngleDirection - 0.4f, 
					                                                     directionArrow.transform.rotation.eulerAngles.z);
				}
				else
				{
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
					                                                     player.gameCtrl.parameters.maxAngleDirection + 0.4f, 
					                                                     directionArrow.transform.rotation.eulerAngles.z);
				}
				rotationDirection = -rotationDirection;
			}
		}
	}

	void UpdateSelectDirectionAvatar()
	{
		// Shifting by 90 and wrapping puts the yaw in the same frame that
		// HumanPlayer.CalculateDirection uses for the assist window.
		float currentAngle = (directionArrow.transform.rotation.eulerAngles.y +90.0f) % 360f;
		if (currentAngle > ((HumanPlayer)player).directionAngleRotationMin && 
		    currentAngle < ((HumanPlayer)player).directionAngleRotationMax)
		{
			// Inside the assist window the arrow turns at the avatar's reduced speed; elsewhere it
			// turns at the normal speed.
			rotateDirectionVelocity = player.reducedDirectionRotationVelocity;
		}
		else
		{
			rotateDirectionVelocity = player.gameCtrl.parameters.directionRotationVelocity;
		}



		// From here on the logic is the same sweep and bounce as UpdateSelectDirection.
		directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
		                                                     directionArrow.transform.rotation.eulerAngles.y + 
			                                                 rotateDirectionVelocity * Time.deltaTime * rotationDirection, 
		                                                     directionArrow.transform.rotation.eulerAngles.z);

		if (directionArrow.transform.rotation.eulerAngles.y > player.gameCtrl.parameters.minAngleDirection)
		{
			if (directionArrow.transform.rotation.eulerAngles.y < player.gameCtrl.parameters.maxAngleDirection)
			{
				if (rotationDirection == 1)
				{
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
					                                                     player.gameCtrl.parameters.minAngleDirection - 0.4f, 
					                                                     directionArrow.transform.rotation.eulerAngles.z);
				}
				else
				{
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, 
					                                                     player.gameCtrl.parameters.maxAngleDirection + 0.4f, 
					                                                     directionArrow.transform.rotation.eulerAngles.z);
				}
				rotationDirection = -rotationDirection;
			}
		}
	}

	void UpdateSelectAngle()
	{
		//Rotar el sprite del angulo
		angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y, 
		                                    angleTr.rotation.eulerAngles.z + player.gameCtrl.parameters.angleRotationVelocity * Time.deltaTime * rotationAngleDir);

		// Arrow pitch equals sprite z plus 90, so the launch angle is set only by the sprite.
		directionArrow.transform.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.z + 90f, 
		                                                     directionArrow.transform.rotation.eulerAngles.y,
		                                                     directionArrow.transform.rotation.eulerAngles.z);

		//Cambiar de sentido
		if (angleTr.rotation.eulerAngles.z < minAngleRotation || angleTr.rotation.eulerAngles.z > maxAngleRotation)
		{
				// Outside [minAngleRotation, maxAngleRotation] the sprite is clamped 0.4 degrees
				// inside the limit it passed. Each return to the lower limit counts one cycle, and
				// the fifth cycle restarts the human player's whole selection.
				if (rotationAngleDir == 1)
				{
					angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y, maxAngleRotation - 0.4f);
				}
				else
				{
					angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y, minAngleRotation + 0.4f);
					auxCyclesCount++;
					if (auxCyclesCount == 5)
					{
						auxCyclesCount = 0;
						((HumanPlayer)player).RestartSelection();
					}
				}

				rotationAngleDir = -rotationAngleDir;
		}
	}

	void UpdateSelectForce()
	{
		// A more negative offset means a stronger throw in ForceSelected; the valid range is -0.5
		// to 0.
		forceMat.SetTextureOffset ("_MainTex", new Vector2(forceMat.mainTextureOffset.x 
		                                                   + Time.deltaTime*player.gameCtrl.parameters.forceSelectionVelocity*forceSelectionDir, 0.0f));

		if (forceMat.mainTextureOffset.x > 0.0f || forceMat.mainTextureOffset.x < -0.5f)
		{
			// Passing 0 clamps to 0 and counts a cycle, so five passes restart the selection.
			// Passing -0.5 clamps there and only reverses.
			if (forceSelectionDir == 1)
				{
					forceMat.SetTextureOffset ("_MainTex", new Vector2 (0.0f, 0.0f));
					auxCyclesCount++;
					if (auxCyclesCount == 5)
					{
						auxCyclesCount = 0;
						((HumanPlayer)player).RestartSelection();
					}

				}
				else
				{
					forceMat.SetTextureOffset ("_MainTex", new Vector2 (-0.5f, 0.0f));
				}
				forceSelectionDir = -forceSelectionDir;
		}
	}
	
	void UpdateSelectForceAvatar()
	{
		// Inside the window set by HumanPlayer.CalculateForce the bar slows and shows the optimal
		// texture below forceScaleOpt or the help texture at or above it. Outside the window it
		// moves at normal speed with the red texture. The texture is loaded again every frame.
		if (forceMat.mainTextureOffset.x > ((HumanPlayer)player).forceScaleMin && forceMat.mainTextureOffset.x < ((HumanPlayer)player).forceScaleMax){
			forceAuxVelocity = player.reducedForceSelectionVelocity;
			if(forceMat.mainTextureOffset.x < ((HumanPlayer)player).forceScaleOpt){
				forceMat.SetTexture("_MainTex", Resources.Load<Texture>("Materials/Textures/OptimalArrowDifuse"));
			}
			else{
				forceMat.SetTexture("_MainTex", Resources.Load<Texture>("Materials/Textures/HelpArrowDifuse"));
			}
		}
		else{
			forceAuxVelocity = player.gameCtrl.parameters.forceSelectionVelocity;
			forceMat.SetTexture("_MainTex", Resources.Load<Texture>("Materials/Textures/RedArrowDifuse"));
		}
		forceMat.SetTextureOffset ("_MainTex", new Vector2 (forceMat.mainTextureOffset.x 
		                                                   + Time.deltaTime * forceAuxVelocity * forceSelectionDir, 0.0f));
		
		// Same bounce and cycle count as UpdateSelectForce.
		if (forceMat.mainTextureOffset.x > 0.0f || forceMat.mainTextureOffset.x < -0.5f)
		{
			if (forceSelectionDir == 1)
			{
				forceMat.SetTextureOffset ("_MainTex", new Vector2 (0.0f, 0.0f));
				auxCyclesCount++;
				if (auxCyclesCount == 5)
				{
					auxCyclesCount = 0;
					((HumanPlayer)player).RestartSelection();
				}
				
			}
			else
			{
				forceMat.SetTextureOffset ("_MainTex", new Vector2 (-0.5f, 0.0f));
			}
			forceSelectionDir = -forceSelectionDir;
		}
	}

	public bool IsGrounded() {
		// True if any collider lies within 0.22 units straight below the ball's centre.
		return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.02f);
	}

	public void setInitialArrow()
	{
		// The arrow is placed 0.4 degrees inside the lower edge of the allowed yaw with the sweep
		// sign at +1, so it reverses as soon as it crosses that edge and then sweeps through the
		// range.
		directionArrow.transform.rotation = Quaternion.Euler(0, player.gameCtrl.parameters.minAngleDirection - 0.4f, 0);
		angleTr.rotation = Quaternion.Euler(0, 0, minAngleRotation + 0.2f);
		angleSel.SetActive(false);
		rotationAngleDir = rotationDirection = 1;
		rotateDirectionVelocity = player.gameCtrl.parameters.directionRotationVelocity;
		// The force bar starts moving toward -0.5, its strong end.
		forceSelectionDir = -1;
	}
}
