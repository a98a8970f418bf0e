using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = GameController.GameState;
using PState = Player.PlayerState;

// A match as the user plays it, through the menu, switches and touches.
public class MatchTests {
	static GameController G { get { return Play.Game; } }

	static void Lines(string lines) {
		Play.Input(lines.Split(' '));
	}

	// The settings panel through the switch: two partials instead of four, renounce on.
	static void Settings(bool twoPartials, bool renounce) {
		Lines("z k k k k l k" + (twoPartials ? " l" : "") + " k k k k k" + (renounce ? " l" : "") + " k l");
	}

	// A dual-player match (no avatar), ramp (BC3) unless bc2; balls1: the lines in player 1's
	// ball panel, ending on its continue button.
	static void Dual(bool bc2, string balls1 = "k l") {
		Lines("z k k k l " + (bc2 ? "k l" : "k k l") + " k k k k l " + balls1 + " k k k k l k l");
		Play.Run(0.1f);
		Assert.Equal("GameScene", Application.loadedLevelName);
	}

	static void Press(string line, float wait) {
		Play.Run(wait);
		Program.Feed(line);
		Host.Frame();
	}

	// Waits until the game wants the next throw and returns the player who has it.
	static Player Next() {
		GameController g = G;
		Assert.True(Play.Until(() => g.state == State.CHANGE_TURN_IN || ((g.state == State.PLAYER1_TURN || g.state == State.PLAYER2_TURN)
			&& (g.nextPlayer.state == PState.SELECTING_BALL || g.nextPlayer.state == PState.SELECTING_BALL_DIRECTION)), 60f));
		return g.nextPlayer;
	}

	// The next thrower past the turn banner, on their switch ("b1d"/"b2d") or by touch ("click").
	static Player Ready(string key) {
		GameController g = G;
		Player p = Next();
		for (int i = 0; g.state == State.CHANGE_TURN_IN && i < 10; i++) Press(key, 0.6f);
		Assert.True(Play.Until(() => p.state == PState.SELECTING_BALL || p.state == PState.SELECTING_BALL_DIRECTION, 5f));
		return p;
	}

	// One throw of the ball the selector shows (by touch: a medium ball), past the banner: direction
	// after dir seconds of sweep (1.5 s: straight down the court), BC2 angle after 1.5 s, force
	// after force seconds of gauge.
	static BocciaBall Throw(string key, float dir, float force) {
		Player p = Ready(key);
		if (p.state == PState.SELECTING_BALL) Press(key == "click" ? "click MediumOption" : key, 0.6f);
		Assert.Equal(PState.SELECTING_BALL_DIRECTION, p.state);
		BocciaBall ball = p.throwingBall;
		Press(key, dir);
		if (G.throwModeSelected == Parameters.ThrowMode.BC2) Press(key, 1.5f);
		Press(key, force);
		Assert.Equal(PState.THROWING, p.state);
		return ball;
	}

	// The next thrower gives up the balls left, by touch.
	static void Renounce() {
		Player p = Ready("click");
		Press("click GiveUpOption", 0.6f);
		Press("click RenounceYesButton", 0.6f);
		Assert.Equal(PState.FINISHED, p.state);
	}

