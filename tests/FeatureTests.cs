using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using State = GameController.GameState;
using PState = Player.PlayerState;

// The computer, the avatar help, timers, tournament, dual play, the exit dialog,
// collision sounds, the camera and the launch precalculation, played through the start's scenes.
public class FeatureTests {
	// A user watching the screen: waits until ready, then the press.
	static void PressWhen(Func<bool> ready, string key = "b1d") {
		Assert.True(Play.Until(ready, 60f));
		Program.Feed(key);
		Host.Frame();
	}

	// One throw of the player on turn: presses until the arrow sweeps, then stops it at yaw, the
	// BC2 angle selector at angle (0: BC3, no angle) and the force gauge at offset.
	static void Throw(Player p, Func<float> yaw, Func<float> offset, float angle, string key = "b1d") {
		for (int i = 0; p.state != PState.SELECTING_BALL_DIRECTION && p.state != PState.BALL_DIRECTION_AVATAR; i++) {
			Assert.True(i < 2000);
			Program.Feed(key);
			Host.Frame();
		}
		BocciaBall b = p.throwingBall;
		PressWhen(() => Turn(b.directionArrow.rotation.eulerAngles.y, yaw()) < 0.9f, key);
		if (angle > 0f) PressWhen(() => b.angleTr.rotation.eulerAngles.z >= angle, key);
		PressWhen(() => b.forceMat.mainTextureOffset.x <= offset(), key);
	}

	// The jack thrown plainly from player 1's or 2's place: it rests well inside its area.
	static void ThrowJack(Player p, float angle) {
		Throw(p, () => 95f, () => -0.15f, angle);
	}

	// A ball aimed with the avatar help: the arrow in the middle of the slow window, the gauge in
	// the middle of the window's optimal part.
	static void HelpedThrow(HumanPlayer p, float angle) {
		Throw(p, () => ((p.directionAngleRotationMin + p.directionAngleRotationMax) / 2f + 270f) % 360f,
			() => (p.forceScaleMin + p.forceScaleOpt) / 2f, angle);
	}

	// The arrow's yaw that sends the ball at target.
	static float YawTo(BocciaBall b, Vector3 target) {
		Vector3 v = b.transform.position - target;
		return (MathF.Atan2(v.x, v.z) * Mathf.Rad2Deg + 360f) % 360f;
	}

	// The angle between two headings in degrees.
	static float Turn(float a, float b) {
		float d = Math.Abs(a - b) % 360f;
		return Math.Min(d, 360f - d);
	}

	// Runs frames until done; each frame's move of a selector goes to inside or outside by where
	// it started (but the frame the gauge hits its end), and check sees the value it started from.
	static void Watch(Func<float> value, Func<float, bool> window, Func<bool> done, List<float> inside, List<float> outside, Action<float> check = null) {
		for (int i = 0; !done(); i++) {
			Assert.True(i < 3000);
			float v = value();
			Host.Frame();
			if (value() != -0.5f) (window(v) ? inside : outside).Add(Turn(v, value()));
			if (check != null) check(v);
		}
		Assert.NotEmpty(inside);
		Assert.NotEmpty(outside);
	}

	[Fact]
	public void ComputerThrowsNearTheJackWithItsDifficultysErrorAndABallForTheDistance() {
		foreach (int bc in new[] { 0, 1 }) {
			float easy = FirstComputerBall(bc, 0), hard = FirstComputerBall(bc, 2);
			Assert.True(easy < 2f, "easy " + easy);
			Assert.True(hard < 0.5f && hard < easy, "hard " + hard + ", easy " + easy);
		}
	}

	// Seed 1 makes player 1 the computer: it throws the jack, then its first ball. That ball's
	// distance to the jack once it rests.
	static float FirstComputerBall(int bc, int difficulty) {
		Play.Menu(seed: 1);
		Play.Setup(0, bc, 3, difficulty);
		GameController g = Play.Game;
		Assert.True(Play.Until(() => g.state == State.DELAY, 120f));
		Assert.Equal(1, g.whoIsAI);
		Player ai = g.player1;
		Assert.IsType<AIPlayer>(ai);
		BocciaBall b = ai.throwingBall;
		Assert.False(b.isWhiteBall);
		Vector3 jack = g.whiteBall.transform.position, from = ai.spawnBallPoint.position;
		from.y = jack.y;
		// Its balls hold all three types: hard for a jack within 6 m, medium to 8 m, soft beyond.
		float d = Vector3.Distance(from, jack);
		Assert.Equal(d > 8f ? BocciaBall.BallType.SOFT : d > 6f ? BocciaBall.BallType.MEDIUM : BocciaBall.BallType.HARD, b.typeBall);
		return Vector3.Distance(b.transform.position, jack);
	}

