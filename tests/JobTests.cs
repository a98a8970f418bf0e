using UnityEngine;
using Xunit;

public class JobTests {
	[Fact]
	public void QuickMatchReachesTheGameWithTheChosenSetup() {
		Play.Menu();
		Play.Setup(0, 1, 3, 1);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(Parameters.GameMode.QUICK_MATCH, Play.Parameters.gameModeSelected);
		Assert.Equal(Parameters.ThrowMode.BC3, Play.Parameters.throwModeSelected);
		Assert.Equal(Parameters.AvatarType.NINGUNO, Play.Parameters.avatarPlayer1);
		Assert.Equal(Parameters.DificultyType.MEDIO, Play.Parameters.dificultySelected);
		Play.ToFirstTurn();
	}
}
