using UnityEngine;

/// <summary>
/// Rigidbody settings for a soft ball, kept in the inspector for applying to a ball.
/// </summary>
public class SoftBallParam : MonoBehaviour {
	public float mass;
	public float drag;
	public float angularDrag;
	public RigidbodyInterpolation interpolation;
	public CollisionDetectionMode collisionDetection;
	public PhysicMaterial physicMaterial;
}