	[Fact]
	public void AvatarHelpSlowsTheArrowAndTheGaugeInsideAWindowAimedAtTheJack() {
		Play.Menu();
		Play.Setup(2, 1, 1, 0);
		Play.ToFirstTurn();
		GameController g = Play.Game;
		Parameters par = g.parameters;
		HumanPlayer p = (HumanPlayer)g.player1;
		Assert.Equal(Parameters.AvatarType.EQUILIBRADO, p.avatarType);
		ThrowJack(p, 0f);
		PressWhen(() => p.state == PState.SELECTING_BALL);
		Assert.Equal(PState.BALL_DIRECTION_AVATAR, p.state);
		BocciaBall b = p.throwingBall;
		Vector3 jack = g.whiteBall.transform.position;

		// The direction window: avatarDirectionOffset either side of the way to the jack (the
		// window counts the arrow's yaw + 90).
		float min = p.directionAngleRotationMin, max = p.directionAngleRotationMax;
		Assert.Equal(2f * par.avatarDirectionOffset, max - min, 2);
		Assert.Equal((YawTo(b, jack) + 90f) % 360f, (min + max) / 2f, 1);
		List<float> inside = new List<float>(), outside = new List<float>();
		Func<float> dir = () => (b.directionArrow.rotation.eulerAngles.y + 90f) % 360f;
		Watch(dir, a => a > min && a < max, () => Mathf.Abs(dir() - (min + max) / 2f) < 0.3f, inside, outside);
		Assert.True(p.reducedDirectionRotationVelocity < par.directionRotationVelocity);
		Assert.All(inside, m => Assert.Equal(p.reducedDirectionRotationVelocity * Time.deltaTime, m, 3));
		Assert.All(outside, m => Assert.Equal(par.directionRotationVelocity * Time.deltaTime, m, 3));
		PressWhen(() => true);
		Assert.Equal(PState.SELECTING_FORCE_AVATAR, p.state);

		// The force window comes from the medium table's row for the arrow's pitch (0 in BC3): its
		// strongest end reaches about the jack.
		Assert.Equal(BocciaBall.BallType.MEDIUM, b.typeBall);
		float[] row = new AnglesAndForcesMed().angles[0];
		float step = -0.5f / par.forceStepDenom, k = p.forceScaleMin / step;
		int i = (int)k;
		float reach = row[i] + (row[i + 1] - row[i]) * (k - i), d = Vector3.Distance(new Vector3(jack.x, 0f, jack.z), new Vector3(b.transform.position.x, 0f, b.transform.position.z));
		Assert.True(Mathf.Abs(reach - d) < 0.5f, "reach " + reach + ", jack at " + d);
		float fmin = p.forceScaleMin, opt = p.forceScaleOpt, fmax = p.forceScaleMax;
		Assert.True(fmin < opt && opt < fmax);
		inside.Clear();
		outside.Clear();
		Func<float> gauge = () => b.forceMat.mainTextureOffset.x;
		// Down to the gauge's end and back into the optimal part.
		Watch(gauge, o => o > fmin && o < fmax, () => outside.Count > 0 && gauge() > fmin && gauge() < opt, inside, outside, o => {
			string texture = o > fmin && o < fmax ? (o < opt ? "OptimalArrowDifuse" : "HelpArrowDifuse") : "RedArrowDifuse";
			Assert.EndsWith(texture, b.forceMat.mainTexture.name);
		});
		Assert.All(inside, m => Assert.Equal(p.reducedForceSelectionVelocity * Time.deltaTime, m, 4));
		Assert.All(outside, m => Assert.Equal(par.forceSelectionVelocity * Time.deltaTime, m, 4));
		// Released in the optimal part, the ball stops near the jack.
		PressWhen(() => true);
		Assert.True(Play.Until(() => g.state == State.DELAY, 20f));
		Assert.True(Vector3.Distance(b.transform.position, g.whiteBall.transform.position) < 1f);
	}

