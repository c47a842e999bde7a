// Playing a level, the endless level, the result screen and the addon.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test sets up its scene through the helpers below, runs frames on Host until a condition
/// holds or a frame count passes, and ends by asserting that no exception was recorded.
/// </summary>
public class GameTests {
	// Level scripts start with a comment line: the first tick reads it with the line after it.
	internal static readonly string QUIET = "# nothing comes for a while\n" + new string('\n', 100);
	/// <summary>
	/// This script is only the comment line, so a level that uses it reaches its end and VICTORY
	/// within the 200 frames the result tests allow.
	/// </summary>
	const string ENDS = "# nothing comes\n";

	// A level of the test's own script, started the short way (the screens are covered elsewhere).
	internal static Game InLevel(int level, string script, int nivLevel = 1, Game game = null) {
		game = game ?? Play.Start();
		game.gameData.name = "Ann";
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = nivLevel;
		Level.levels[level] = script;
		game.spaceshipScript.current_level = level;
		game.state = Game.State.GAME;
		Host.Frame();
		return game;
	}

	// Through the level grid and the upgrade hub, as a player starts a level.
	static Game ThroughTheGrid(Game game, int level, string script) {
		// A null script leaves the level's stored script as it is, and the endless level test
		// relies on this.
		if (script != null) {
			Level.levels[level] = script;
		}
		// PLAY opens the level grid, the level's number opens the upgrade hub, and the second PLAY
		// starts the level, which the assert then checks.
		Play.Click("PLAY");
		Host.Frames(30);
		Play.Click(level.ToString());
		Host.Frames(30);
		Play.Click("PLAY");
		Host.Frame();
		Assert.Equal(Game.State.GAME, game.state);
		return game;
	}

	/// <summary>
	/// Name and difficulty are set so that PLAY goes to the level grid and not to the name and
	/// difficulty prompts a first play shows.
	/// </summary>
	static Game NewPlayerAt(int nivLevel) {
		Game game = Play.Start();
		game.gameData.name = "Ann";
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = nivLevel;
		return game;
	}

