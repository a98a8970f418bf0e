/*
 * Drives the menu end to end and checks what each screen shows and what it writes into the
 * Parameters component. Each test rebuilds the scene with Play.Menu, then feeds input lines with
 * Play.Input, which runs 0.6 s of frames after each line. Results are read back by looking up
 * GameObjects by name. Console output, the Host hooks, PlayerPrefs and the LANG variable are
 * shared process state, so tests that change them restore them in finally blocks. Play.cs disables
 * parallel test runs.
 */
using System;
using System.IO;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ball = BocciaBall.BallType;

public class MenuTests {
	[Fact]
	public void FirstStartShowsTheTermsWhichScrollAndAcceptThenAPressLeavesTheTitle() {
		// The start prints the terms and the Accept caption as their panel opens.
		TextWriter console = Console.Out;
		// Console output is captured because the terms and button captions are checked as printed
		// lines, not only as scene text.
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Program.Show();
		try {
			Play.Menu(termsAccepted: false);
		} finally {
			Console.SetOut(console);
			// Nulls the Host hooks so they don't fire in later tests.
			Host.TextChanged = null;
			Host.ButtonEvent = null;
			Host.LevelLoaded = null;
		}
		Assert.True(Active("terms"));
		// A printed line is the text object's name in brackets followed by its localized text.
		Assert.Contains("[TermsText] " + Loc("Loc.Terms") + "\n", printed.ToString());
		Assert.Contains("[Text] " + Loc("Loc.TermsButton") + "\n", printed.ToString());
		ScrollRect scroll = Play.Find<ScrollRect>("terms");
		Play.Input("k");
		// A single "k" moves the terms one step, to 0.9; the comparison is rounded to 3 decimals.
		Assert.Equal(0.9f, scroll.verticalNormalizedPosition, 3);
		// These two lines together move the terms only one step further, to 0.8.
		Play.Input("b1s", "z");
		Assert.Equal(0.8f, scroll.verticalNormalizedPosition, 3);
		// A press doesn't skip the terms.
		Assert.True(Active("TitleScreen"));
		Assert.False(PlayerPrefs.HasKey("TermsAccepted"));
		// "l" activates Accept, which hides the panel and only then stores the TermsAccepted key.
		Play.Input("l");
		Assert.False(Active("terms"));
		Assert.True(PlayerPrefs.HasKey("TermsAccepted"));
		Play.Input("z");
		Assert.True(Active("MainMenuMain"));
		Assert.False(Active("TitleScreen"));
	}

	[Fact]
	public void OneSwitchSecondSwitchAndTouchEachReachTheModeSelection() {
		// Four ways to reach the mode selection: seven "k" moves then "l", one "k" then "b2d", a
		// direct click, and space then return. Each path starts from a fresh menu, and the path is
		// passed as the failure message.
		string[][] paths = {
			new[] { "k", "k", "k", "k", "k", "k", "k", "l" },
			new[] { "k", "b2d" },
			new[] { "click QuickmatchButton" },
			new[] { "space", "return" }
		};
		foreach (string[] path in paths) {
			Play.Menu();
			Play.Input("z");
			Play.Input(path);
			Assert.True(Active("modoSel"), string.Join(" ", path));
			Assert.False(Active("MainMenuMain"));
		}
		// Return activates the highlighted entry on every screen: dual play, BC3, an avatar,
		// player 1's balls, then back from player 2's avatar to player 1's balls.
		Play.Menu();
		Play.Input("z", "space", "space", "space", "return", "k", "k", "return");
		Assert.Equal(Parameters.ThrowMode.BC3, Play.Parameters.throwModeSelected);
		Play.Input("k", "return", "k", "return", "k", "k", "k", "k", "k", "return");
		Assert.True(Active("selectBall"));
		Play.Input("space", "return");
		Assert.True(Active("avatarSel"));
		Assert.Equal(Parameters.AvatarType.POTENTE, Play.Parameters.avatarPlayer1);
	}