	[Fact]
	public void TimersStartAtTheClassTimeAndATimeOutVoidsTheBallInHandAndRenounces() {
		foreach (int bc in new[] { 0, 1 }) {
			Play.Menu();
			Play.Setup(2, bc, 3, 0);
			string full = bc == 0 ? "05:00" : "06:00";
			Assert.Equal(full, Play.Text("Timer1"));
			Assert.Equal(full, Play.Text("Timer2"));
		}
		Play.Menu();
		Play.Parameters.maxTimeBC2InSec = 20f;
		Play.Setup(2, 0, 3, 0);
		Assert.Equal("00:20", Play.Text("Timer1"));
		Play.ToFirstTurn();
		GameController g = Play.Game;
		Player p1 = g.player1;
		ThrowJack(p1, 315f);
		Assert.True(Play.Until(() => p1.state == PState.SELECTING_BALL, 30f));
		BocciaBall inHand = p1.throwingBall;
		Assert.True(Play.Until(() => Play.Text("Tittle2") == "Time out", 20f));
		Assert.False(inHand.gameObject.activeSelf);
		Assert.True(inHand.isInvalid);
		Assert.Equal(6, p1.numBallsThrown);
		Assert.Equal(PState.FINISHED, p1.state);
		Assert.True(Play.Until(() => g.nextPlayer == g.player2 && g.state == State.CHANGE_TURN_IN, 10f));
	}

	[Fact]
	public void TournamentClimbsTheBracketReplaysALossAndEndsInTheMenu() {
		// Seed 6: four wins and one loss on the way.
		Play.Menu(seed: 6);
		// Two partials and the fastest selectors keep the five matches short.
		Play.Input("z", "click AjustesButton", "click NumParcialesButton");
		foreach (string b in new[] { "VelDireccionButton", "VelAnguloButton", "VelFuerzaButton", "VelSeleccionButton" }) Play.Input("click " + b, "click " + b);
		Play.Input("click AjustesAtras");
		Parameters par = Play.Parameters;
		// A weak computer, beaten by a human aiming with the avatar help.
		par.easyDirectionError = 25f;
		par.easyForceError = 0.2f;
		Play.Setup(1, 0, 1, 0);
		GameController g = Play.Game;
		TournamentController bracket = g.tournamentUI;
		Assert.Equal("Round of 16", Play.Text("TournamentTittle"));
		float[] spread = { par.easyGaussStdDev, par.mediumGaussStdDev, par.hardGaussStdDev, par.bossGaussStdDev };
		string[] titles = { "Quarter-finals", "Semi-final", "Final", "Champion!" };
		bool lost = false;
		Play.Input("b1l");
		while (true) {
			int round = g.numRoundTournament;
			Assert.Equal(spread[round], AIPlayer.stdDev);
			Assert.False(bracket.gameObject.activeSelf);
			PlayMatch(g);
			// Results: continue after a win, again after a loss.
			Play.Input("b1l");
			if (g.numRoundTournament == round) {
				lost = true;
				continue;
			}
			Assert.True(bracket.gameObject.activeSelf);
			Assert.Equal(titles[round], Play.Text("TournamentTittle"));
			if (round == 0) {
				Play.Run(1.5f);
				// The player's match is won on its left; the bars of each match grow in the win colour.
				Assert.Equal(Color.red, bracket.firstRound[0].leftBotImg.color);
				Assert.True(bracket.firstRound[0].upLeftImg.gameObject.activeSelf);
				Assert.All(bracket.firstRound, m => Assert.True(m.leftBotImg.color == Color.red ^ m.rightBotImg.color == Color.red));
			}
			Play.Input("b1l");
			if (round == 3) break;
		}
		Assert.True(lost);
		Assert.Equal("MenuTest", Application.loadedLevelName);
	}

	// To the match's results: the human throws the jack plainly and its balls with the help.
	static void PlayMatch(GameController g) {
		float end = Time.time + 900f;
		while (!g.resultsUI.activeSelf) {
			Assert.True(Time.time < end);
			Player h = g.whoIsAI == 1 ? g.player2 : g.player1;
			bool turn = g.state == State.CHANGE_TURN_IN || g.state == State.PLAYER1_TURN || g.state == State.PLAYER2_TURN;
			if (turn && g.nextPlayer == h && (h.state == PState.WAITING_TURN || h.state == PState.SELECTING_BALL)) {
				if (h.hasToThrowWhiteBall) ThrowJack(h, 315f); else HelpedThrow((HumanPlayer)h, 315f);
			} else {
				Host.Frame();
			}
		}
	}

