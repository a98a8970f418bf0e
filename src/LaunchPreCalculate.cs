using UnityEngine;
using System.Globalization;
using System.IO;

// Mide las tablas de AnglesAndForces: para cada angulo entero que alcanza la flecha y cada paso de
// fuerza lanza la bola de BocciaBallCalc, espera a que pare y apunta la distancia en el suelo desde
// el punto de salida. Al acabar escribe la tabla del tipo de bola en Resources/LaunchTables.
public class LaunchPreCalculate : MonoBehaviour {
	public int angleIndex;
	public float forceStep;
	public int forceIndex;

	public BocciaBallCalc ball;
	public BocciaBallCalc.BallType ballType;

	private float[][] distances;
	private bool measuring;

	void Start () {
		// Mismo paso que usan los jugadores: la barra va de 0 a -0.5
		forceStep = 0.5f / ball.parameters.forceStepDenom;
		// El selector de angulo va de minAngleRotation a maxAngleRotation, y la flecha sube z + 90
		int lastAngle = Mathf.RoundToInt (ball.maxAngleRotation + 90) % 360;
		distances = new float[lastAngle + 1][];
		for (int i = 0; i < distances.Length; i++) {
			distances[i] = new float[ball.parameters.forceStepDenom + 1];
		}
		angleIndex = forceIndex = 0;
		ball.SetPhysics (ballType);
		Launch ();
	}

	void Launch () {
		ball.Reset ();
		ball.ForceSelected ();
		measuring = true;
	}

	// Parada como la juzga GameController: velocidad minima y en el suelo
	void FixedUpdate () {
		if (!measuring || ball.rigidbody.velocity.magnitude >= ball.parameters.minVelocityToStop || !ball.IsGrounded ()) {
			return;
		}
		Vector3 d = ball.transform.position - ball.player.spawnBallPoint.position;
		d.y = 0;
		distances[angleIndex][forceIndex] = d.magnitude;
		ball.rigidbody.velocity = Vector3.zero;
		forceIndex++;
		if (forceIndex >= distances[angleIndex].Length) {
			forceIndex = 0;
			angleIndex++;
		}
		if (angleIndex < distances.Length) {
			Launch ();
		} else {
			measuring = false;
			Write ();
			enabled = false;
		}
	}

	void Write () {
		string name = ballType == BocciaBallCalc.BallType.HARD ? "Hard" : (ballType == BocciaBallCalc.BallType.SOFT ? "Soft" : "Medium");
		string path = Path.Combine (Application.dataPath, "Resources/LaunchTables/" + name + ".txt");
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		string[] lines = new string[distances.Length];
		for (int i = 0; i < distances.Length; i++) {
			string[] row = new string[distances[i].Length];
			for (int j = 0; j < row.Length; j++) {
				row[j] = distances[i][j].ToString ("0.####", CultureInfo.InvariantCulture);
			}
			lines[i] = string.Join (" ", row);
		}
		File.WriteAllLines (path, lines);
		Debug.Log ("Tabla escrita: " + path);
	}
}
