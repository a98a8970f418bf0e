using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

// Distancias precalculadas de la bola dura: fila = angulo de lanzamiento en grados, columna = paso de fuerza
public class AnglesAndForcesHard {
	public float[][] angles;

	public AnglesAndForcesHard () {
		angles = Load ("LaunchTables/Hard");
	}

	// Lee una tabla de Resources: una linea por angulo, distancias separadas por espacios.
	// Sin el recurso devuelve null.
	public static float[][] Load (string path) {
		TextAsset data = Resources.Load<TextAsset> (path);
		if (!data) {
			return null;
		}
		List<float[]> rows = new List<float[]> ();
		foreach (string line in data.text.Split (new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries)) {
			string[] values = line.Split (new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			if (values.Length == 0) {
				continue;
			}
			float[] row = new float[values.Length];
			for (int i = 0; i < values.Length; i++) {
				row[i] = float.Parse (values[i], CultureInfo.InvariantCulture);
			}
			rows.Add (row);
		}
		return rows.ToArray ();
	}
}