	[Fact]
	public void MatchSetupFillsTheParametersAndEveryBackUndoesItsStep() {
		Play.Menu();
		// Each back button returns exactly one screen, checked here from mode, avatar and ball
		// selection in turn.
		Play.Input("z", "click TorneoButton", "click SeleccionModoAtras");
		Assert.True(Active("MainMenuMain"));
		Play.Input("click TorneoButton", "click BC3Button", "click SeleccionAvatarAtras");
		Assert.True(Active("modoSel"));
		Play.Input("click BC3Button", "click TecnicoButton", "click Ball6", "click SelectionBallAtras");
		Assert.True(Active("avatarSel"));
		Play.Input("click EquilibradoButton");
		Assert.Equal(Loc("Loc.MediaText"), BallText("Ball6"));
		Play.Input("click SelectionBallContinue", "click SeleccionDificultadAtras");
		Assert.True(Active("selectBall"));
		// A back reset Ball6 to medium: its next press gives soft.
		Play.Input("click WhiteBall", "click Ball1", "click Ball2", "click Ball2", "click Ball3", "click Ball3", "click Ball3", "click Ball6");
		Assert.Equal(Loc("Loc.BlandaText"), BallText("Ball6"));
		Assert.Equal(Loc("Loc.BlandaText"), BallText("Ball1"));
		Assert.Equal(Loc("Loc.DuraText"), BallText("Ball2"));
		Assert.Equal(Loc("Loc.MediaText"), BallText("Ball3"));
		Play.Input("click SelectionBallContinue", "click DificilButton");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Parameters p = Play.Parameters;
		Assert.Equal(Parameters.GameMode.TOURNAMENT, p.gameModeSelected);
		Assert.Equal(Parameters.ThrowMode.BC3, p.throwModeSelected);
		Assert.Equal(Parameters.AvatarType.EQUILIBRADO, p.avatarPlayer1);
		Assert.Equal(new[] { Ball.SOFT, Ball.HARD, Ball.MEDIUM, Ball.MEDIUM, Ball.MEDIUM, Ball.SOFT }, p.ballsPlayer1);
		Assert.Equal(Ball.SOFT, p.whiteBallType1);
		Assert.Equal(Parameters.DificultyType.DIFICIL, p.dificultySelected);

		Play.Menu();
		// In dual play, Continue on player 1's balls opens player 2's avatar selection instead of
		// the difficulty screen.
		Play.Input("z", "click DualPlayerButton", "click BC2Button", "click PotenteButton", "click Ball1", "click SelectionBallContinue");
		Assert.True(Active("avatarSel"));
		Play.Input("click TecnicoButton", "click Ball2", "click Ball2", "click SelectionBallContinue");
		Assert.Equal("GameScene", Application.loadedLevelName);
		p = Play.Parameters;
		Assert.Equal(Parameters.GameMode.DUAL_PLAYER, p.gameModeSelected);
		Assert.Equal(Parameters.ThrowMode.BC2, p.throwModeSelected);
		Assert.Equal(Parameters.AvatarType.POTENTE, p.avatarPlayer1);
		Assert.Equal(Parameters.AvatarType.TECNICO, p.avatarPlayer2);
		// Only the first two balls are compared, since only those were pressed.
		Assert.Equal(new[] { Ball.SOFT, Ball.MEDIUM }, p.ballsPlayer1[0..2]);
		Assert.Equal(new[] { Ball.MEDIUM, Ball.HARD }, p.ballsPlayer2[0..2]);
		// From the first end each player sweeps at its own avatar's speeds.
		Play.ToFirstTurn();
		// The Potente avatar sets player 1's force speed and the Tecnico avatar sets player 2's
		// direction speed.
		Assert.Equal(p.potenceForceSelectionVelocity, Play.Game.player1.reducedForceSelectionVelocity);
		Assert.Equal(p.tecnicDirectionRotationVelocity, Play.Game.player2.reducedDirectionRotationVelocity);
	}

