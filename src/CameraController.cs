/*
 * Places the camera rig's parent at the preset pose chosen by CameraType and aims the camera at
 * that preset's target. All four arrays are indexed by CameraType, and the pose is reapplied every
 * frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public GameObject	MainCamera;
	public bool 		LookAt;
	public int 			CameraType=0;
	public Vector3[]	CameraPositions;
	public Vector3[]	CameraRotations;
	public Transform[]	TargetCamera;
	public AnimationClip[] CameraAnimations;

	// Use this for initialization
	void Start() 
	{
		LookAt = true;
		transform.parent.position 	 = CameraPositions[CameraType];
		transform.parent.rotation 	 = Quaternion.Euler(CameraRotations[CameraType]);
		float ratio = (float)Screen.width / Screen.height;
		// Screens at or below a 1.55 ratio, such as 1024x768 at 1.33, or at least 2560x1600, get a
		// 19 degree field of view.
		if (ratio <= 1.55f || (2560<=Screen.width && 1600 <= Screen.height))
		{
			MainCamera.GetComponent<Camera>().fieldOfView = 19f;
		}
	}

	// Update is called once per frame
	void Update() 
	{
		transform.parent.position 	 = CameraPositions[CameraType];
		transform.parent.rotation 	 = Quaternion.Euler(CameraRotations[CameraType]);
		if(LookAt && TargetCamera[CameraType] != null)
		MainCamera.transform.LookAt(TargetCamera[CameraType]);
	}

	public void ChooseCamera(int CameraTypeSelected)
	{
		CameraType = CameraTypeSelected;
		transform.parent.position 	 = CameraPositions[CameraType];
		transform.parent.rotation 	 = Quaternion.Euler(CameraRotations[CameraType]);

		// Switching preset also plays the matching clip on this object's animation component.
		animation.clip = CameraAnimations[CameraType];
		animation.Play();
	}
}