	internal static GameObject Drop(Object prefab, Vector3 at) {
		return (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
	}

	/// <summary>
	/// The option prefab is looked up by the enum's value and placed right on the ship, so the ship
	/// meets it in the next frames.
	/// </summary>
	static GameObject Pick(Game game, Option.Type type) {
		return Drop(game.options[(int)type], game.go_spaceship.transform.position);
	}

	/// <summary>
	/// This is a copy of the ship's first shot with ennemi set, so it hurts the ship instead of
	/// enemies.
	/// </summary>
	static GameObject EnemyShot(Game game, Vector3 at) {
		GameObject shot = Drop(game.spaceshipScript.fireObjects[0], at);
		shot.GetComponent<Fire>().ennemi = true;
		return shot;
	}

	[Fact]
	public void ALevelSpawnsItsEnemiesTheShipFollowsTheFingerAndShootsThemAndItsEndShowsTheResult() {
		Game game = ThroughTheGrid(NewPlayerAt(1), 1, "# one medusa\n\n....0.....\n");
		Spaceship ship = game.spaceshipScript;
		// The camera looks down turned round: the right of the screen is world -x.
		Host.TouchDown(new Vector2(400, 700));
		Host.Frames(60);
		Assert.True(ship.transform.position.x < -5, "ship at " + ship.transform.position);
		GameObject medusa = Play.Tagged("Rocher").Single();
		Assert.Equal(Rocher.Type.ROCHER_0_MEDUSE, medusa.GetComponent<Rocher>().type);
		// The finger moves back to x 240, and the test waits up to 300 frames for the medusa's
		// kill to be counted.
		Host.TouchDown(new Vector2(240, 700));
		Assert.True(Play.RunUntil(() => game.gameData.nb_kills[(int)Rocher.Type.ROCHER_0_MEDUSE] == 1, 300));
		Assert.Equal(20, game.gameData.gold);
		Assert.True(Play.Shows("$20"));
		Assert.True(Play.RunUntil(() => game.state == Game.State.VICTORY, 100));
		Assert.Empty(Host.Exceptions);
	}

	// A lazy ship mirrors the finger: one held still at the right steers it to the left.
	[Fact]
	public void ALazyShipMirrorsAFingerHeldStill() {
		Game game = InLevel(1, QUIET);
		game.spaceshipScript.SetLazy(true);
		Host.TouchDown(new Vector2(400, 700));
		Host.Frames(60);
		Assert.True(game.spaceshipScript.transform.position.x > 5, "ship at " + game.spaceshipScript.transform.position);
		Assert.Empty(Host.Exceptions);
	}

	// World turns on the menu; the start holds it, so after 180 s there a medusa and a heart still
	// come down the centre to the ship: one kill and, at full life, $1000.
	[Fact]
	public void ALevelStartedAfterALongWaitOnTheMenuPlaysAsOneStartedAtOnce() {
		Game game = NewPlayerAt(1);
		// 9000 frames are the 180 s of the comment above, so 50 frames make a second.
		Host.Frames(9000);
		ThroughTheGrid(game, 1, "# a medusa, then a heart\n\n....0.....\n\n\n...!0.....\n" + new string('\n', 40));
		Host.TouchDown(new Vector2(240, 700));
		// 1020 is 20 for the medusa plus 1000 for the heart, which is what a heart pays when taken
		// at full life.
		Assert.True(Play.RunUntil(() => game.gameData.gold == 1020, 1000), "gold " + game.gameData.gold);
		Assert.Equal(1, game.gameData.nb_kills[(int)Rocher.Type.ROCHER_0_MEDUSE]);
		Assert.Empty(Host.Exceptions);
	}

	// Enemies have no Rigidbody, so the five small ships a killed TANK leaves do not touch each other.
	[Fact]
	public void AKilledTanksSmallShipsLiveOn() {
		Game game = InLevel(1, QUIET);
		GameObject tank = Drop(game.GetEnnemiPrefab(Rocher.Type.ROCHER_2_TANK), new Vector3(0, 0, -5));
		int[] kills = game.gameData.nb_kills;
		// Until the tank is counted killed, each frame drops another of the ship's own shots on
		// it, for at most 100 frames.
		Assert.True(Play.RunUntil(() => {
			if (kills[(int)Rocher.Type.ROCHER_2_TANK] == 0) {
				Drop(game.spaceshipScript.fireObjects[0], tank.transform.position);
			}
			return kills[(int)Rocher.Type.ROCHER_2_TANK] == 1;
		}, 100));
		// Past the 0.5 s an enemy takes to go once destroyed.
		Host.Frames(30);
		Assert.Equal(5, Play.Tagged("Rocher").Count(r => r.GetComponent<Rocher>().type == Rocher.Type.ROCHER_1_SMALL));
		Assert.Equal(0, kills[(int)Rocher.Type.ROCHER_1_SMALL]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void EnemyShotsAndRamsHurtTheShipAndTheShieldTakesTheBlowFirst() {
		Game game = InLevel(1, QUIET);
		Spaceship ship = game.spaceshipScript;
		Vector3 at = game.go_spaceship.transform.position;
		EnemyShot(game, at);
		Host.Frames(2);
		Assert.Equal(0.9f, ship.life, 3);
		Drop(game.GetEnnemiPrefab(Rocher.Type.ROCHER_0_MEDUSE), game.go_spaceship.transform.position);
		Host.Frames(2);
		// The ram's cost is only bounded, at between 0.19 and 0.41 off the 0.9 that was left.
		Assert.InRange(ship.life, 0.9f - 0.41f, 0.9f - 0.19f);
		float life = ship.life;
		Pick(game, Option.Type.SHIELD);
		Host.Frames(2);
		Assert.Equal(1f, ship.shieldLife);
		EnemyShot(game, game.go_spaceship.transform.position);
		Host.Frames(2);
		Assert.Equal(0.8f, ship.shieldLife, 3);
		Assert.Equal(life, ship.life);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PickupsApplyTheirEffects() {
		Game game = InLevel(3, QUIET);
		Spaceship ship = game.spaceshipScript;
		ship.life = 0.5f;
		Pick(game, Option.Type.HEART);
		Host.Frames(2);
		// From half life a heart adds at least 0.19, and a percentage is shown on screen.
		Assert.InRange(ship.life, 0.69f, 1.05f);
		Assert.True(Play.ShowsPart("%"));
		ship.life = 1;
		Pick(game, Option.Type.HEART);
		Host.Frames(2);
		Assert.Equal(1000, game.gameData.gold);
		game.gameData.gold = 50000;
		Pick(game, Option.Type.GOLD);
		Host.Frames(2);
		// 1000 + a tenth of the gold, at most 1000 a level number
		Assert.Equal(53000, game.gameData.gold);
		// Worked out: 1000 + 5000 = 6000, capped at 1000 times level 3 = 3000, so 50000 becomes
		// 53000 and the screen shows the gain.
		Assert.True(Play.Shows("+ $3000"));
		Pick(game, Option.Type.POWERUP_FULL);
		Pick(game, Option.Type.SPEEDUP);
		Host.Frames(2);
		// After POWERUP_FULL and SPEEDUP, the ship's copy has two docks, the second and fourth
		// slots active, and speed level 2.
		Assert.Equal(2, ship.current.niv_docks);
		Assert.Equal(new[] { false, true, false, true, false }, ship.current.active);
		Assert.Equal(2, ship.current.niv_speed);
		Pick(game, Option.Type.LASER);
		Host.Frames(2);
		Assert.True(ship.laserObject.activeSelf);
		Pick(game, Option.Type.STOP);
		Host.Frames(1);
		Assert.True(game.timer < 0.02f);
		// The ship's copy changes, not the saved upgrades.
		Assert.Equal(1, game.gameData.upgrades.niv_docks);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TwoFingersFireABombWhileBombsRemain() {
		Game game = Play.Start();
		// This is set before InLevel so the level starts with it; bomb level 3 gives the ship 2
		// bombs, and each is drawn as a bomb label.
		game.gameData.upgrades.niv_bomb = 3;
		game = InLevel(1, QUIET, 1, game);
		Spaceship ship = game.spaceshipScript;
		Assert.Equal(2, ship.bombRemaining);
		Assert.Equal(2, Host.LastGui.Count(r => r.Text == "bomb"));
		// Two fingers down together, then both lifted together.
		for (int round = 1; round <= 3; round++) {
			var before = Play.Tagged("Fire").ToList();
			Host.TouchDown(new Vector2(240, 700), new Vector2(100, 600));
			Host.Frames(3);
			int bombs = Play.Tagged("Fire").Except(before).Count(f => f.GetComponent<Fire>().type == Fire.Type.BOMB);
			// Round 1 leaves 1 bomb and round 2 leaves 0, and each of them fires one; round 3
			// finds none, so no bomb shot appears and the count stays at 0.
			Assert.Equal(System.Math.Max(0, 2 - round), ship.bombRemaining);
			Assert.Equal(System.Math.Max(0, 2 - round), Host.LastGui.Count(r => r.Text == "bomb"));
			Assert.Equal(round <= 2, bombs > 0);
			Host.Release();
			Host.Frames(10);
		}
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// One star doubles the prefab's resist and damage, and two stars multiply them by 4; either
	/// way the boss is drawn at scale 2.
	/// </summary>
	[Theory]
	[InlineData("*0", 2)]
	[InlineData("**0", 4)]
	public void ABossHasItsPrefabsResistAndDamageTimesTwoAStarAndDoubleSize(string boss, float times) {
		Game game = InLevel(1, "# a boss\n...." + boss + "...\n");
		Rocher prefab = ((GameObject)game.GetEnnemiPrefab(Rocher.Type.ROCHER_0_MEDUSE)).GetComponent<Rocher>();
		Rocher r = Play.Tagged("Rocher").Single().GetComponent<Rocher>();
		Assert.Equal(prefab.resist * times, r.resist, 3);
		Assert.Equal(prefab.damage * times, r.damage, 3);
		Assert.Equal(2f, r.transform.localScale.x, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ManyPowerupsInOneLevelStopAtTheLastWeaponAndAutoFireKeepsShooting() {
		Game game = InLevel(1, QUIET);
		game.gameData.autofire = true;
		// After sixteen pickups, every dock of the ship's copy holds _12_FIRE_BACK and goes no
		// further.
		for (int i = 0; i < 16; i++) {
			Pick(game, Option.Type.POWERUP);
			Host.Frames(3);
		}
		Assert.All(game.spaceshipScript.current.niv_docksType, t => Assert.Equal(Fire.Type._12_FIRE_BACK, t));
		Host.Frames(30);
		Assert.Contains(Play.Tagged("Fire"), f => f.GetComponent<Fire>().type == Fire.Type._12_FIRE_BACK);
		Assert.Equal(Fire.Type._0_FIRE_DOT, game.gameData.upgrades.niv_docksType[2]);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheEndlessLevelSpawnsAtRandomGrowsHarderAndScoresAPointPerThousandSteps() {
		// A null script keeps level 20's own script, which spawns at random.
		Game game = ThroughTheGrid(NewPlayerAt(20), 20, null);
		Spaceship ship = game.spaceshipScript;
		ship.life = 1000;   // this test counts, it does not dodge
		Assert.Equal(2f, game.speed, 2);
		Host.Frames(200);
		Assert.NotEmpty(Play.Tagged("Rocher"));
		// After 990 frames the score is still -1; it reaches 1 within the next 20, by which time
		// speed has risen from 2 to 2.5.
		Host.Frames(790);
		Assert.Equal(-1, game.gameData.score);
		Assert.True(Play.RunUntil(() => game.gameData.score == 1, 20));
		Assert.True(Play.Shows("BEST SCORE: 1"));
		Assert.Equal(2.5f, game.speed, 1);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ABetterScorePaysOnceIsStoredAndTheNextLevelUnlocks() {
		// Both rounds share one fresh data folder, so the second Play.Start reads what the first
		// round saved.
		string data = Play.NewDataDir();
		Game game = Play.Start(data);
		game.gameData.name = "Ann";
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = 2;
		game.gameData.Save();
		for (int round = 0; round < 2; round++) {
			game = Play.Start(data);
			Assert.Equal(round == 0 ? 0 : 3, game.gameData.niv_score[2]);
			ThroughTheGrid(game, 2, ENDS);
			Assert.True(Play.RunUntil(() => game.state == Game.State.VICTORY, 200));
			Host.Frame();
			// No damage, no miss, NORMAL: 2 + 2 - 1 stars; 1000 * 3 * level 2 the first time only.
			Assert.Equal(3, game.gameData.score);
			Assert.Equal(6000, game.gameData.gold);
			Assert.Equal(3, game.gameData.niv_score[2]);
			// The first win shows Next level unlocked! and the repeat shows Congratulations!; both
			// lead back to the grid with niv_level 3.
			Play.Click(round == 0 ? "Next level unlocked!" : "Congratulations!");
			Assert.Equal(Game.State.CHOOSE_LEVEL, game.state);
			Assert.Equal(3, game.gameData.niv_level);
		}
		Assert.Empty(Host.Exceptions);
	}

	const string BROKEN = "You have broken your ship!\nYou need to get some $ to upgrade it!\nGood luck!";

	/// <summary>
	/// Level 0 leads to niv_level 1 whether the round is won or lost, and a loss there goes to the
	/// menu; a death at the player's own level 2 offers PLAY AGAIN into the upgrade hub; a win at
	/// level 3 unlocks a weapon and gives 4; replaying level 2 at niv_level 5 leaves it at 5.
	/// </summary>
	[Theory]
	[InlineData(0, 0, false, "Well done let's choose\na level!\nGood luck!", "GO", Game.State.CHOOSE_LEVEL, 1)]
	[InlineData(0, 0, true, BROKEN, "MENU", Game.State.MENU, 1)]
	[InlineData(2, 2, true, BROKEN, "PLAY AGAIN!", Game.State.UPGRADE_MENU, 2)]
	[InlineData(5, 2, true, BROKEN, "BACK TO MENU", Game.State.MENU, 5)]
	[InlineData(3, 3, false, "    Weapon unlocked!", "    Weapon unlocked!", Game.State.CHOOSE_LEVEL, 4)]
	[InlineData(5, 2, false, "Congratulations!", "Congratulations!", Game.State.CHOOSE_LEVEL, 5)]
	public void TheResultScreenShowsDefeatsFirstRoundsAndUnlocks(int nivLevel, int level, bool dead, string shown, string button, Game.State next, int nivAfter) {
		Game game = InLevel(level, ENDS, nivLevel);
		if (dead) {
			// Damage of 5 kills the ship, which then scores -1; rounds the ship survives score 3.
			game.spaceshipScript.TakeDamages(5);
		}
		Assert.True(Play.RunUntil(() => game.state == Game.State.VICTORY, 200));
		Host.Frame();
		Assert.True(Play.Shows(shown), Host.Screen());
		Assert.Equal(dead ? -1 : 3, game.gameData.score);
		Play.Click(button);
		Assert.Equal(next, game.state);
		Assert.Equal(nivAfter, game.gameData.niv_level);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnAddonCirclesTheShipAndFiresUntilAnEnemyShotDestroysIt() {
		Game game = InLevel(1, QUIET);
		Spaceship ship = game.spaceshipScript;
		Pick(game, Option.Type.ADDON);
		Host.Frames(2);
		GameObject addon = (GameObject)ship.addonList.Cast<object>().Single();
		Assert.Same(game.go_spaceship.transform, addon.transform.parent);
		Vector3 before = addon.transform.localPosition;
		Host.Frames(20);
		Assert.NotEqual(before, addon.transform.localPosition);
		// The addon moves while staying 2 units from the ship in the ship's local space.
		Assert.Equal(2f, addon.transform.localPosition.magnitude, 2);
		// No finger and no auto fire: the shots are the addon's.
		Assert.NotEmpty(Play.Tagged("Fire"));
		EnemyShot(game, addon.transform.position);
		Host.Frames(2);
		// Once destroyed, the addon compares equal to null and is gone from addonList, and the
		// shot took nothing from the ship's life.
		Assert.True(addon == null);
		Assert.Empty(ship.addonList);
		Assert.Equal(1f, ship.life);
		Assert.Empty(Host.Exceptions);
	}
}
