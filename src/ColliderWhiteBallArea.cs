/*
 * Trigger volume that sets gameCtrl.isWhiteBallInArea while a BocciaBall tagged "White" is inside
 * it and clears the flag when that ball leaves; all other colliders are ignored.
 */
using UnityEngine;

public class ColliderWhiteBallArea : MonoBehaviour
{
    public GameController gameCtrl;

    void OnTriggerEnter(Collider other)
    {
        BocciaBall myBall = other.gameObject.GetComponent<BocciaBall>();
        if (myBall && myBall.tag == "White")
        {
            gameCtrl.isWhiteBallInArea = true;
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        BocciaBall myBall = other.gameObject.GetComponent<BocciaBall>();
        if (myBall && myBall.tag == "White")
        {
            gameCtrl.isWhiteBallInArea = false;
        }
    }
}
