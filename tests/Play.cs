using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as the start joins it: the scenes it builds, frames on the stand-in's clock
// and input lines as a user types them.
static class Play {
	public static void Menu(bool termsAccepted = true, int seed = 1) {
		Host.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "boccia-tests-" + Environment.ProcessId, "PlayerPrefs.txt");
		if (File.Exists(PlayerPrefs.path)) File.Delete(PlayerPrefs.path);
		if (termsAccepted) PlayerPrefs.SetInt("TermsAccepted", 1);
		Debug.logHandler = null;
		UnityEngine.Random.seed = seed;
		Scenes.Register();
		Host.LoadLevel("MenuTest");
		Host.Frame();
	}

	// Each line as the start delivers it, then 0.6 s, past the touch debounce.
	public static void Input(params string[] lines) {
		foreach (string line in lines) {
			Program.Feed(line);
			Run(0.6f);
		}
	}

	// Runs frames until the given time has passed.
	public static void Run(float seconds) {
		float end = Time.time + seconds - Time.deltaTime / 2f;
		while (Time.time < end) Host.Frame();
	}

	public static bool Until(Func<bool> done, float seconds) {
		float end = Time.time + seconds;
		while (!done()) {
			if (Time.time > end) return false;
			Host.Frame();
		}
		return true;
	}

	public static T Find<T>(string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	public static GameController Game { get { return Find<GameController>("GameController"); } }
	public static Parameters Parameters { get { return Find<Parameters>("Parameters"); } }
	public static string Text(string name) { return Find<Text>(name).text; }

	// Through the menu with the switch (k moves the highlight, l activates): main-menu entry,
	// class, avatar and, outside dual play, difficulty, by their button index.
	public static void Setup(int mode, int bc, int avatar, int difficulty) {
		Input("z");
		Pick(mode);
		Pick(bc);
		Pick(avatar);
		Pick(0);
		if (mode != 2) {
			Pick(difficulty);
		} else {
			Pick(avatar);
			Pick(0);
		}
		Run(0.1f);
	}

	static void Pick(int index) {
		for (int i = 0; i <= index; i++) Input("k");
		Input("l");
	}

	// From the start of a match until the player whose turn it is waits for the first press.
	public static void ToFirstTurn() {
		Assert.True(Until(() => Game.state == GameController.GameState.CHANGE_TURN_IN, 15f));
		Run(1f);
	}
}