	[Fact]
	public void SettingsAreAppliedWhenTheMatchStarts() {
		Play.Menu();
		// Speeds: direction Low, angle Medium, force High, selection wraps back to Low.
		Play.Input("z", "click AjustesButton", "click NumParcialesButton", "click RenounceButton",
			"click VelAnguloButton", "click VelFuerzaButton", "click VelFuerzaButton",
			"click VelSeleccionButton", "click VelSeleccionButton", "click VelSeleccionButton");
		// One press of the rounds button shows 2.
		Assert.Equal("2", ValueText("NumParcialesButton"));
		Assert.Equal(Loc("Loc.RenounceYes"), ValueText("RenounceButton"));
		Assert.Equal(Loc("Loc.NivelAlto"), ValueText("VelFuerzaButton"));
		Play.Input("click AjustesAtras");
		Assert.True(Active("MainMenuMain"));
		// Each Setup index picks a button by pressing "k" index + 1 times, then "l". Here that is
		// the first entry, the first class, the fourth avatar and the first difficulty.
		Play.Setup(0, 0, 3, 0);
		Parameters p = Play.Parameters;
		Assert.Equal(2, p.MAX_ROUNDS);
		Assert.True(p.renounceSelection);
		Assert.Equal(p.directionRotationVelocityLow, p.directionRotationVelocity);
		Assert.Equal(p.angleRotationVelocityMed, p.angleRotationVelocity);
		Assert.Equal(p.forceSelectionVelocityHigh, p.forceSelectionVelocity);
		Assert.Equal(p.timeToChangeSelectedBallLow, p.timeToChangeSelectedBall);
		// The exit dialog interval comes from the same selection speed setting, so it is also Low.
		Assert.Equal(p.timeToChangeSelectedBallLow, p.timeToChangeExitUI);
	}

	[Fact]
	public void MusicAndSoundSwitchOnAndOffAndTheMusicFadesOnTurnChanges() {
		Play.Menu();
		AudioController audio = Play.Find<AudioController>("AudioController");
		Assert.True(audio.musicSource.isPlaying);
		// Switching the music off sets the volume to 0 and shows the cross over the button.
		Play.Input("z", "click MusicButton");
		Assert.False(audio.parameters.musicOn);
		Assert.Equal(0f, audio.musicSource.volume);
		Assert.True(audio.musicCross.enabled);
		Play.Input("click MusicButton", "click SoundButton");
		Assert.True(audio.parameters.musicOn);
		// Switching it back on restores a volume of 0.05.
		Assert.Equal(0.05f, audio.musicSource.volume);
		Assert.False(audio.musicCross.enabled);
		Assert.False(audio.parameters.soundOn);
		Assert.Equal(0f, audio.soundSource.volume);
		Assert.True(audio.soundCross.enabled);
		Play.Setup(0, 1, 3, 1);
		// The turn banner fades the music in, the turn itself fades it out.
		Assert.True(Play.Until(() => audio.musicSource.volume >= 0.15f, 20f));
		Assert.True(Play.Until(() => audio.musicSource.volume <= 0.005f, 20f));
	}