	[Fact]
	public void DualPlayersShareSwitchOneUntilSwitchTwoIsUsedThenEachHasItsOwn() {
		Play.Menu();
		Play.Setup(2, 0, 3, 0);
		Play.ToFirstTurn();
		GameController g = Play.Game;
		Player p1 = g.player1, p2 = g.player2;
		Assert.IsType<HumanPlayer>(p1);
		Assert.IsType<HumanPlayer>(p2);
		ThrowJack(p1, 315f);
		Assert.True(Play.Until(() => p1.state == PState.SELECTING_BALL, 30f));
		Vector3 jack = g.whiteBall.transform.position;
		// A red ball short of the jack.
		Throw(p1, () => 95f, () => 0f, 315f);
		Assert.True(Play.Until(() => g.nextPlayer == p2 && g.state == State.CHANGE_TURN_IN, 30f));
		Play.Run(1f);
		// One switch so far: switch 1 plays for player 2 too.
		Play.Input("b1d");
		Assert.Equal(PState.SELECTING_BALL, p2.state);
		// Switch 2 plays for player 2, and from then on switch 1 doesn't.
		Play.Input("b2d");
		Assert.Equal(PState.SELECTING_BALL_DIRECTION, p2.state);
		Play.Input("b1d");
		Assert.Equal(PState.SELECTING_BALL_DIRECTION, p2.state);
		// Player 2 puts a blue ball by the jack with its own switch; player 1 is next.
		Throw(p2, () => YawTo(p2.throwingBall, jack), () => -0.1f, 315f, "b2d");
		Assert.True(Play.Until(() => g.nextPlayer == p1 && g.state == State.CHANGE_TURN_IN, 30f));
		Play.Run(1f);
		// On player 1's turn switch 2 does nothing, switch 1 plays.
		Play.Input("b2d");
		Assert.Equal(State.CHANGE_TURN_IN, g.state);
		Play.Input("b1d");
		Assert.Equal(PState.SELECTING_BALL, p1.state);
	}

	[Fact]
	public void EscapeOpensTheExitDialogWhoseChoiceAlternatesNoClosesYesLeaves() {
		// Seed 1: the computer starts; its press, due a second after the turn banner, leaves the
		// dialog to the human.
		Play.Menu(seed: 1);
		Play.Setup(0, 0, 3, 0);
		GameController g = Play.Game;
		Assert.True(Play.Until(() => g.state == State.CHANGE_TURN_IN, 15f));
		Assert.IsType<AIPlayer>(g.nextPlayer);
		GameUIController ui = g.gameUI;
		float every = Play.Parameters.timeToChangeExitUI;
		Program.Feed("escape");
		Host.Frame();
		Assert.True(ui.exitUI.activeSelf);
		Assert.True(ui.noExitUI.activeSelf && !ui.yesExitUI.activeSelf);
		float t = Time.time;
		Assert.True(Play.Until(() => ui.yesExitUI.activeSelf, 5f));
		Assert.False(ui.noExitUI.activeSelf);
		Assert.Equal(every, Time.time - t, 1);
		Assert.True(Play.Until(() => ui.noExitUI.activeSelf, 5f));
		Assert.Equal(2f * every, Time.time - t, 1);
		Play.Input("b1d");
		Assert.False(ui.exitUI.activeSelf);
		Play.Input("escape");
		Assert.True(ui.exitUI.activeSelf);
		PressWhen(() => ui.yesExitUI.activeSelf);
		Assert.Equal("MenuTest", Application.loadedLevelName);
	}

