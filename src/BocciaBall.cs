/*
 * Runs one boccia ball through an aiming sequence and then launches it. Each frame, Update reads
 * the owning player's state and moves one back-and-forth selector: the arrow's yaw for direction,
 * the angle selector's roll for elevation, or the force bar's texture offset. Callers start the
 * phases through StartSelectDirection, StartSelectingAngle and AngleSelected. ForceSelected turns
 * the bar position into an impulse, and the component then disables itself. The sweeps share
 * auxCyclesCount, and a fifth completed sweep asks the HumanPlayer to restart selection (in
 * direction mode this applies only to non-white balls).
 */
using UnityEngine;

public class BocciaBall : MonoBehaviour {
    public enum BallType {BC2, HARD, SOFT, MEDIUM};

	public BallType typeBall;
	public Player player;
	public Transform directionArrow, directionTr;
	public GameObject angleSel;
	public Transform angleTr;
	public Material forceMat;
	public string arrowName;
		
	//Direction Selection
	private int rotationDirection = 1;
	/// <summary>
	/// Current yaw speed in degrees per second. The avatar direction mode lowers it inside the
	/// player's target zone, and Start and Reset restore it from the game parameters.
	/// </summary>
	private float rotateDirectionVelocity;
    public float minAngleRotation, maxAngleRotation;

    // Angle Selection
    private int rotationAngleDir = 1;
    private float rotateAngleVelocity;
    private Quaternion quaternionSelected;

	//Force Selection
	public float minVelocityToStop = 0.05f;
	public float forceSelectionVelocity = 0;
		
	//Aux variables
	private int forceSelectionDir = 1;
	/// <summary>
	/// Speed of the force bar, used only by the avatar force mode, which switches it between the
	/// reduced and normal speeds.
	/// </summary>
	private float forceAuxVelocity = 0;
    public int forceAmount;
    public float distanceToWhiteBall;
	private float forceSelected;
	/// <summary>
	/// Distance from the ball's centre to the ground when it rests. IsGrounded adds a small margin
	/// to it.
	/// </summary>
	private float distToGround = 0.2f;

    // Initial physics parameters
    private float mass, drag, angularDrag;
    private RigidbodyInterpolation interpolation;
    private CollisionDetectionMode collisionDetection;
    private PhysicMaterial physicMaterial;

	//AI-AVATAR-SELECTION
	public int auxCyclesCount = 0;
		
	//boolean values
    public bool isWhiteBall;
    /// <summary>
    /// Cleared by Reset for non-white balls; nothing else in this class reads or sets it.
    /// </summary>
    public bool isInvalid;
		
	public void Awake(){
		Transform mesh = transform.Find ("Pivot/Arrow");
		
		if(mesh){
			// Takes the first material of the Pivot/Arrow child, replacing any material set in the
			// inspector, so the force bar scrolls that material's texture offset.
			forceMat = mesh.renderer.materials[0];
		}
	}
		
	private void Start () {
		if(directionArrow){
			directionArrow.rotation = Quaternion.identity;
            // Puts the arrow at exactly minAngleDirection, the edge of the yaw band that the
            // direction sweep skips.
            directionArrow.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x,
                                                        player.gameCtrl.parameters.minAngleDirection,
                                                        directionArrow.transform.rotation.eulerAngles.z);
		}
			
		rotateDirectionVelocity = player.gameCtrl.parameters.directionRotationVelocity;
			