	[Fact]
	public void SwitchMessagesAndKeyStandInsDriveTheMenuAndTouchesAreDebounced() {
		Play.Menu();
		// This source records its last one-shot clip and volume, so the press sound can be
		// checked.
		AudioSource press = Play.Find<AudioSource>("Menus");
		Play.Input("b1d", "b1s");
		Assert.True(Active("MainMenuMain"));
		Assert.True(Highlighted("QuickmatchButton"));
		Play.Input("b1d", "b1u");
		Assert.Equal("Press", press.lastOneShot.name);
		Assert.Equal(1f, press.lastOneShotVolume);
		// With the sound switched off the press is muted.
		Play.Input("b1s", "b1s", "b1s", "b1s", "b1s", "b1l", "b1d", "b1u", "b1s");
		Assert.Equal(0f, press.lastOneShotVolume);
		// Cleared so that the Null check after "j" only sees what that key played.
		press.lastOneShot = null;
		// The second switch's first press silences the buttons' press sound and activates.
		Play.Input("c");
		Assert.True(Active("modoSel"));
		Play.Input("b1s");
		Assert.True(Highlighted("BC2Button"));
		Play.Input("j");
		Assert.Null(press.lastOneShot);
		Play.Input("b1l", "click NingunoButton");
		Assert.True(Active("selectBall"));
		// A second touch within half a second is ignored, a later one counts.
		Program.Feed("click Ball1");
		Play.Run(0.2f);
		// The second click comes 0.2 s after the first, inside the half-second window, so it is
		// dropped and Ball1 only moves to soft.
		Program.Feed("click Ball1");
		Play.Run(0.4f);
		Assert.Equal(Loc("Loc.BlandaText"), BallText("Ball1"));
		// This click comes 0.6 s after the first, so it counts and Ball1 moves on to hard.
		Play.Input("click Ball1");
		Assert.Equal(Loc("Loc.DuraText"), BallText("Ball1"));
	}

	[Fact]
	public void TextsFollowTheSystemLanguageAndTheLocalizationFolder() {
		string lang = Environment.GetEnvironmentVariable("LANG");
		string file = "/BocciaLoc/Language.en.resx";
		// The old LANG value and whether the folder already existed are saved so that the finally
		// block can restore both.
		bool hadDir = Directory.Exists("/BocciaLoc");
		try {
			Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
			Play.Menu(termsAccepted: false);
			Assert.StartsWith("Condiciones de uso", Play.Text("TermsText"));
			Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
			Play.Menu();
			// Four "k" moves put the highlight on the settings entry, and the caption shows that
			// entry's name.
			Play.Input("z", "k", "k", "k", "k");
			Assert.Equal("Settings", Play.Text("Caption"));
			Play.Input("l");
			Assert.Equal("Settings", Play.Text("AjustesTittle"));
			Play.Input("click AjustesAtras");
			Directory.CreateDirectory("/BocciaLoc");
			// Copies the English resource file into /BocciaLoc with the Settings value changed to
			// Options. The localization button then reloads from that folder, still under the "en"
			// culture.
			File.WriteAllText(file, File.ReadAllText(Path.Combine(Application.dataPath, "Resources/Localization/Language.en.resx"))
				.Replace("<value>Settings</value>", "<value>Options</value>"));
			Play.Input("click LocalizationButton");
			Assert.Equal("Options", LanguageManager.Instance.GetTextValue("Loc.Ajustes"));
			Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
			Play.Input("click AjustesButton");
			Assert.Equal("Options", Play.Text("AjustesTittle"));
		} finally {
			Environment.SetEnvironmentVariable("LANG", lang);
			if (File.Exists(file)) File.Delete(file);
			// The folder is deleted only when this test created it.
			if (!hadDir && Directory.Exists("/BocciaLoc")) Directory.Delete("/BocciaLoc", true);
		}
	}

	static bool Active(string name) {
		// GameObject.Find only returns active objects, so this also tells whether a screen is
		// shown.
		return GameObject.Find(name) != null;
	}

	static bool Highlighted(string name) {
		// Reads the state of animator layer 0, where the button's Highlighted state lives.
		return Play.Find<Animator>(name).GetCurrentAnimatorStateInfo(0).IsName("Highlighted");
	}

	static string BallText(string name) {
		// Reads the first Text found under the button, which is the ball's hardness caption.
		return GameObject.Find(name).GetComponentInChildren<Text>().text;
	}

	static string ValueText(string name) {
		// Settings buttons show their current value in a child object named "Value".
		return GameObject.Find(name).transform.Find("Value").GetComponent<Text>().text;
	}

	static string Loc(string key) {
		// Looks the key up in the currently loaded culture, so expected strings follow the
		// language in use.
		return LanguageManager.Instance.GetTextValue(key);
	}
}
