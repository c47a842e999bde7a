// The upgrade hub, the ship upgrades and the weapon upgrades.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests {
	// The hub of level nivLevel, reached through the menu and the level grid.
	static Game Hub(int nivLevel, int gold, int godMode = 0) {
		// The fields are set on the started game before PLAY, so the grid and the hub see this
		// level, gold and god mode; each click is followed by 30 frames before the next click or
		// assertion.
		Game game = Play.Start();
		game.gameData.name = "Ann";
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = nivLevel;
		game.gameData.gold = gold;
		game.gameData.godMode = godMode;
		Play.Click("PLAY");
		Host.Frames(30);
		Play.Click(nivLevel.ToString());
		Host.Frames(30);
		Assert.Equal(Game.State.UPGRADE_MENU, game.state);
		return game;
	}

	/// <summary>
	/// Dock and weapon buttons have no text that Play.Click could find, so they are tapped at their
	/// rectangle's centre, then one frame is run.
	/// </summary>
	static void TapCentre(GuiRecord r) {
		Host.Tap(r.Rect.center.x, r.Rect.center.y);
		Host.Frame();
	}

	// The toasts are labels drawn by Game.OnGUI, for one second.
	static void AssertToast(string toast) {
		// Each known toast must show exactly when it is the expected one; with a null toast both
		// must be absent.
		foreach (string t in new[] { "Level Locked!", "Insuffisant funds!" }) {
			Assert.Equal(t == toast, Play.Shows(t));
		}
		// After 50 more frames the expected toast must be gone.
		Host.Frames(50);
		Assert.False(toast != null && Play.Shows(toast));
	}

	static GuiRecord[] Docks() {
		// Dock buttons are the only buttons drawn with the "fire" style.
		return Host.LastGui.Where(r => r.Kind == "Button" && r.Style == "fire").ToArray();
	}

	[Fact]
	public void TheHubBuysTheNextDockCyclesADocksWeaponShowsTheDpsAndLeads() {
		// At level 2 with 10000 gold, one dock is open; buying the next dock costs all 10000.
		Game game = Hub(2, 10000);
		Upgrades u = game.gameData.upgrades;
		// Damages over fire rate of the active docks: the dot does 1 each 0.4 s.
		Assert.True(Play.Shows("DPS = 2.50"), Host.Screen());
		Assert.Single(Docks());
		Play.Click("plus");
		Host.Frame();
		Assert.Equal(0, game.gameData.gold);
		Assert.Equal(2, u.niv_docks);
		// The two open docks are slots 1 and 3 of five, so Docks()[0] is slot 1.
		Assert.Equal(new[] { false, true, false, true, false }, u.active);
		// The next dock's price.
		Assert.True(Play.Shows(" $40000"));
		Assert.True(Play.Shows("DPS = 5.00"));
		Assert.Equal(2, Docks().Length);
		// Weapons up to niv_level / 2, then back to the first.
		TapCentre(Docks()[0]);
		Assert.Equal(Fire.Type._1_FIRE_FIRE, u.niv_docksType[1]);
		Host.Frame();
		// Dock 1 now fires the second weapon: 5.50 - 2.50 leaves 3.00 DPS for it.
		Assert.True(Play.Shows("DPS = 5.50"), Host.Screen());
		TapCentre(Docks()[0]);
		// At level 2 only weapons 0 and 1 are open, so a second tap wraps to the dot.
		Assert.Equal(Fire.Type._0_FIRE_DOT, u.niv_docksType[1]);
		// Each tab and MENU pair leaves the hub and returns to it.
		foreach (string tab in new[] { "SHIP", "MENU", "WEAPONS", "MENU" }) {
			Play.Click(tab);
			Host.Frame();
		}
		Assert.Equal(Game.State.UPGRADE_MENU, game.state);
		Play.Click("BACK");
		Assert.Equal(Game.State.CHOOSE_LEVEL, game.state);
		Host.Frames(30);
		Play.Click("2");
		Host.Frames(30);
		Play.Click("PLAY");
		Assert.Equal(Game.State.GAME, game.state);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShipRowsBuyALevelForTheLevelSquaredTimesTheirPrice() {
		// Shield starts at level 1 and bomb at 1, with enough gold for all three buys.
		Game game = Hub(4, 5000);
		Play.Click("SHIP");
		Host.Frame();
		Assert.Equal(Game.State.UPGRADE_SHIP, game.state);
		Upgrades u = game.gameData.upgrades;
		Play.Click("Shield");
		Play.Click("Shield");
		Play.Click("Bomb");
		Host.Frame();
		// Bomb 2 shows the bomb tip in place of the rows until OK.
		Assert.True(Play.ShowsPart("Use two fingers touch to launch the bomb"));
		Assert.False(Play.ShowsPart("Shield "));
		Play.Click("OK");
		Host.Frame();
		Assert.False(Play.ShowsPart("Use two fingers"));
		// 1 * 400, 2 * 2 * 400, 1 * 700
		Assert.Equal(5000 - 400 - 1600 - 700, game.gameData.gold);
		Assert.Equal(3, u.niv_shield);
		Assert.Equal(2, u.niv_bomb);
		// Next shield price is 3 * 3 * 400 = 3600.
		Assert.True(Play.Shows("Shield 3/9"));
		Assert.True(Play.Shows(" $3600"));
		Assert.True(Play.Shows("$2300"));
		Assert.Empty(Host.Exceptions);
	}

	// BACK leaves through Exit, which saves what the tab bought.
	[Fact]
	public void ShipPurchasesSurviveBackAndARestart() {
		// Level 1 speed costs 1 * 600, leaving 400.
		Game game = Hub(1, 1000);
		string dir = Application.persistentDataPath;
		Play.Click("SHIP");
		Host.Frame();
		Play.Click("Speed");
		Host.Frame();
		Play.Click("BACK");
		Host.Frames(5);
		Assert.Equal(Game.State.CHOOSE_LEVEL, game.state);
		// A fresh start on the same data folder must read back what BACK saved.
		game = Play.Start(dir);
		Assert.Equal(2, game.gameData.upgrades.niv_speed);
		Assert.Equal(1000 - 600, game.gameData.gold);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(1, 0, "Speed")]
	[InlineData(2, 0, "Speed Size")]
	[InlineData(3, 0, "Speed Size Bomb")]
	[InlineData(4, 0, "Speed Size Bomb Shield")]
	[InlineData(1, 1, "Speed Size Bomb Shield")]
	public void ShipRowsOpenWithTheLevel(int nivLevel, int godMode, string rows) {
		// Each player level adds one row; god mode 1 shows all four at level 1.
		Hub(nivLevel, 0, godMode);
		Play.Click("SHIP");
		Host.Frame();
		string[] names = { "Speed", "Size", "Bomb", "Shield" };
		Assert.Equal(rows, string.Join(" ", Host.LastGui.Where(r => r.Kind == "Button" && names.Contains(r.Text)).Select(r => r.Text)));
	}

	// The cap is Game.maxLevel for the player's level (9 from level 4 on, without the pro version).
	[Theory]
	[InlineData(1, 0, 3, 100000, "Level Locked!", 3, 100000)]
	[InlineData(4, 0, 9, 1000000, "Level Locked!", 9, 1000000)]
	[InlineData(1, 0, 2, 2399, "Insuffisant funds!", 2, 2399)]
	[InlineData(1, 0, 2, 2400, null, 3, 0)]
	[InlineData(1, 1, 2, 0, null, 3, 0)]
	[InlineData(1, 1, 3, 0, null, 1, 0)]
	public void AShipRowRefusesPastTheCapOrShortOfGoldUnlessGodMode(int nivLevel, int godMode, int speed, int gold, string toast, int speedAfter, int goldAfter) {
		// Row cases: at level 1 the cap is 3; speed 2 costs 2 * 2 * 600 = 2400, so 2399 is short
		// by one. In god mode a buy is free, and at the cap the row wraps to 1 with no toast.
		Game game = Hub(nivLevel, gold, godMode);
		// Set after Hub so the ship tab draws this starting level.
		game.gameData.upgrades.niv_speed = speed;
		Play.Click("SHIP");
		Host.Frame();
		Play.Click("Speed");
		Host.Frame();
		Assert.Equal(speedAfter, game.gameData.upgrades.niv_speed);
		Assert.Equal(goldAfter, game.gameData.gold);
		AssertToast(toast);
	}

	// Power and fire-rate buttons of each unlocked weapon, in order; they have no text.
	static GuiRecord[] WeaponRows() {
		// Text and style are both empty only on these buttons.
		return Host.LastGui.Where(r => r.Kind == "Button" && r.Text == "" && r.Style == "").ToArray();
	}

	[Fact]
	public void WeaponRowsBuyPowerAndFireRateForEachUnlockedWeapon() {
		// Level 4 with 5000 gold opens weapons 0 to 2.
		Game game = Hub(4, 5000);
		Play.Click("WEAPONS");
		Host.Frame();
		Assert.Equal(Game.State.UPGRADE_WEAPONS, game.state);
		Upgrades u = game.gameData.upgrades;
		// niv_level 4 unlocks weapons 0 to 2.
		Assert.Equal(6, WeaponRows().Length);
		// Row 2 is weapon 1 power, row 5 weapon 2 fire rate.
		TapCentre(WeaponRows()[2]);
		TapCentre(WeaponRows()[5]);
		Host.Frame();
		// 1 * 500 * (1 + 1), 1 * 550 * (2 + 1)
		Assert.Equal(5000 - 1000 - 1650, game.gameData.gold);
		Assert.Equal(2, u.niv_fire[1].niv_damages);
		Assert.Equal(2, u.niv_fire[2].niv_firerate);
		// Next prices: 2 * 2 * 500 * 2 = 4000 and 2 * 2 * 550 * 3 = 6600; 2350 gold remains.
		Assert.True(Play.Shows(" $4000"));
		Assert.True(Play.Shows(" $6600"));
		Assert.True(Play.Shows("$2350"));
		// Escape goes back to the hub, as on the ship tab.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(Game.State.UPGRADE_MENU, game.state);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(0, 9, 100000, "Level Locked!", 9, 100000)]
	[InlineData(0, 2, 1999, "Insuffisant funds!", 2, 1999)]
	[InlineData(1, 2, 0, null, 3, 0)]
	[InlineData(1, 9, 0, null, 1, 0)]
	public void AWeaponRowRefusesPastTheCapOrShortOfGoldUnlessGodMode(int godMode, int power, int gold, string toast, int powerAfter, int goldAfter) {
		// Row 0 is weapon 0 power at player level 1: 9 is refused as locked, power 2 needs 2 * 2 *
		// 500 = 2000, and god mode buys free or wraps 9 to 1.
		Game game = Hub(1, gold, godMode);
		game.gameData.upgrades.niv_fire[0].niv_damages = power;
		Play.Click("WEAPONS");
		Host.Frame();
		TapCentre(WeaponRows()[0]);
		Host.Frame();
		Assert.Equal(powerAfter, game.gameData.upgrades.niv_fire[0].niv_damages);
		Assert.Equal(goldAfter, game.gameData.gold);
		AssertToast(toast);
	}
}