	[Fact]
	public void BallsSoundOnLandingAndOnMeetingAndAHitBallIsNudged() {
		Play.Menu();
		Play.Setup(2, 0, 3, 0);
		Play.ToFirstTurn();
		GameController g = Play.Game;
		BocciaBall jack = g.whiteBall;
		AudioSource jackAudio = jack.GetComponent<AudioSource>();
		Rigidbody rb = jack.rigidbody;
		ThrowJack(g.player1, 315f);
		// The speed it lands with: the last step's velocity after gravity and drag.
		Vector3 v = Vector3.zero;
		for (int i = 0; jackAudio.lastOneShot == null; i++) {
			Assert.True(i < 500);
			v = (rb.velocity + Physics.gravity * Time.fixedDeltaTime) * (1f - rb.drag * Time.fixedDeltaTime);
			Host.Frame();
		}
		Assert.Equal("FieldHit", jackAudio.lastOneShot.name);
		Assert.Equal(Mathf.Min(1f, v.magnitude / 10f), jackAudio.lastOneShotVolume, 3);

		// BC3: no sound from the field; a strong ball rolls along the jack's line into it.
		Play.Menu();
		Play.Setup(2, 1, 3, 0);
		Play.ToFirstTurn();
		g = Play.Game;
		jack = g.whiteBall;
		jackAudio = jack.GetComponent<AudioSource>();
		ThrowJack(g.player1, 0f);
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 30f));
		Assert.Null(jackAudio.lastOneShot);
		Throw(g.player1, () => 95f, () => -0.4f, 0f);
		BocciaBall ball = g.player1.throwingBall;
		AudioSource ballAudio = ball.GetComponent<AudioSource>();
		Vector3 before = Vector3.zero;
		for (int i = 0; ballAudio.lastOneShot == null; i++) {
			Assert.True(i < 500);
			before = ball.rigidbody.velocity + jack.rigidbody.velocity;
			Host.Frame();
		}
		Assert.Equal("BallHit", ballAudio.lastOneShot.name);
		Assert.Equal("BallHit", jackAudio.lastOneShot.name);
		// Each ball's speed is divided by its mass after the hit: the pair keeps what the drag
		// left over the mass.
		Vector3 after = ball.rigidbody.velocity + jack.rigidbody.velocity;
		Assert.Equal(before.magnitude * (1f - ball.rigidbody.drag * Time.fixedDeltaTime) / ball.rigidbody.mass, after.magnitude, 2);
	}

	[Fact]
	public void CameraFieldOfViewFollowsTheScreenAndTheButtonSwitchesTheView() {
		int width = Screen.width, height = Screen.height;
		try {
			Play.Menu();
			Screen.width = 1024;
			Screen.height = 768;
			Play.Setup(2, 0, 3, 0);
			Assert.Equal(19f, Play.Find<Camera>("MainCamera").fieldOfView);
		} finally {
			Screen.width = width;
			Screen.height = height;
		}
		CameraController cam = Play.Find<CameraController>("CameraPivot");
		Assert.Equal(0, cam.CameraType);
		Play.Input("click CameraButton");
		Assert.Equal(1, cam.CameraType);
		Assert.Equal(cam.CameraPositions[1], cam.transform.parent.position);
		Animation clip = cam.GetComponent<Animation>();
		Assert.Equal(cam.CameraAnimations[1], clip.clip);
		Assert.True(clip.isPlaying);
	}

	[Fact]
	public void LaunchPrecalculationMeasuresTheTablesTheGameReads() {
		Play.Menu();
		string dir = Path.Combine(Path.GetTempPath(), "boccia-precalc-" + Environment.ProcessId);
		try {
			Application.dataPath = dir;
			Scenes.precalcType = BocciaBallCalc.BallType.MEDIUM;
			Host.LoadLevel("LaunchPreCalculate");
			// Only the pitches 0..5: the angle selector's top at 275 puts the arrow's at 5.
			Play.Find<BocciaBallCalc>("CalcBall").maxAngleRotation = 275f;
			LaunchPreCalculate lpc = Play.Find<LaunchPreCalculate>("LaunchPreCalculate");
			Assert.True(Play.Until(() => !lpc.enabled, 3000f));
			string[] lines = File.ReadAllLines(Path.Combine(dir, "Resources", "LaunchTables", "Medium.txt"));
			Application.dataPath = AppContext.BaseDirectory;
			float[][] committed = new AnglesAndForcesMed().angles;
			Assert.Equal(6, lines.Length);
			for (int i = 0; i < lines.Length; i++) {
				float[] row = Array.ConvertAll(lines[i].Split(' '), x => float.Parse(x, CultureInfo.InvariantCulture));
				Assert.Equal(committed[i].Length, row.Length);
				for (int j = 0; j < row.Length; j++) {
					Assert.Equal(committed[i][j], row[j], 1e-3);
					Assert.True(j == 0 || row[j] > row[j - 1]);
				}
			}
		} finally {
			Application.dataPath = AppContext.BaseDirectory;
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
		}
	}
}
