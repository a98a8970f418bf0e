// Distancias precalculadas de la bola blanda (mismo formato que AnglesAndForcesHard)
public class AnglesAndForcesSoft {
	public float[][] angles;

	public AnglesAndForcesSoft () {
		angles = AnglesAndForcesHard.Load ("LaunchTables/Soft");
	}
}
