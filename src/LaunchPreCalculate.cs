using UnityEngine;

// Mide las distancias de las tablas AnglesAndForces; BocciaBallCalc lee el angulo y la fuerza en curso
public class LaunchPreCalculate : MonoBehaviour {
	public int angleIndex;
	public float forceStep;
	public int forceIndex;
}
