using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// The start: plays the engine's part. It builds the scenes, runs 50 frames a second in real time
// and feeds one line of standard input a frame: a key name, "click", "click NAME" or a switch
// message (b1s, b1l, b1d, b1u, b2s, ...). End of input ends the program.
public static class Program {

	public static void Main(string[] args) {
		Scenes.Register();
		if (args.Length > 0 && args[0] == "precalc") {
			Precalc(args.Length > 1 ? args[1] : "src");
			return;
		}
		Show();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Host.LoadLevel("MenuTest");
		Stopwatch clock = Stopwatch.StartNew();
		long frames = 0;
		while (!lines.IsCompleted && !Host.quitRequested) {
			string line;
			if (lines.TryTake(out line)) Feed(line.Trim());
			Host.Frame();
			frames++;
			long wait = (long)(frames * Time.deltaTime * 1000) - clock.ElapsedMilliseconds;
			if (wait > 0) Thread.Sleep((int)wait);
		}
	}

	// Runs the launch-precalculation scene for the three ball types, as fast as it goes, and
	// writes their tables under dataDir/Resources/LaunchTables.
	public static void Precalc(string dataDir) {
		Application.dataPath = dataDir;
		foreach (BocciaBallCalc.BallType type in new[] { BocciaBallCalc.BallType.HARD, BocciaBallCalc.BallType.MEDIUM, BocciaBallCalc.BallType.SOFT }) {
			Scenes.precalcType = type;
			Host.LoadLevel("LaunchPreCalculate");
			LaunchPreCalculate lpc = GameObject.Find("LaunchPreCalculate").GetComponent<LaunchPreCalculate>();
			while (lpc.enabled) Host.Frame();
		}
	}

	// Output a user can follow the game by: texts, highlights, clicks and scene loads.
	public static void Show() {
		System.Collections.Generic.Dictionary<Text, float> shown = new System.Collections.Generic.Dictionary<Text, float>();
		Host.TextChanged = text => {
			if (!text.gameObject.activeInHierarchy) return;
			// Timers are shown at most once a second.
			if (text.name.StartsWith("Timer")) {
				float last;
				if (shown.TryGetValue(text, out last) && Time.time - last < 1f) return;
				shown[text] = Time.time;
			}
			Console.WriteLine("[" + text.name + "] " + text.text);
		};
		Host.ButtonEvent = (button, state) => {
			if (state == "Highlighted") Console.WriteLine("> " + button.name);
			else if (state == "Click") Console.WriteLine("* " + button.name);
		};
		Host.LevelLoaded = name => Console.WriteLine("== " + name);
	}

	// One input line, delivered on the next frame.
	public static void Feed(string line) {
		if (line.Length == 0) return;
		if (line == "click") {
			Host.Touch();
		} else if (line.StartsWith("click ")) {
			GameObject target = GameObject.Find(line.Substring(6).Trim());
			if (target) Host.Touch(target); else Console.WriteLine("no object " + line.Substring(6).Trim());
		} else if (line.Length == 3 && line[0] == 'b' && (line[1] == '1' || line[1] == '2')) {
			Host.SendMessage(GameObject.Find("AndroidPlug"), "MessageFromJava", line);
		} else {
			KeyCode key;
			if (Enum.TryParse(line, true, out key)) Host.PressKey(key); else Console.WriteLine("unknown input " + line);
		}
	}
}
