/*
 * Drives the level-choosing screens through the test host by clicking buttons, typing text,
 * pressing keys and running frames, then checks the game's state, the saved prefs and the buttons
 * drawn in the last GUI pass. Each test starts a fresh game with Play.Start and ends by asserting
 * that the host recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChooseLevelTests {
	/// <summary>
	/// True when the last GUI pass drew a button with exactly this text; it tells which level or
	/// difficulty buttons are on screen.
	/// </summary>
	static bool ShowsButton(string text) {
		return Host.LastGui.Any(r => r.Kind == "Button" && r.Text == text);
	}

	[Fact]
	public void FirstPlayAsksANameThenADifficultySavesItAndStartsTheTutorial() {
		Game game = Play.Start();
		Play.Click("PLAY");
		Host.Frames(5);
		Assert.True(Play.Shows("Choose Your name"));
		Assert.True(Play.Shows("Set player name"));
		Assert.False(ShowsButton("EASY") || ShowsButton("NORMAL") || ShowsButton("HARD"));
		Host.Type("Annabelle-the-very-long-name");
		Host.Frames(30);
		// The typed name has 28 characters, and only its first 20 are kept.
		Assert.Equal("Annabelle-the-very-l", game.gameData.name);
		Play.Click("HARD");
		Host.Frames(3);
		Assert.Equal(Game.State.GAME, game.state);
		Assert.Equal(0, game.spaceshipScript.current_level);
		Assert.True(Play.Shows("Tutorial Mode"));
		Assert.Equal((int)GameData.DIFFICULTY.HARD, PlayerPrefs.GetInt("difficulty"));
		Assert.Equal("Annabelle-the-very-l", PlayerPrefs.GetString("name"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheGridOpensUnlockedLevelsOnlyUnlessGodModeAndBackOrEscapeLeadToTheMenu() {
		Game game = Play.Start();
		game.gameData.name = "Ann";
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = 3;
		Play.Click("PLAY");
		Host.Frames(5);
		// With niv_level 3 the grid offers levels 1 to 3 and no higher one.
		Assert.True(ShowsButton("1") && ShowsButton("2") && ShowsButton("3"));
		Assert.False(ShowsButton("4"));
		Play.Click("2");
		Assert.Equal(Game.State.UPGRADE_MENU, game.state);
		Assert.Equal(2, game.spaceshipScript.current_level);
		Host.Frames(30);
		Play.Click("BACK");
		Host.Frames(30);
		Assert.Equal(Game.State.CHOOSE_LEVEL, game.state);
		Play.Click("BACK");
		Assert.Equal(Game.State.MENU, game.state);

		game.gameData.godMode = 1;
		Host.Frames(30);
		Play.Click("PLAY");
		Host.Frames(5);
		Assert.Contains(Host.LastGui, r => r.Kind == "Button" && r.Text == "20" && r.Style == "buttonInvert");
		Play.Click("17");
		Assert.Equal(Game.State.UPGRADE_MENU, game.state);
		Assert.Equal(17, game.spaceshipScript.current_level);
		Host.Frames(30);
		Play.Click("BACK");
		Host.Frames(5);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(Game.State.MENU, game.state);
		Assert.Empty(Host.Exceptions);
	}
}
