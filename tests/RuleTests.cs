using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths a game rests on: the state is set up through the start's
// scenes, then the game's own public methods are driven where a flow can't reach a branch simply.
public class RuleTests {
	static string Loc(string key) { return SmartLocalization.LanguageManager.Instance.GetTextValue(key); }

	// A BC2 dual match (two humans, medium balls) at player 1's first turn, the jack in hand;
	// setting runs in the menu first.
	static GameController Dual(Action setting = null) {
		Play.Menu();
		if (setting != null) setting();
		Play.Setup(2, 0, 3, 0);
		Play.ToFirstTurn();
		return Play.Game;
	}

	// As after the jack's throw: it lies on the cross and is the first ball thrown.
	static void JackOnCross(GameController g) {
		g.addBallToArray(g.whiteBall);
		g.player1.hasToThrowWhiteBall = g.player2.hasToThrowWhiteBall = false;
		g.player1.throwingBall = g.player2.throwingBall = null;
		g.whiteBall.transform.position = g.whiteCrossTr.position;
	}

	// A ball of p's colour that came to rest d from the cross (toward the throwers when d < 0).
	static BocciaBall Put(Player p, float d, bool invalid = false) {
		BocciaBall bb = Play.Game.NextBall();
		bb.player = p;
		bb.tag = p.ballColor;
		bb.isInvalid = invalid;
		bb.transform.position = new Vector3(-d, Scenes.BallRadius, 0f);
		Play.Game.addBallToArray(bb);
		return bb;
	}

	// One end's balls, closest first: R/B a red/blue ball, r/b a voided one; placed farthest first.
	static void End(string balls) {
		GameController g = Play.Game;
		g.player1.hasToThrowWhiteBall = g.player2.hasToThrowWhiteBall = false;
		g.whiteBall.transform.position = g.whiteCrossTr.position;
		for (int i = balls.Length - 1; i >= 0; i--) {
			Put(char.ToUpper(balls[i]) == 'R' ? g.player1 : g.player2, 0.3f + 0.2f * i, char.IsLower(balls[i]));
		}
		g.CalculateDistances();
	}

	static int Turn(GameController g) {
		g.CalculateDistances();
		g.ChangeTurn();
		return g.playerTurn;
	}

	[Fact]
	public void TheSideWithTheClosestValidBallWaitsUnlessTheOtherHasThrownSix() {
		GameController g = Dual();
		JackOnCross(g);
		BocciaBall red = Put(g.player1, 1f);
		g.CalculateDistances();
		Assert.True(g.ChangeTurn());
		Assert.Equal(2, g.playerTurn);
		Assert.Equal(GameController.GameState.PLAYER2_TURN, g.state);
		Put(g.player2, 0.2f, true);
		Assert.Equal(2, Turn(g));
		BocciaBall blue = Put(g.player2, 0.5f);
		Assert.Equal(1, Turn(g));
		// Every ball voided: the turn stays with nextPlayer (player 1), not the farthest ball's side.
		red.isInvalid = blue.isInvalid = true;
		Assert.Equal(1, Turn(g));
		red.isInvalid = blue.isInvalid = false;
		g.player1.numBallsThrown = 6;
		Assert.Equal(2, Turn(g));
		Assert.Same(g.player2, g.nextPlayer);
		g.player1.numBallsThrown = 0;
		g.player2.numBallsThrown = 6;
		red.transform.position = Vector3.zero;
		Assert.Equal(1, Turn(g));
		Assert.Equal(GameController.GameState.PLAYER1_TURN, g.state);
	}

