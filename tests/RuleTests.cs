// The rules the game rests on: progress, damages, weighted picks, level scripts, weapons, docks.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests {
	[Theory]
	[InlineData(GameData.DIFFICULTY.EASY, 299)]
	[InlineData(GameData.DIFFICULTY.NORMAL, 319)]
	[InlineData(GameData.DIFFICULTY.HARD, 339)]
	[InlineData(GameData.DIFFICULTY.NOT_SET, 259)]
	public void ProgressCountsLevelsStarsAndUpgradesOverAMaxByDifficulty(GameData.DIFFICULTY difficulty, int max) {
		// Only the max changes with difficulty (EASY 299, NORMAL 319, HARD 339, NOT_SET 259), so
		// the counted items add up to 18 in every row.
		GameData data = new GameData();
		data.difficulty = difficulty;
		data.niv_level = 13;
		data.niv_score[0] = 3;   // the tutorial's stars do not count
		data.niv_score[20] = 2;
		data.upgrades.niv_bomb = 3;
		data.upgrades.niv_fire[10].niv_firerate = 2;
		data.upgrades.niv_fire[12].niv_damages = 5;   // types past 10 are never unlocked: not counted
		Assert.Equal(18f / max, data.Score(), 5);
	}

	[Theory]
	[InlineData(GameData.DIFFICULTY.NORMAL, 1, 0, 0.75f, 0)]
	[InlineData(GameData.DIFFICULTY.EASY, 1, 0, 0.875f, 0)]
	[InlineData(GameData.DIFFICULTY.NORMAL, 11, 0, 0.8f, 0)]
	[InlineData(GameData.DIFFICULTY.NORMAL, 1, 1, 1, 0.5f)]
	[InlineData(GameData.DIFFICULTY.NORMAL, 1, 0.2f, 0.85f, 0)]
	public void TheShieldTakesDamagesFirstEasyHalvesThemAndTheShieldLevelLowersThem(GameData.DIFFICULTY difficulty, int shieldLevel, float shield, float life, float shieldAfter) {
		// Each row is traced from a full life of 1 and a 0.25 hit. No shield at level 1 costs
		// 0.25; EASY halves it to 0.125 (life 0.875); shield level 11 lowers it to 0.2. A full
		// shield drops to 0.5 and life is untouched; a 0.2 shield takes part, and life loses only
		// 0.15.
		Game game = GameTests.InLevel(1, GameTests.QUIET);
		game.gameData.difficulty = difficulty;
		Spaceship ship = game.spaceshipScript;
		ship.current.niv_shield = shieldLevel;
		ship.shieldLife = shield;
		ship.TakeDamages(0.25f);
		Assert.Equal(life, ship.life, 4);
		Assert.Equal(shieldAfter, ship.shieldLife, 4);
		// The shield object stays visible only while shield life is left.
		Assert.Equal(shieldAfter > 0, ship.shieldObject.activeSelf);
	}

	// resistAfter -1: killed, and counted.
	[Theory]
	[InlineData(GameData.DIFFICULTY.EASY, Rocher.Type.ROCHER_2_TANK, Fire.Type._0_FIRE_DOT, 4.5f)]
	[InlineData(GameData.DIFFICULTY.NORMAL, Rocher.Type.ROCHER_2_TANK, Fire.Type._0_FIRE_DOT, 6f)]
	[InlineData(GameData.DIFFICULTY.HARD, Rocher.Type.ROCHER_2_TANK, Fire.Type._0_FIRE_DOT, 6.5f)]
	[InlineData(GameData.DIFFICULTY.NORMAL, Rocher.Type.ROCHER_1_SMALL, Fire.Type._0_FIRE_DOT, 0.8f)]
	[InlineData(GameData.DIFFICULTY.NORMAL, Rocher.Type.ROCHER_1_SMALL, Fire.Type._1_FIRE_FIRE, -1)]
	[InlineData(GameData.DIFFICULTY.NORMAL, Rocher.Type.ROCHER_2_TANK, Fire.Type.LASER, -1)]
	[InlineData(GameData.DIFFICULTY.NORMAL, Rocher.Type.ROCHER_A_STARPORT, Fire.Type.LASER, 18f)]
	public void HitsWearEnemiesDownByDifficultyAndWeapon(GameData.DIFFICULTY difficulty, Rocher.Type enemy, Fire.Type weapon, float resistAfter) {
		Game game = GameTests.InLevel(1, GameTests.QUIET);
		game.gameData.difficulty = difficulty;
		// In front of the ship, in its laser's beam.
		Vector3 at = new Vector3(0, 0, 0);
		// The enemy sits at the origin, where the dropped shot or the laser beam reaches it.
		Rocher r = GameTests.Drop(game.GetEnnemiPrefab(enemy), at).GetComponent<Rocher>();
		if (weapon == Fire.Type.LASER) {
			// Pushing laserDelay a second ahead keeps the laser firing through the frames below.
			game.spaceshipScript.laserDelay = Time.time + 1;
		} else {
			GameTests.Drop(game.spaceshipScript.fireObjects[(int)weapon], at);
		}
		// Three frames let the hit register; a kill is counted in nb_kills, a survivor keeps its
		// worn resist.
		Host.Frames(3);
		if (resistAfter < 0) {
			Assert.Equal(1, game.gameData.nb_kills[(int)enemy]);
		} else {
			Assert.Equal(resistAfter, r.resist, 3);
			Assert.Equal(0, game.gameData.nb_kills[(int)enemy]);
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PicksFollowTheWeightsAndFallBackToTheFirstEntry() {
		Game game = Play.Start();
		// A fixed seed makes the 5000 draws the same on each run. Each share must fall within 2
		// points of its weight over 100.1.
		Random.seed = 7;
		const int N = 5000;
		int[] enemies = new int[16];
		int[] options = new int[game.options.Length];
		for (int i = 0; i < N; i++) {
			enemies[(int)StateGame.GetGoodEnnemiType()]++;
			options[System.Array.IndexOf(game.options, StateGame.GetGoodOption())]++;
		}
		// Enemy entry 0 is never drawn while the other weights are set.
		Assert.Equal(0, enemies[0]);
		for (int t = 1; t < 16; t++) {
			float weight = ((GameObject)game.ennemis[t]).GetComponent<Rocher>().probaToPop;
			Assert.InRange(enemies[t] / (float)N, weight / 100.1f - 0.02f, weight / 100.1f + 0.02f);
		}
		// Entries from 1 on take their weight; the first option takes what is left.
		float others = 0;
		for (int o = 1; o < options.Length; o++) {
			float weight = ((GameObject)game.options[o]).GetComponent<Option>().probaToPop;
			others += weight;
			Assert.InRange(options[o] / (float)N, weight / 100.1f - 0.02f, weight / 100.1f + 0.02f);
		}
		Assert.InRange(options[0] / (float)N, (100.1f - others) / 100.1f - 0.02f, (100.1f - others) / 100.1f + 0.02f);
		// No weight at all: the first entry.
		foreach (Object e in game.ennemis.Skip(1)) {
			((GameObject)e).GetComponent<Rocher>().probaToPop = 0;
		}
		// Once all weights from entry 1 on are zero, the pick falls back to entry 0, MEDUSE.
		Assert.Equal(Rocher.Type.ROCHER_0_MEDUSE, StateGame.GetGoodEnnemiType());
	}

	[Theory]
	[InlineData(":vitesse=8", 2f, 0.7f)]
	[InlineData(":VITESSE=40", 10f, 0.7f)]
	[InlineData(":vitesse=1", 1f, 0.7f)]
	[InlineData(":vitesse=101", 1f, 0.7f)]
	[InlineData(":poprate=2.5", 1f, 2.5f)]
	[InlineData(":poprate=0", 1f, 0.7f)]
	[InlineData(":poprate=11", 1f, 0.7f)]
	[InlineData(":other=3", 1f, 0.7f)]
	[InlineData("#:vitesse=8", 1f, 0.7f)]
	public void ScriptParametersSetTheSpeedAndPopRateWithinTheirRanges(string line, float speed, float popRate) {
		// The script's first line is a comment, and the parameter sits on the next. vitesse sets
		// speed as the value over 4 (8 gives 2, 40 gives 10), and the key's case doesn't matter.
		// vitesse=1 and vitesse=101 leave the default 1. poprate 2.5 is taken as is, while 0 and
		// 11 keep 0.7. An unknown key, or a line starting with '#', changes nothing.
		Game game = GameTests.InLevel(1, "# parameters\n" + line + "\n\n\n");
		Assert.Equal(speed, game.speed, 3);
		Assert.Equal(popRate, game.GetComponent<StateGame>().rocherPopRate, 3);
		Assert.Empty(Host.Exceptions);
	}

	// After the comment line's '#', each character moves the spawn point 0.1 of the way from
	// x = -8 to 8 along the top (z = -15); sides are at x = -9 (>) and 9 (<), z = -5.
	[Theory]
	[InlineData("....0", "Rocher", 1, 1.6f, -15f)]
	[InlineData("  A", "Rocher", 11, -1.6f, -15f)]
	[InlineData(">2", "Rocher", 3, -9f, -5f)]
	[InlineData("<2", "Rocher", 3, 9f, -5f)]
	[InlineData("!4", "Option", 4, -3.2f, -15f)]
	[InlineData("# 0 !4", null, 0, 0, 0)]
	public void ScriptCharactersSpawnTheirEnemiesAndPickupsAtTheirPlaces(string line, string tag, int type, float x, float z) {
		// Each column is 1.6 apart: '0' at column 4 lands at x 1.6, 'A' at column 2 at -1.6, and
		// '4' after '!' at column 1 at -3.2. Enemy characters '0', '2' and 'A' give types 1, 3 and
		// 11, while the digit after '!' is the pickup type itself.
		GameTests.InLevel(1, "# spawn test\n" + line + "\n\n\n");
		GameObject[] spawned = Play.Tagged("Rocher").Concat(Play.Tagged("Option")).ToArray();
		// A line starting with '#' spawns nothing.
		if (tag == null) {
			Assert.Empty(spawned);
			return;
		}
		GameObject go = Assert.Single(spawned);
		Assert.Equal(tag, go.tag);
		Assert.Equal(type, tag == "Rocher" ? (int)go.GetComponent<Rocher>().type : (int)go.GetComponent<Option>().type);
		Assert.Equal(x, go.transform.position.x, 1);
		// x is compared to one decimal, z within half a unit.
		Assert.InRange(go.transform.position.z, z - 0.5f, z + 0.5f);
		Assert.Empty(Host.Exceptions);
	}

	// The dot shot: rate 0.4 s to 0.1 s, damages 1 to 3 (and 20% more at level 10).
	[Theory]
	[InlineData(1, 0.4f, 1f)]
	[InlineData(4, 0.3f, 1.6667f)]
	[InlineData(10, 0.1f, 3.6f)]
	public void WeaponLevelsMoveFireRateAndDamagesFromTheBaseToTheUpgradedValue(int level, float rate, float damages) {
		// Level 4 is a third of the way: 0.4 − 0.3/3 = 0.3 s and 1 + 2/3 = 1.6667; level 10
		// reaches 0.1 s and 3 × 1.2 = 3.6.
		Fire dot = ((GameObject)Play.Start().spaceshipScript.fireObjects[0]).GetComponent<Fire>();
		Assert.Equal(rate, dot.GetFireRate(level), 4);
		Assert.Equal(damages, dot.GetDamages(level), 4);
	}

	// Docks open in the order centre, the two inner ones, then outer, at niv_docks² * 10000.
	[Theory]
	[InlineData(1, "00100", 9999, false)]
	[InlineData(1, "00100", 10000, true)]
	[InlineData(2, "01010", 40000, true)]
	[InlineData(3, "01110", 90000, true)]
	[InlineData(4, "11011", 160000, true)]
	[InlineData(5, "11111", 1000000, false)]
	public void DocksOpenInTheirOrderAndTheNextOneIsReadyWhenAffordable(int docks, string pattern, int gold, bool ready) {
		// With one dock, the next costs 1² × 10000: 9999 gold is short and 10000 is enough. With
		// five, nothing is ready even at a million.
		Game game = Play.Start();
		Upgrades u = game.gameData.upgrades;
		u.niv_docks = docks;
		u.UpdateUnactiveDocks();
		Assert.Equal(pattern, string.Concat(u.active.Select(a => a ? "1" : "0")));
		game.gameData.gold = gold;
		Assert.Equal(ready, StateUpgradeMenu.IsUpgradeReady());
	}

	// The hub's "+" hints ask the same prices as the rows: level² * 600 speed, 800 size (from
	// level 2), 700 bomb (3), 400 shield (4); 500 power and 550 fire rate per weapon type + 1.
	[Theory]
	[InlineData(1, 1, 599, false, true)]
	[InlineData(1, 1, 600, true, true)]
	[InlineData(1, 9, 100000, false, true)]
	[InlineData(2, 9, 800, true, true)]
	[InlineData(3, 9, 700, true, true)]
	[InlineData(4, 9, 400, true, false)]
	[InlineData(3, 9, 400, false, false)]
	public void UpgradeHintsAskTheRowsPrices(int nivLevel, int speed, int gold, bool ship, bool weapons) {
		// With speed 9, even 100000 gold offers no speed step. From then on, the ship hint comes
		// from size at level 2, bomb at 3 and shield at 4. At level 4, 400 gold buys the shield
		// but not the cheapest weapon step of 500, while at level 3 it buys neither.
		Game game = Play.Start();
		game.gameData.niv_level = nivLevel;
		game.gameData.gold = gold;
		game.gameData.upgrades.niv_speed = speed;
		Assert.Equal(ship, StateUpgradeShip.IsUpgradeReady());
		Assert.Equal(weapons, StateUpgradeWeapons.IsUpgradeReady());
	}
}