	[Fact]
	public void MatchStartsWithCoinTossTurnBannerAndPlayer1ThrowingTheJack() {
		Play.Menu();
		Dual(false);
		GameController g = G;
		Assert.Equal(State.THROWING_COIN, g.state);
		Assert.True(Play.Until(() => Play.Text("Tittle") != "", 10f));
		Assert.Equal("You play with red balls (Player 1)", Play.Text("Tittle"));
		Assert.True(Play.Until(() => g.state == State.CHANGE_TURN_IN, 10f));
		Assert.Equal("Player 1 turn", Play.Text("NewTurnText"));
		Assert.Equal(1, g.playerTurn);
		Assert.True(g.player1.hasToThrowWhiteBall);
		Assert.Equal(Scenes.Spawn1, g.whiteBall.transform.position);
		Assert.Same(g.whiteBall, Throw("b1d", 1.5f, 0.8f));
		// At rest inside its area, player 1 goes on with the first coloured ball.
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 20f));
		Assert.True(g.isWhiteBallInArea);
		Assert.False(g.player1.hasToThrowWhiteBall);
		Assert.True(Vector3.Distance(Scenes.Spawn1, g.whiteBall.transform.position) > 4f);
		Assert.Equal(Vector3.zero, g.whiteBall.rigidbody.velocity);
		Assert.True(g.gameUI.ballSelectionUI.activeSelf);
	}

	[Fact]
	public void HumanThrowSweepsDirectionAngleAndForceAndRestartsAfterFiveIdleSweeps() {
		// The ramp (BC3) has no angle step: the direction press starts the force gauge.
		Play.Menu();
		Dual(false);
		Play.ToFirstTurn();
		GameController g = G;
		Press("b1d", 0f);
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL_DIRECTION, 5f));
		// The gauge counts its own sweeps (one is 1 / 0.15 s), not the direction's.
		g.whiteBall.auxCyclesCount = 4;
		Press("b1d", 1f);
		Assert.Equal(PState.SELECTING_FORCE, g.player1.state);
		Assert.False(g.player1.angleSel.activeSelf);
		Play.Run(7f);
		Assert.Equal(PState.SELECTING_FORCE, g.player1.state);

		Play.Menu();
		Dual(true);
		Play.ToFirstTurn();
		g = G;
		BocciaBall jack = g.whiteBall;
		Press("b1d", 0f);
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL_DIRECTION, 5f));
		Assert.True(jack.directionArrow.gameObject.activeSelf);
		float yaw = jack.directionArrow.rotation.eulerAngles.y;
		Play.Run(1.5f);
		Assert.NotEqual(yaw, jack.directionArrow.rotation.eulerAngles.y);
		Press("b1d", 0f);
		Assert.Equal(PState.SELECTING_ANGLE, g.player1.state);
		Assert.True(g.player1.angleSel.activeSelf);
		float pitch = jack.directionArrow.rotation.eulerAngles.x;
		Play.Run(1.5f);
		Assert.NotEqual(pitch, jack.directionArrow.rotation.eulerAngles.x);
		Press("b1d", 0f);
		Assert.Equal(PState.SELECTING_FORCE, g.player1.state);
		Play.Run(0.8f);
		Assert.True(jack.forceMat.mainTextureOffset.x < -0.05f);
		Vector3 aim = (jack.directionTr.position - jack.directionArrow.position).normalized;
		Press("b1d", 0f);
		Assert.False(jack.rigidbody.isKinematic);
		Assert.True(Vector3.Dot(aim, jack.rigidbody.velocity.normalized) > 0.99f);
		Assert.True(jack.rigidbody.velocity.magnitude > 1f);

		// A coloured ball left on the force gauge: five sweeps, then the choice starts over.
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 20f));
		BocciaBall ball = g.player1.throwingBall;
		Press("b1d", 0.5f);
		Press("b1d", 1.5f);
		Press("b1d", 1.5f);
		Assert.Equal(PState.SELECTING_FORCE, g.player1.state);
		Assert.False(Play.Until(() => g.player1.state != PState.SELECTING_FORCE, 30f));
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 5f));
		Assert.True(g.gameUI.ballSelectionUI.activeSelf);
		Assert.True(ball.rigidbody.isKinematic);
		Assert.Equal(1, g.player1.numBallsThrown);
	}

	[Fact]
	public void BallTypeIsChosenBySelectorWithSwitchAndByTapWithTouchAndIsUsedUp() {
		// Player 1's first two balls: soft, then hard (a press cycles soft, hard, medium).
		Play.Menu();
		Dual(false, "k k k l k l l k k k k k k l");
		GameController g = G;
		GameUIController ui = g.gameUI;
		Throw("b1d", 1.5f, 0.8f);
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 20f));
		Assert.Equal(new int[] { 1, 4, 1 }, new int[] { g.player1.hardBalls, g.player1.mediumBalls, g.player1.softBalls });
		// With the switch the selector moves on by itself: hard, medium, soft, then hard again
		// (no give-up option while renouncing is off).
		float step = Play.Parameters.timeToChangeSelectedBall;
		int[] shown = new int[4];
		for (int i = 0; i < 4; i++) {
			Play.Run(i == 0 ? step / 2 : step);
			shown[i] = ui.indexBallSelection;
			Assert.True(ui.arrayBallSelection[shown[i]].gameObject.activeSelf);
		}
		Assert.Equal(new int[] { 0, 1, 2, 0 }, shown);
		Play.Run(2 * step - 0.6f);
		BocciaBall soft = Throw("b1d", 1.5f, 0.8f);
		Assert.Equal(BocciaBall.BallType.SOFT, soft.typeBall);
		Assert.Equal(0, g.player1.softBalls);
		Assert.Equal("Used", ui.redUsedBalls[0].tag);
		Assert.Equal("Unused", ui.redUsedBalls[1].tag);

		// Player 2 by touch: no marker moves; a tap on an option with no balls left does nothing.
		Player p2 = Next();
		Assert.Same(g.player2, p2);
		Press("click", 1f);
		Assert.True(g.touchEnabled);
		Assert.True(Play.Until(() => p2.state == PState.SELECTING_BALL, 5f));
		Play.Run(2 * step);
		Assert.False(Array.Exists(ui.arrayBallSelection, m => m.gameObject.activeSelf));
		Press("click SoftOption", 0.6f);
		Assert.Equal(PState.SELECTING_BALL, p2.state);
		Press("click MediumOption", 0.6f);
		Assert.Equal(PState.SELECTING_BALL_DIRECTION, p2.state);
		Assert.Equal(BocciaBall.BallType.MEDIUM, Throw("click", 1.5f, 0.8f).typeBall);
		Assert.Equal(5, p2.mediumBalls);
		Assert.Equal("Used", ui.blueUsedBalls[0].tag);
	}

	[Fact]
	public void PlayerRenouncesRemainingBallsWithTheSwitchAndPlayGoesOn() {
		Play.Menu();
		Settings(false, true);
		Dual(false);
		GameController g = G;
		GameUIController ui = g.gameUI;
		Assert.True(Play.Parameters.renounceSelection);
		Throw("b1d", 1.5f, 0.8f);
		Assert.True(Play.Until(() => g.player1.state == PState.SELECTING_BALL, 20f));
		// Only medium balls: the selector goes from medium to the give-up option.
		float step = Play.Parameters.timeToChangeSelectedBall;
		Assert.Equal(1, ui.indexBallSelection);
		Press("b1d", 1.5f * step);
		Assert.Equal(PState.RENOUNCING, g.player1.state);
		Assert.True(ui.ballRenounceUI.activeSelf);
		Assert.True(ui.noRenounceUI.activeSelf);
		Play.Run(1.5f * step);
		Assert.True(ui.yesRenounceUI.activeSelf);
		Press("b1d", 0f);
		Assert.Equal(PState.FINISHED, g.player1.state);
		Assert.Equal(6, g.player1.numBallsThrown);
		Assert.False(ui.ballRenounceUI.activeSelf);
		// Player 2 throws on, and again, as player 1 has no balls left.
		Assert.Same(g.player2, Next());
		Throw("b2d", 1.5f, 0.8f);
		Assert.Same(g.player2, Next());
		Assert.Equal(2, g.player2.numBallsThrown);
	}

	static float Dist(BocciaBall b) { return Vector3.Distance(b.transform.position, G.whiteBall.transform.position); }

	[Fact]
	public void ClosestSideWaitsWhileTheOtherThrowsUntilSixBallsEach() {
		Play.Menu();
		Dual(false);
		GameController g = G;
		AudioSource sound = g.gameUI.GetComponent<AudioSource>();
		Throw("b1d", 1.5f, 0.8f);
		// The first ball stops against the jack: "nearly" before player 2's turn.
		float[] dirs = { 1.55f, 1.5f, 1.45f, 1.55f, 1.5f, 1.4f, 1.6f, 1.5f, 1.52f, 1.48f, 1.5f, 1.45f };
		float[] forces = { 0.7f, 0.7f, 1f, 0.6f, 0.8f, 1.1f, 0.75f, 0.95f, 0.85f, 0.65f, 1.05f, 0.7f };
		bool nearly = false;
		Player last = g.player1;
		for (int n = 0; n < 12; n++) {
			Player p = Next();
			nearly |= sound.lastOneShot == g.gameUI.nearlyBallClip;
			BocciaBall closest = null;
			foreach (BocciaBall b in g.arrayBalls) {
				if (!b.isWhiteBall && b.gameObject.activeSelf && !b.isInvalid && b != p.throwingBall && (closest == null || Dist(b) < Dist(closest))) closest = b;
			}
			// The side of the closest ball waits, unless the other side has thrown all six.
			Player other = closest == null ? last : closest.tag == "Red" ? g.player2 : g.player1;
			if (other.numBallsThrown - (other.state == PState.SELECTING_BALL ? 1 : 0) == 6) other = other == g.player1 ? g.player2 : g.player1;
			Assert.Same(other, p);
			Assert.Equal(p.numPlayer, g.playerTurn);
			last = p;
			Throw(p == g.player1 ? "b1d" : "b2d", dirs[n], forces[n]);
		}
		Assert.True(Play.Until(() => g.state == State.GAME_OVER, 30f));
		Assert.Equal(6, g.player1.numBallsThrown);
		Assert.Equal(6, g.player2.numBallsThrown);
		Assert.StartsWith("Results of partial 1:", Play.Text("Tittle"));
		Assert.True(nearly);
	}

	[Fact]
	public void JackOutOfItsAreaGoesToTheOtherPlayerAndABallOutOfCourtIsVoidedAndMarked() {
		Play.Menu();
		Dual(false);
		GameController g = G;
		// Thrown sideways, the jack ends outside its area.
		Throw("b1d", 3f, 0.8f);
		Assert.True(Play.Until(() => g.state == State.BALLS_OUT, 20f));
		Assert.False(g.isWhiteBallInArea);
		Assert.Equal("Ball out", Play.Text("Tittle2"));
		Assert.Same(g.player2, Next());
		Assert.Equal(State.CHANGE_TURN_IN, g.state);
		Assert.Equal("Player 2 turn", Play.Text("NewTurnText"));
		Assert.True(g.player2.hasToThrowWhiteBall);
		Assert.False(g.player1.hasToThrowWhiteBall);
		// The jack waits in its new thrower's box.
		Assert.Equal(g.player2.spawnBallPoint.position, g.whiteBall.transform.position);
		Assert.Same(g.whiteBall, Throw("b2d", 1.5f, 0.8f));
		Assert.Same(g.player2, Next());
		Assert.True(g.isWhiteBallInArea);
		Assert.Equal(PState.SELECTING_BALL, g.player2.state);

		// A coloured ball thrown sideways leaves the court.
		BocciaBall ball = Throw("b2d", 3f, 1.5f);
		Image used = g.gameUI.blueUsedBalls[0];
		Assert.False(used.transform.Find("Cross").gameObject.activeSelf);
		Assert.True(Play.Until(() => g.state == State.BALLS_OUT, 20f));
		Assert.True(ball.isInvalid);
		Assert.False(ball.gameObject.activeSelf);
		Assert.Equal("Used", used.tag);
		Assert.True(used.transform.Find("Cross").gameObject.activeSelf);
		Assert.Equal("Ball out", Play.Text("Tittle2"));
		// With no valid ball in play the same side throws again.
		Assert.Same(g.player2, Next());
		Assert.Equal(2, g.player2.numBallsThrown);
	}

	// An end in which the side on key scores one: its ball in play, then both give up the rest.
	static void ScoreOne(string key) {
		Throw(key, 1.5f, 0.8f);
		Renounce();
		Renounce();
	}

	static void Partial(string title, string points) {
		Assert.True(Play.Until(() => Play.Text("Tittle") == title, 60f));
		Assert.Equal(points, Play.Text("Tittle2"));
	}

	[Fact]
	public void EndsAreScoredADrawGoesToATieBreakAndTheResultsOfferPlayAgainAndExit() {
		Play.Menu();
		Settings(true, true);
		Dual(false);
		GameController g = G;
		GameObject results = g.resultsUI;
		Throw("b1d", 1.5f, 0.8f);
		ScoreOne("b1d");
		Partial("Results of partial 1:", "1 - 0");
		Assert.Equal("1", Play.Text("TotalRed"));
		// Player 2 throws the jack of the second end.
		Assert.Same(g.whiteBall, Throw("b2d", 1.5f, 0.8f));
		ScoreOne("b2d");
		Partial("Results of partial 2:", "0 - 1");
		Assert.Equal("1", Play.Text("TotalBlue"));
		Assert.True(Play.Until(() => Play.Text("Tittle") == "Draw! A tie-break end follows", 10f));
		// The tie-break: the jack on the cross, the coin picks who starts.
		Player starter = Next();
		Assert.True(g.isTieBreak);
		Assert.True(Vector3.Distance(g.whiteCrossTr.position, g.whiteBall.transform.position) < 0.05f);
		bool red = starter == g.player1;
		ScoreOne(red ? "b1d" : "b2d");
		Partial("Results of partial X:", red ? "1 - 0" : "0 - 1");
		Assert.True(Play.Until(() => results.activeSelf, 10f));
		Assert.Equal("Match result", Play.Text("Tittle"));
		Assert.Equal((red ? "Reds" : "Blues") + " win 1 - 1", Play.Text("Tittle2"));
		Assert.Equal("1", Play.Text("RedResult0"));
		Assert.Equal("1", Play.Text("BlueResult1"));

		// Play again: the switch moves the highlight to the first button and clicks it.
		Play.Input("b1s", "b1l");
		Assert.False(results.activeSelf);
		Assert.Equal("0", Play.Text("TotalRed"));
		Assert.Equal("0", Play.Text("TotalBlue"));
		Throw("b1d", 1.5f, 0.8f);
		ScoreOne("b1d");
		Partial("Results of partial 1:", "1 - 0");
		Assert.Same(g.whiteBall, Throw("b2d", 1.5f, 0.8f));
		Renounce();
		Assert.Same(g.player1, Next());
		Throw("b1d", 1.5f, 0.8f);
		Renounce();
		Partial("Results of partial 2:", "1 - 0");
		Assert.True(Play.Until(() => results.activeSelf, 10f));
		Assert.Equal("Reds win 2 - 0", Play.Text("Tittle2"));

		// Exit: back to the menu, which starts a match again.
		Play.Input("b1s", "b1l");
		Assert.Equal("MenuTest", Application.loadedLevelName);
		Play.Setup(0, 1, 3, 1);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Play.ToFirstTurn();
	}
}