	[Fact]
	public void AnEndScoresTheClosestColoursRunSkippingVoidedBallsUpToTheOthersValidBall() {
		GameController g = Dual();
		End("RrbRBR");
		g.CalculatePointsWon();
		Assert.Equal("Results of partial 1:", Play.Text("Tittle"));
		Assert.Equal("2 - 0", Play.Text("Tittle2"));
		Play.Run(7.1f);
		// With no valid red ball every valid blue one scores.
		End("BrBbB");
		g.CalculatePointsWon();
		Assert.Equal("Results of partial 2:", Play.Text("Tittle"));
		Assert.Equal("0 - 3", Play.Text("Tittle2"));
		Assert.Equal("2", Play.Text("TotalRed"));
		Assert.Equal("3", Play.Text("TotalBlue"));
	}

	[Fact]
	public void ADrawnMatchGoesToATieBreakWonByTheColourOfTheClosestBall() {
		// Two partials, as the settings button sets them.
		GameController g = Dual(() => Play.Find<MainMenu>("Menus").ButtonNumParciales.ChangeText());
		// An end with no valid ball scores nothing; the last one ends the match at once.
		End("rb");
		g.CalculatePointsWon();
		Assert.Equal(Loc("Loc.Abandono"), Play.Text("Tittle"));
		Play.Run(6.1f);
		End("b");
		g.CalculatePointsWon();
		Assert.True(g.isTieBreak);
		Assert.Equal(Loc("Loc.Empate"), Play.Text("Tittle"));
		Play.Run(6.1f);
		Assert.Equal("X", Play.Text("Parcial"));
		Assert.Equal(g.whiteCrossTr.position, g.whiteBall.transform.position);
		End("RBB");
		g.CalculatePointsWon();
		Assert.Equal("Results of partial X:", Play.Text("Tittle"));
		Assert.Equal("1 - 0", Play.Text("Tittle2"));
		Play.Run(7.1f);
		Assert.True(g.resultsUI.activeSelf);
		Assert.Equal(Loc("Loc.rojas") + " " + Loc("Loc.GanaJugador") + " 0 - 0", Play.Text("Tittle2"));
	}

	[Fact]
	public void AJackOutOfItsAreaGoesToTheOtherPlayerOnlyWhileItIsTheOnlyBall() {
		GameController g = Dual();
		// Player 1's jack left its area: player 2 rethrows it, and after a second miss player 1.
		g.addBallToArray(g.whiteBall);
		g.ReLaunchWhiteBall();
		Assert.True(g.player2.hasToThrowWhiteBall);
		Assert.False(g.player1.hasToThrowWhiteBall);
		Assert.Same(g.whiteBall, g.player2.throwingBall);
		Assert.Equal(2, g.playerTurn);
		g.addBallToArray(g.whiteBall);
		g.ReLaunchWhiteBall();
		Assert.True(g.player1.hasToThrowWhiteBall);
		Assert.Same(g.player1, g.whiteBall.player);
		Assert.Equal(1, g.playerTurn);
		// Once a coloured ball is in play the jack only goes back to the cross.
		g.player1.hasToThrowWhiteBall = false;
		Put(g.player1, 1f);
		g.whiteBall.transform.position = new Vector3(-8f, Scenes.BallRadius, 0f);
		g.ReLaunchWhiteBall();
		Assert.Equal(g.whiteCrossTr.position, g.whiteBall.transform.position);
		Assert.False(g.player1.hasToThrowWhiteBall || g.player2.hasToThrowWhiteBall);
		Assert.Equal(1, g.playerTurn);
	}

