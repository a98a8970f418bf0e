/*
 * Plays collision sounds for a ball when sound is enabled and the relative speed is above 2. A hit
 * on a "Field"-tagged object plays the field clip, except in BC3 mode where it stays silent; a hit
 * on any other object plays the ball clip. Volume is the relative speed divided by 10, capped at
 * 1. For non-field hits it also divides the ball's velocity by its mass and, when the relative z
 * velocity is positive, adds a force, so these physics changes only happen while sound is on.
 */
using UnityEngine;

public class SoundCollision : MonoBehaviour
{
    public AudioClip fieldCollisionClip;
    public AudioClip ballCollisionClip;
    public AudioSource audioSource;
    public GameController gameCtrl;

    public void Start () {
	}

    public void OnCollisionEnter(Collision collision)
    {
        if(gameCtrl.parameters.soundOn)
        {
            float vol;
            if (collision.relativeVelocity.magnitude > 2.0f)
            {
                if (gameCtrl.parameters.throwModeSelected != Parameters.ThrowMode.BC3 && collision.gameObject.tag == "Field")
                {
                    // Example: a relative speed of 6 gives volume 0.6, and anything above 10 gives
                    // full volume.
                    vol = (collision.relativeVelocity.magnitude > 10.0f ? 1.0f : collision.relativeVelocity.magnitude / 10.0f);
                    audioSource.volume = vol;
                    audioSource.PlayOneShot(fieldCollisionClip);
                }
                else if (collision.gameObject.tag != "Field") {

                    // A mass of 2 halves the velocity, and a mass below 1 increases it.
                    gameObject.rigidbody.velocity = gameObject.rigidbody.velocity / gameObject.rigidbody.mass;
                    if (collision.relativeVelocity.z > 0.0f)
                    {
                        Vector3 rotationDir;
                        // A downward relative velocity (y below -0.1) pushes opposite to the
                        // relative velocity; otherwise the push is straight up.
                        if (collision.relativeVelocity.y < -0.1f)
                        {
                            rotationDir = -collision.relativeVelocity.normalized;
                        }
                        else
                        {
                            rotationDir = Vector3.up;
                        }
                        // Force size is relative z speed × 25 × mass, e.g. 3 × 25 × 2 = 150 along
                        // the chosen direction.
                        Vector3 rotationVel = rotationDir * collision.relativeVelocity.z * 25.0f * gameObject.rigidbody.mass;
                        Debug.Log(rotationVel);
                        gameObject.rigidbody.AddForce(rotationVel);
                    }
                    vol =(collision.relativeVelocity.magnitude > 10.0f ? 1.0f : collision.relativeVelocity.magnitude / 10.0f);
                    audioSource.volume = vol;
                    audioSource.PlayOneShot(ballCollisionClip);
                }
            }
        }
    }
}
