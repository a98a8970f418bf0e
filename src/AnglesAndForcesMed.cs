// Distancias precalculadas de la bola media (mismo formato que AnglesAndForcesHard)
public class AnglesAndForcesMed {
	public float[][] angles;

	public AnglesAndForcesMed () {
		angles = AnglesAndForcesHard.Load ("LaunchTables/Medium");
	}
}