	[Fact]
	public void ABallOutOfTheCourtIsVoidedAndMarkedAndAnOutJackReturnsPastTheBallsOnTheCross() {
		GameController g = Dual();
		JackOnCross(g);
		BocciaBall onCross = Put(g.player2, 0f);
		Put(g.player2, -0.3f).transform.position = new Vector3(0f, Scenes.BallRadius, 0.3f);
		BocciaBall outBall = Put(g.player1, 7f);
		outBall.SetPhysics(BocciaBall.BallType.MEDIUM);
		g.gameUI.UseBallType(BocciaBall.BallType.MEDIUM, true);
		g.whiteBall.transform.position = new Vector3(-8f, Scenes.BallRadius, 0f);
		g.DelayToCheckBalls();
		Assert.Equal(GameController.GameState.BALLS_OUT, g.state);
		Assert.Equal(Loc("Loc.BolaFuera"), Play.Text("Tittle2"));
		Assert.True(outBall.isInvalid);
		Assert.False(outBall.gameObject.activeSelf);
		Assert.True(g.gameUI.redUsedBalls[0].transform.Find("Cross").gameObject.activeSelf);
		Assert.False(onCross.isInvalid || g.whiteBall.isInvalid);
		Assert.True(onCross.gameObject.activeSelf && g.whiteBall.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, Scenes.BallRadius + 0.1f, 0.6f), g.whiteBall.transform.position);
	}

	[Fact]
	public void TheComputerFallsBackToAnAvailableBallTypeByTheJacksDistance() {
		Play.Menu(seed: 2);
		Play.Setup(0, 0, 3, 1);
		Play.ToFirstTurn();
		GameController g = Play.Game;
		AIPlayer ai = (AIPlayer)g.player2;
		JackOnCross(g);
		g.state = GameController.GameState.PLAYER2_TURN;
		g.playerTurn = 2;
		g.nextPlayer = ai;
		// Distance from the thrower to the jack, hard, medium and soft balls left, the ball taken.
		var cases = new[] {
			(5f, 0, 2, 2, BocciaBall.BallType.MEDIUM), (5f, 0, 0, 2, BocciaBall.BallType.SOFT),
			(7f, 2, 0, 2, BocciaBall.BallType.HARD), (7f, 0, 0, 2, BocciaBall.BallType.SOFT),
			(7f, 0, 2, 2, BocciaBall.BallType.MEDIUM), (7f, 2, 2, 2, BocciaBall.BallType.MEDIUM),
			(9f, 2, 2, 0, BocciaBall.BallType.MEDIUM),
			(9f, 2, 0, 0, BocciaBall.BallType.HARD), (9f, 0, 2, 2, BocciaBall.BallType.SOFT),
			(9f, 2, 0, 2, BocciaBall.BallType.SOFT),
		};
		foreach (var c in cases) {
			g.whiteBall.transform.position = ai.spawnBallPoint.position - new Vector3(c.Item1, 0f, 0f);
			ai.hardBalls = c.Item2;
			ai.mediumBalls = c.Item3;
			ai.softBalls = c.Item4;
			ai.state = Player.PlayerState.WAITING_TURN;
			ai.throwingBall = null;
			ai.numBallsThrown = 0;
			ai.BigButton1Preshed();
			Assert.True(Play.Until(() => ai.state != Player.PlayerState.SELECTING_BALL, 8f));
			Assert.Equal(c.Item5, ai.throwingBall.typeBall);
		}
	}

	[Fact]
	public void TheComputersErrorFactorStaysBetweenZeroAndOne() {
		Play.Menu(seed: 3);
		float max = 0f, sum = 0f;
		AIPlayer.stdDev = 50f;
		for (int i = 0; i < 500; i++) {
			float v = AIPlayer.NextGaussianPositiveFloat();
			Assert.InRange(v, 0f, 1f);
			max = Mathf.Max(max, v);
		}
		Assert.Equal(1f, max);
		AIPlayer.stdDev = 0f;
		for (int i = 0; i < 100; i++) Assert.Equal(0f, AIPlayer.NextGaussianPositiveFloat());
		AIPlayer.stdDev = 0.3f;
		for (int i = 0; i < 2000; i++) {
			float v = AIPlayer.NextGaussianPositiveFloat();
			Assert.InRange(v, 0f, 1f);
			sum += v;
		}
		// The mean of |N(0, 0.3)| is 0.24.
		Assert.InRange(sum / 2000, 0.22f, 0.26f);
	}

	[Fact]
	public void FiveIdleDirectionSweepsBringBackTheBallChoice() {
		GameController g = Dual(() => Play.Parameters.directionRotationVelocityLow = 90f);
		JackOnCross(g);
		// Sweeps left over from an earlier use of the ball don't count.
		foreach (BocciaBall b in g.arrayBalls) b.auxCyclesCount = 4;
		Play.Input("b1d", "b1d");
		Player p1 = g.player1;
		Assert.Equal(Player.PlayerState.SELECTING_BALL_DIRECTION, p1.state);
		// A sweep is 270 degrees out and back; only the return to the minimum counts.
		float start = Time.time, sweep = 540f / 90f;
		Assert.True(Play.Until(() => p1.state == Player.PlayerState.SELECTING_BALL, 6 * sweep));
		Assert.InRange(Time.time - start, 4.5f * sweep, 5.5f * sweep);
		Assert.True(g.gameUI.ballSelectionUI.activeSelf);
		Assert.Equal(0, p1.throwingBall.auxCyclesCount);
	}

	[Fact]
	public void ARunOutTimerEndsOnlyThatPlayersTurnsAndVoidsAColouredBallInHand() {
		GameController g = Dual(() => Play.Parameters.maxTimeBC2InSec = 4f);
		Player p1 = g.player1, p2 = g.player2;
		string timer2 = Play.Text("Timer2");
		// Player 1 times out with the jack in hand: the jack stays, player 2 is untouched.
		Assert.True(Play.Until(() => p1.state == Player.PlayerState.FINISHED, 4f));
		Assert.Equal(6, p1.numBallsThrown);
		Assert.Equal(Loc("Loc.TiempoAgotad"), Play.Text("Tittle2"));
		Assert.False(g.whiteBall.isInvalid);
		Assert.True(g.whiteBall.gameObject.activeSelf);
		Assert.Equal(0, p2.numBallsThrown);
		Assert.NotEqual(Player.PlayerState.FINISHED, p2.state);
		Assert.Equal(timer2, Play.Text("Timer2"));
		// Player 2, handed the jack, places it and times out holding a coloured ball.
		Assert.True(Play.Until(() => p2.hasToThrowWhiteBall, 3f));
		p2.hasToThrowWhiteBall = false;
		p2.throwingBall = null;
		p2.CreateBall();
		BocciaBall inHand = p2.throwingBall;
		Assert.True(Play.Until(() => p2.state == Player.PlayerState.FINISHED, 5f));
		Assert.True(inHand.isInvalid);
		Assert.False(inHand.gameObject.activeSelf);
	}

	[Fact]
	public void AMatchWinnerMovesUpTheBracketAndTheLosersNameGreys() {
		Play.Menu();
		Play.Setup(1, 0, 3, 0);
		Color grey = new Color(0.7f, 0.7f, 0.7f, 1f);
		Func<string, Text> name = n => Play.Find<Text>(n);
		// Each side winning, in a left child (Match0_2, 0_4) and a right child (Match0_3, 1_1).
		UTournament parent = Play.Find<UTournament>("Match1_1");
		Play.Find<UTournament>("Match0_2").Win(1);
		Play.Find<UTournament>("Match0_3").Win(2);
		Play.Find<UTournament>("Match0_4").Win(2);
		Assert.Same(name("Name4"), parent.leftName);
		Assert.Same(name("Name7"), parent.rightName);
		Assert.Same(name("Name9"), Play.Find<UTournament>("Match1_2").leftName);
		parent.Win(1);
		Assert.Same(name("Name4"), Play.Find<UTournament>("Match2_0").rightName);
		foreach (string loser in new[] { "Name5", "Name6", "Name8", "Name7" }) Assert.True(name(loser).color == grey, loser);
		Assert.False(name("Name4").color == grey);
		// A cleared bracket plays again from the first round.
		TournamentController bracket = Play.Game.tournamentUI;
		bracket.ShowRound(1);
		bracket.ShowRound(2);
		bracket.Clear();
		bracket.ShowRound(1);
		Assert.Equal(Loc("Loc.Cuartos"), bracket.tittle.text);
	}

	[Fact]
	public void TheExitDialogAlternatesByItselfOnlyWithASwitch() {
		GameController g = Dual();
		GameUIController ui = g.gameUI;
		float t = Play.Parameters.timeToChangeExitUI;
		Play.Input("click", "escape");
		Play.Run(3 * t);
		Assert.True(ui.exitUI.activeSelf);
		Assert.False(ui.yesExitUI.activeSelf || ui.noExitUI.activeSelf);
		// With a switch it alternates; a reset gives "no" a full interval again.
		Play.Input("click ExitNoButton", "k", "escape");
		Assert.True(ui.exitUI.activeSelf);
		ui.ResetExitSelection();
		Play.Run(0.8f * t);
		Assert.True(ui.noExitUI.activeSelf && !ui.yesExitUI.activeSelf);
		Play.Run(0.4f * t);
		Assert.True(ui.yesExitUI.activeSelf);
	}

	[Fact]
	public void TheCameraNarrowsOnlyOnNarrowOrVeryLargeScreens() {
		var cases = new[] { (1280, 800, 60f), (2560, 1440, 60f), (2560, 1600, 19f) };
		try {
			foreach (var c in cases) {
				Screen.width = c.Item1;
				Screen.height = c.Item2;
				Play.Menu();
				Play.Setup(2, 0, 3, 0);
				Assert.Equal(c.Item3, Play.Find<Camera>("MainCamera").fieldOfView);
			}
		} finally {
			Screen.width = 1280;
			Screen.height = 800;
		}
	}

	[Fact]
	public void CollisionSoundFollowsTheImpactSpeedAndBallHitsNudgeTheBall() {
		Play.Menu();
		Play.Setup(2, 0, 3, 0);
		GameController g = Play.Game;
		BocciaBall ball = g.NextBall();
		SoundCollision sound = ball.GetComponent<SoundCollision>();
		Rigidbody rb = ball.rigidbody;
		Collider field = GameObject.Find("Field").GetComponent<Collider>();
		Collider other = g.arrayBalls[5].GetComponent<Collider>();
		ball.transform.position = new Vector3(0f, Scenes.BallRadius, 2f);
		rb.isKinematic = false;
		Func<Collider, Vector3, AudioClip> hit = (c, v) => {
			sound.audioSource.lastOneShot = null;
			sound.OnCollisionEnter(new Collision { collider = c, relativeVelocity = v });
			return sound.audioSource.lastOneShot;
		};
		// A ball hit: its speed/10 the volume, no push when the impact's z is not positive.
		rb.velocity = new Vector3(0f, 0f, 2f);
		Assert.Same(sound.ballCollisionClip, hit(other, new Vector3(0f, -3f, -4f)));
		Assert.Equal(0.5f, sound.audioSource.lastOneShotVolume, 4);
		Host.Frame();
		Assert.InRange(rb.velocity.z, 1.9f, 2f);
		// z > 0: pushed up, or against the impact when it came clearly downward.
		rb.velocity = Vector3.zero;
		hit(other, new Vector3(0f, 0f, 3f));
		Host.Frame();
		Assert.True(rb.velocity.y > 1f);
		Assert.InRange(rb.velocity.z, -0.01f, 0.01f);
		rb.velocity = Vector3.zero;
		hit(other, new Vector3(0f, -3f, 4f));
		Host.Frame();
		Assert.True(rb.velocity.y > 0.5f);
		Assert.True(rb.velocity.z < -1f);
		Assert.Null(hit(other, new Vector3(0f, 0f, 2f)));
		// The field's volume is capped at 1.
		Assert.Same(sound.fieldCollisionClip, hit(field, new Vector3(0f, 15f, 0f)));
		Assert.Equal(1f, sound.audioSource.lastOneShotVolume);
		Assert.Null(hit(field, new Vector3(0f, 2f, 0f)));
	}
}