		forceAuxVelocity = player.gameCtrl.parameters.forceSelectionVelocity;
	}
		
		
	/// <summary>
	/// Hides a used coloured ball and restores the sweep speeds that the avatar modes may have
	/// lowered. The white ball is left active and untouched.
	/// </summary>
	public void Reset(){
        // Resetting the white ball is not needed as it never changes
        if (!isWhiteBall) {
            isInvalid = false;
            gameObject.SetActive (false);
            rotateDirectionVelocity = player.gameCtrl.parameters.directionRotationVelocity;
            forceAuxVelocity = player.gameCtrl.parameters.forceSelectionVelocity;
        }
	}
		
	public void StartSelectDirection(){
		setInitialArrow ();
		directionArrow.gameObject.SetActive(true);
	}

    public void StartSelectingAngle() {
        // The selector appears only when coming from a direction state, but the cycle counter is
        // reset in every case, so the angle sweep starts counting from zero.
        if(player.state == Player.PlayerState.SELECTING_BALL_DIRECTION || player.state == Player.PlayerState.BALL_DIRECTION_AVATAR) {
            angleSel.SetActive(true);
            // Starts the roll 0.2 degrees inside the lower limit, so the first UpdateSelectAngle
            // does not see it as out of range.
            angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y, minAngleRotation + 0.2f);
        }

        auxCyclesCount = 0;
    }

    public void AngleSelected() {
        // Saves the selector's rotation at the moment of choice; ThrowBall builds its push from
        // positions, not from this value.
        quaternionSelected = angleTr.rotation;
        Debug.Log("Quaternion: " + quaternionSelected);
        auxCyclesCount = 0;
    }
		
	/// <summary>
	/// Copies mass, drag, interpolation, collision mode and physic material from the game
	/// controller's parameter sets. BC2 and MEDIUM both use medBallParam, and any other value
	/// leaves the rigidbody unchanged.
	/// </summary>
	public void SetPhysics(BallType newType){
		typeBall = newType;
			
		switch(typeBall){
		case BallType.BC2:
			rigidbody.mass = player.gameCtrl.medBallParam.mass;
			rigidbody.drag = player.gameCtrl.medBallParam.drag;
			rigidbody.angularDrag = player.gameCtrl.medBallParam.angularDrag;
			rigidbody.interpolation = player.gameCtrl.medBallParam.interpolation;
			rigidbody.collisionDetectionMode = player.gameCtrl.medBallParam.collisionDetection;
			collider.material = player.gameCtrl.medBallParam.physicMaterial;
                break;
            case BallType.HARD:
                rigidbody.mass = player.gameCtrl.hardBallParam.mass;
                rigidbody.drag = player.gameCtrl.hardBallParam.drag;
                rigidbody.angularDrag = player.gameCtrl.hardBallParam.angularDrag;
                rigidbody.interpolation = player.gameCtrl.hardBallParam.interpolation;
                rigidbody.collisionDetectionMode = player.gameCtrl.hardBallParam.collisionDetection;
                collider.material = player.gameCtrl.hardBallParam.physicMaterial;
                break;
            case BallType.SOFT:
                rigidbody.mass = player.gameCtrl.softBallParam.mass;
                rigidbody.drag = player.gameCtrl.softBallParam.drag;
                rigidbody.angularDrag = player.gameCtrl.softBallParam.angularDrag;
                rigidbody.interpolation = player.gameCtrl.softBallParam.interpolation;
                rigidbody.collisionDetectionMode = player.gameCtrl.softBallParam.collisionDetection;
                collider.material = player.gameCtrl.softBallParam.physicMaterial;
                break;
            case BallType.MEDIUM:
                rigidbody.mass = player.gameCtrl.medBallParam.mass;
                rigidbody.drag = player.gameCtrl.medBallParam.drag;
                rigidbody.angularDrag = player.gameCtrl.medBallParam.angularDrag;
                rigidbody.interpolation = player.gameCtrl.medBallParam.interpolation;
                rigidbody.collisionDetectionMode = player.gameCtrl.medBallParam.collisionDetection;
                collider.material = player.gameCtrl.medBallParam.physicMaterial;
                break;
            default:
			break;
		}
	}
		
	public void ForceSelected(){
        // Maps the bar offset, which stays within [-0.5, 0], onto [-0.55, -0.2].
        float normUVOffsetX = forceMat.mainTextureOffset.x * 0.7f - 0.2f;
		// The more negative the offset, the stronger the throw. For example, with forceAmount 7
		// and mass 1, an offset of 0 gives -2 * -0.2 * 7 * 4/7 = 1.6, and an offset of -0.5 gives
		// -2 * -0.55 * 4 = 4.4. Multiplying by the mass keeps the launch speed the same for every
		// ball type.
		forceSelected = -2 * normUVOffsetX * player.gameCtrl.parameters.forceAmount * 4f/7f * rigidbody.mass;
		ThrowBall();
	}
		
	private void ThrowBall () {
        // Registers the ball with the game controller before launch. The UI ball count is used
        // only when this is not the white-ball throw.
        player.gameCtrl.addBallToArray(this);
        if(!player.hasToThrowWhiteBall) {
            player.gameCtrl.gameUI.UseBallType(typeBall, player.numPlayer == 1);
        }
        // Hide
        directionArrow.gameObject.SetActive(false);
        angleSel.gameObject.SetActive(false);
		// Resets the bar to offset 0 for the next ball.
		forceMat.SetTextureOffset("_MainTex", new Vector2(0,0));
		directionArrow.gameObject.SetActive(false);
		// Only the direction of this vector is used, because it is normalized before the impulse
		// is applied.
		Vector3 pushDir = directionTr.position - directionArrow.transform.position;
		gameObject.rigidbody.isKinematic = false;
		// The rigidbody is made non-kinematic first, otherwise AddForce would have no effect.
		gameObject.rigidbody.AddForce(pushDir.normalized * forceSelected,ForceMode.Impulse);
		player.state = Player.PlayerState.THROWING;
		// Disabling the component stops Update, so no selector keeps moving while the ball is in
		// flight.
		enabled = false;
	}
		
	/// <summary>
	/// Dispatches to one selector per player state. Ramp direction uses the same sweep as ball
	/// direction, and the states with no case do nothing.
	/// </summary>
	private void Update() {
		switch (player.state) {
			case Player.PlayerState.WAITING_TURN:
				//Do nothing;
				break;
			case Player.PlayerState.SELECTING_BALL_DIRECTION:
				UpdateSelectDirection();
				break;
            case Player.PlayerState.SELECTING_ANGLE:
                UpdateSelectAngle();
                break;
			case Player.PlayerState.SELECTING_FORCE:
				UpdateSelectForce();
				break;
		//AI-AVATAR-SELECTION
			case Player.PlayerState.BALL_DIRECTION_AVATAR:
                UpdateSelectDirectionAvatar();
				break;
			case Player.PlayerState.SELECTING_FORCE_AVATAR:
                UpdateSelectForceAvatar();
				break;
            case Player.PlayerState.SELECTING_RAMP_DIRECTION:
                UpdateSelectDirection();
                break;
			case Player.PlayerState.SELECTING_BALL:
				//Do nothing;
				break;
			case Player.PlayerState.THROWING:
				break;
			default:
				break;
		}
	}

    /// <summary>
    /// Rotates the arrow's yaw back and forth across the arc outside (minAngleDirection,
    /// maxAngleDirection). For example, with min 100 and max 260, the arrow sweeps 260 → 0 → 100
    /// and back, wrapping through 360.
    /// </summary>
    private void UpdateSelectDirection() {
        directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, directionArrow.transform.rotation.eulerAngles.y +
                                                    rotateDirectionVelocity * Time.deltaTime * rotationDirection, directionArrow.transform.rotation.eulerAngles.z);

        // eulerAngles.y is always in [0, 360), so both checks together detect that the arrow has
        // entered the skipped band.
        if(directionArrow.transform.rotation.eulerAngles.y > player.gameCtrl.parameters.minAngleDirection)
        {
            if(directionArrow.transform.rotation.eulerAngles.y < player.gameCtrl.parameters.maxAngleDirection)
            {
                // Avoid the forward path (less interesting result)
                // Return values to min or max one to avoid losing a cycle
                if (rotationDirection == 1) {
                    // Moving upward, it crossed min, so it snaps 0.4 degrees back outside the
                    // band. Snapping instead of clamping keeps the next frame from being inside
                    // the band again.
                    directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x,
                                                                            player.gameCtrl.parameters.minAngleDirection - 0.4f,
                                                                            directionArrow.transform.rotation.eulerAngles.z);
                    // If is not the white ball, we need to restart selection if more than 5 cycles have passed
                    if (!isWhiteBall) {
						// One full back-and-forth ends here, so it counts as one cycle. This
						// requires player to be a HumanPlayer, because the cast throws otherwise.
						auxCyclesCount++;
						if(auxCyclesCount == 5){
							auxCyclesCount = 0;
							((HumanPlayer) player).RestartSelection();
						}
                    }
                } else {
                    // Moving downward, it crossed max, so it snaps 0.4 degrees above max.
                    directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x,
                                                                            player.gameCtrl.parameters.maxAngleDirection + 0.4f,
                                                                            directionArrow.transform.rotation.eulerAngles.z);
                }

                // The sweep reverses only after entering the band, so it turns at the band edges
                // and nowhere else.
                rotationDirection = -rotationDirection;
            }
        }
    }

	/// <summary>
	/// Same sweep as UpdateSelectDirection, but its speed drops while the arrow is inside the
	/// HumanPlayer's direction zone.
	/// </summary>
	private void UpdateSelectDirectionAvatar() {
        
        // Shifts the yaw by 90 and wraps it, so the zone limits are compared in a rotated frame.
        // For example, yaw 300 gives angle 30.
        float angle = (directionArrow.transform.rotation.eulerAngles.y + 90) % 360;
        float minAngleRot = ((HumanPlayer)player).directionAngleRotationMin;
        float maxAngleRot = ((HumanPlayer)player).directionAngleRotationMax;

        // Change velocity if it's in optimal zone
        if(angle > minAngleRot && angle < maxAngleRot) {
            // This speed carries over into later frames until the arrow leaves the zone or Reset
            // runs.
            rotateDirectionVelocity = player.reducedDirectionRotationVelocity;
        } else {
            rotateDirectionVelocity = player.gameCtrl.parameters.directionRotationVelocity;
        }

		directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x, directionArrow.transform.rotation.eulerAngles.y +
		                                    rotateDirectionVelocity * Time.deltaTime * rotationDirection, directionArrow.transform.rotation.eulerAngles.z);
			
		if(directionArrow.transform.rotation.eulerAngles.y > player.gameCtrl.parameters.minAngleDirection)
		{
			if(directionArrow.transform.rotation.eulerAngles.y < player.gameCtrl.parameters.maxAngleDirection)
			{     
				// Avoid the forward path (less interesting result)
                // Return values to min or max one to avoid losing a cycle
				if (rotationDirection == 1) {
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x,
						player.gameCtrl.parameters.minAngleDirection - 0.4f,
						directionArrow.transform.rotation.eulerAngles.z);
                    // If is not the white ball, we need to restart selection if more than 5 cycles have passed
                    if (!isWhiteBall) {
						auxCyclesCount++;
						if(auxCyclesCount == 5){
							auxCyclesCount = 0;
							((HumanPlayer) player).RestartSelection();
						}
                    }
				} else {
					directionArrow.transform.rotation = Quaternion.Euler(directionArrow.transform.rotation.eulerAngles.x,
						player.gameCtrl.parameters.maxAngleDirection + 0.4f,
						directionArrow.transform.rotation.eulerAngles.z);
				}

				rotationDirection = -rotationDirection;
			}
		}
	}

    /// <summary>
    /// Rolls angleTr around z between minAngleRotation and maxAngleRotation, and mirrors the roll
    /// onto the arrow's pitch.
    /// </summary>
    private void UpdateSelectAngle() {
        angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y,
                                                angleTr.rotation.eulerAngles.z +
                                                player.gameCtrl.parameters.angleRotationVelocity * Time.deltaTime * rotationAngleDir);



        // Tilts the arrow by the selector roll plus 90 degrees while keeping its chosen yaw.
        directionArrow.transform.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.z + 90, directionArrow.transform.rotation.eulerAngles.y, directionArrow.transform.rotation.eulerAngles.z);

        // Out of range in either direction. Because eulerAngles.z wraps into [0, 360), a roll just
        // below 0 reads near 360 and fails the max check.
        if (angleTr.rotation.eulerAngles.z < minAngleRotation || angleTr.rotation.eulerAngles.z > maxAngleRotation) {
            if (rotationAngleDir == 1) {
                // Moving upward, the roll snaps 0.4 degrees back inside the top limit.
                angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y,
                                                    maxAngleRotation - 0.4f);
            } else {
                // Moving downward, the roll snaps just inside the bottom limit, which completes
                // one cycle. Unlike direction mode, this counts for the white ball too.
                angleTr.rotation = Quaternion.Euler(angleTr.rotation.eulerAngles.x, angleTr.rotation.eulerAngles.y,
                                                    minAngleRotation + 0.4f);
                auxCyclesCount++;
                if (auxCyclesCount == 5) {
                    auxCyclesCount = 0;
                    ((HumanPlayer)player).RestartSelection();
                }
            }

            rotationAngleDir = -rotationAngleDir;
        }
    }
		
	/// <summary>
	/// Scrolls the force texture offset between 0 and -0.5 at the configured speed; ForceSelected
	/// reads the offset where it stops.
	/// </summary>
	private void UpdateSelectForce() {
		forceMat.SetTextureOffset ("_MainTex", new Vector2(forceMat.mainTextureOffset.x + (Time.deltaTime * player.gameCtrl.parameters.forceSelectionVelocity) * forceSelectionDir, 0));
		
		// Leaving [-0.5, 0] at either end snaps the offset to that end and reverses the sweep.
		if(forceMat.mainTextureOffset.x > 0 || forceMat.mainTextureOffset.x < -0.5f){
			if(forceSelectionDir == 1){
				// Returning to 0, the weakest end, completes one cycle.
				forceMat.SetTextureOffset ("_MainTex", new Vector2(0, 0));
				auxCyclesCount++;
				if(auxCyclesCount == 5){
					auxCyclesCount = 0;
						((HumanPlayer)player).RestartSelection();
				}
			}
			else{
				forceMat.SetTextureOffset ("_MainTex", new Vector2(-0.5f, 0));
			}
			
			forceSelectionDir = -forceSelectionDir;
		}
	}
		
	/// <summary>
	/// Same force sweep, but the speed and texture change with the offset's zone. Inside
	/// (forceScaleMin, forceScaleMax) the bar moves at the reduced speed, showing the optimal
	/// texture below forceScaleOpt and the help texture otherwise. Outside that range it moves at
	/// full speed with the red texture.
	/// </summary>
	private void UpdateSelectForceAvatar() {
		if(forceMat.mainTextureOffset.x > ((HumanPlayer)player).forceScaleMin
		&& forceMat.mainTextureOffset.x < ((HumanPlayer)player).forceScaleMax){

				forceAuxVelocity = player.reducedForceSelectionVelocity;

            if (forceMat.mainTextureOffset.x < ((HumanPlayer)player).forceScaleOpt){
                forceMat.SetTexture("_MainTex", Resources.Load<Texture>("Materials/Textures/OptimalArrowDifuse"));
            } else {
                forceMat.SetTexture("_MainTex", Resources.Load<Texture>("Materials/Textures/HelpArrowDifuse"));
            }
        } else {
			forceAuxVelocity = player.gameCtrl.parameters.forceSelectionVelocity;
			forceMat.SetTexture("_MainTex", Resources.Load <Texture> ("Materials/Textures/RedArrowDifuse"));
		}

        // The offset moves after the zone check, so the new speed applies starting this frame.
        forceMat.SetTextureOffset ("_MainTex", new Vector2(forceMat.mainTextureOffset.x + (Time.deltaTime * forceAuxVelocity) * forceSelectionDir, 0));

		if(forceMat.mainTextureOffset.x > 0 || forceMat.mainTextureOffset.x < -0.5f){
			if(forceSelectionDir == 1){
				forceMat.SetTextureOffset ("_MainTex", new Vector2(0, 0));
				auxCyclesCount++;
				if(auxCyclesCount == 5){
					auxCyclesCount = 0;
						((HumanPlayer)player).RestartSelection();
				}
			}
			else{
				forceMat.SetTextureOffset ("_MainTex", new Vector2(-0.5f, 0));
			}
			
			forceSelectionDir = -forceSelectionDir;
		}
	}
		
	public bool IsGrounded(){
		// Casts straight down from the ball's centre for 0.22 units, so the ball counts as
		// grounded only while resting on or very near a collider.
		return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.02f);
	}
		
	/// <summary>
	/// Prepares all three selectors before direction selection. The yaw starts 0.4 degrees below
	/// the skipped band and moves away from it, the roll starts just inside its lower limit moving
	/// upward, and the force bar moves toward -0.5.
	/// </summary>
	public void setInitialArrow() {
        directionArrow.transform.rotation = Quaternion.Euler(0, player.gameCtrl.parameters.minAngleDirection - 0.4f, 0);
        angleTr.rotation = Quaternion.Euler(0, 0, minAngleRotation + 0.2f);
        angleSel.SetActive(false);
        rotationDirection = -1;
        rotationAngleDir = 1;
        // The force sweep starts moving toward -0.5 from offset 0. The direction sweep starts
        // moving away from the skipped band and the angle sweep positive.
        forceSelectionDir = -1;
        // All three sweeps share this counter, so it starts at zero for each new ball.
        auxCyclesCount = 0;
	}
}
