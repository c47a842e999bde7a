/*
 * Runs the other screens (high scores, settings, credits, feedback, the insane title) and the
 * audio, world and ad behaviour behind them. Score and analytics requests go through the Python
 * server that Server starts, and Hits reads back the lines it printed. Saved data is checked by
 * restarting on the same folder. Rows picks the table labels, Turned measures the angle between
 * two rotations, Sources lists the main camera's audio sources, and Touches makes one tap per x.
 * Tests with a Server dispose it before the final check, which clears http_proxy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;

public class ScreensTests {
	// Lines the server printed that hold part, waiting up to 3 s for them.
	static List<string> Hits(Server server, string part) {
		List<string> found = new List<string>();
		// Output sleeps 0.3 s before copying, so ten tries wait up to 3 s. The loop stops at the
		// first try that finds a matching "hit " line and returns an empty list if none comes.
		for (int i = 0; i < 10 && found.Count == 0; i++) {
			found = server.Output().Where(l => l.StartsWith("hit ") && l.Contains(part)).ToList();
		}
		return found;
	}

	// A score row of another device, stored on the server.
	static void PostScore(string query) {
		// The request uses the same http_proxy as the game, so the test server answers for that
		// host and must reply "OK".
		using (HttpClientHandler h = new HttpClientHandler { Proxy = new WebProxy(Environment.GetEnvironmentVariable("http_proxy")), UseProxy = true })
		using (HttpClient client = new HttpClient(h)) {
			Assert.Equal("OK", client.GetStringAsync("http://www.gamelevels.example/deathship/savescore.txt?" + query).Result);
		}
	}

	static List<GuiRecord> Rows() {
		return Host.LastGui.Where(g => g.Kind == "Label" && g.Style == "stats").ToList();
	}

	static float Turned(Quaternion a, Quaternion b) {
		// The angle between unit quaternions is 2·acos(|dot|). The absolute value treats q and −q
		// as one rotation, and Min keeps rounding above 1 from making acos return NaN. A 90° turn
		// about one axis gives a dot of 0.707, so 2 × 45 = 90.
		return (float)(2 * Math.Acos(Math.Min(1, Math.Abs(Quaternion.Dot(a, b)))) * 180 / Math.PI);
	}

	static AudioSource[] Sources() {
		return Camera.main.GetComponents<AudioSource>();
	}

	[Fact]
	public void HighScoresShowTheServerListByDifficultyTabWithThisDevicesRowsInRed() {
		using (Server server = new Server()) {
			Game game = Play.Start();
			// %25 encodes '%', so Bob reads 50.00%, and difficulty 0 puts him under EASY.
			PostScore("id=other&name=Bob&difficulty=0&score=50.00%25");
			game.gameData.name = "Ann";
			game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
			game.gameData.niv_level = 3;
			game.SaveScore(true);
			Host.Frames(3);
			Play.Click("HIGH SCORE");
			Host.Frames(30);
			Assert.Equal(Game.State.HIGH_SCORE, game.state);
			// The first tab shown holds only Ann's row, whose three labels are rank, 3 / 319 =
			// 0.94% and name, all red for this device.
			Assert.Equal(new[] { "1", "0.94%", "Ann" }, Rows().Select(r => r.Text));
			Assert.All(Rows(), r => Assert.Equal(Color.red, r.ContentColor));
			// playersNow counts both stored rows, across tabs.
			Assert.Equal(2, game.playersNow);
			Play.Click("EASY");
			Host.Frame();
			Assert.Equal(new[] { "1", "50.00%", "Bob" }, Rows().Select(r => r.Text));
			Assert.All(Rows(), r => Assert.Equal(Color.white, r.ContentColor));
			Play.Click("HARD");
			Host.Frame();
			Assert.Empty(Rows());
			Play.Click("BACK");
			// BACK switches to the menu at once, without extra frames.
			Assert.Equal(Game.State.MENU, game.state);
		}
		Assert.Empty(Host.Exceptions);
	}

	// The screen filters Game.scoreList while its own list is empty: a new read must not show the old one.
	[Fact]
	public void ReopenedHighScoresShowTheNewScore() {
		using (Server server = new Server()) {
			Game game = Play.Start();
			game.gameData.name = "Ann";
			game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
			game.SaveScore(true);
			Play.Click("HIGH SCORE");
			Host.Frames(30);
			Play.Click("BACK");
			// The first read held the 0% row; the second must show the raised score.
			game.gameData.niv_level = 3;
			game.SaveScore(true);
			Host.Frames(3);
			Play.Click("HIGH SCORE");
			Host.Frames(30);
			Assert.True(Play.Shows("0.94%"), Host.Screen());
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SettingsToggleAudioAndAutoFireSavedResetOnlyWithProgressCreditsBack() {
		Game game = Play.Start();
		string dir = Application.persistentDataPath;
		Play.Click("SETTINGS");
		Host.Frames(30);
		Assert.Equal(Game.State.REGLAGES, game.state);
		Play.Click("AUDIO (ON)");
		Host.Frames(5);
		// Turning audio off stops the music on the first camera source.
		Assert.False(Sources()[0].isPlaying);
		Assert.True(Play.Shows("AUDIO (OFF)"));
		// Counting one-shots from here shows that nothing more plays while audio is off, button
		// clicks included.
		int shots = Sources().Sum(s => s.oneShots.Count);
		Play.Click("AUTO FIRE (OFF)");
		Host.Frames(5);
		Assert.True(game.gameData.autofire);
		Assert.True(Play.Shows("AUTO FIRE (ON)"));
		// RESET is offered only when progress is saved, and a fresh save has none.
		Assert.False(Play.Shows("RESET"));
		Play.Click("BACK");
		Host.Frames(30);
		Assert.Equal(Game.State.MENU, game.state);
		Assert.False(Sources()[0].isPlaying);
		Assert.Equal(shots, Sources().Sum(s => s.oneShots.Count));

		// Progress is written straight to PlayerPrefs, then the restart on the same folder makes
		// RESET appear.
		PlayerPrefs.SetInt("niv_level", 4);
		PlayerPrefs.SetInt("gold", 500);
		PlayerPrefs.Save();
		game = Play.Start(dir);
		// The audio setting was saved and holds across the restart.
		Assert.False(Sources()[0].isPlaying);
		Play.Click("SETTINGS");
		Host.Frames(30);
		Assert.True(Play.Shows("AUDIO (OFF)"));
		Assert.True(Play.Shows("AUTO FIRE (ON)"));
		Play.Click("AUDIO (OFF)");
		Host.Frames(5);
		Assert.True(Sources()[0].isPlaying);
		Play.Click("RESET");
		Host.Frames(30);
		Assert.True(Play.ShowsPart("Reset all datas"));
		// NON cancels and keeps the gold; OUI then clears gold and level.
		Play.Click("NON");
		Host.Frames(30);
		Assert.Equal(500, game.gameData.gold);
		Play.Click("RESET");
		Host.Frames(30);
		Play.Click("OUI");
		Host.Frames(30);
		Assert.Equal(0, game.gameData.gold);
		Assert.Equal(0, game.gameData.niv_level);
		Play.Click("CREDITS");
		Host.Frames(5);
		Assert.Equal(Game.State.CREDITS, game.state);

		// The reset was saved too, so a restart reads zero gold.
		game = Play.Start(dir);
		Assert.Equal(0, game.gameData.gold);
		Assert.Empty(Host.Exceptions);
	}

	static void Touches(params float[] xs) {
		// Each x is a separate tap at y 400, down on one frame and released on the next.
		foreach (float x in xs) {
			Host.TouchDown(new Vector2(x, 400));
			Host.Frame();
			Host.Release();
			Host.Frame();
		}
	}

	[Fact]
	public void CreditsShowTheVersionTheTenTouchGestureTogglesGodModeBackToSettings() {
		Game game = Play.Start();
		Play.Click("SETTINGS");
		Host.Frames(30);
		Play.Click("CREDITS");
		Host.Frames(30);
		Assert.True(Play.ShowsPart("- Developer -"));
		Assert.True(Play.Shows("Version 1.38"));
		// Five taps moving right (50 to 250) and five moving left (down to 20) toggle godMode, and
		// the credits then show the platform instead of the version.
		Touches(50, 100, 150, 200, 250, 200, 150, 100, 50, 20);
		Assert.Equal(1, game.gameData.godMode);
		Assert.True(Play.Shows("Platform: Android"));
		Assert.False(Play.Shows("Version 1.38"));
		Play.Click("BACK");
		Host.Frames(5);
		Assert.Equal(Game.State.REGLAGES, game.state);
		Assert.Empty(Host.Exceptions);
	}

	// A touch in the wrong direction starts the count again; the gesture done twice turns god mode
	// back off.
	[Fact]
	public void AWrongTouchRestartsTheGestureAndASecondOneTogglesBack() {
		Game game = Play.Start();
		game.state = Game.State.CREDITS;
		Host.Frames(5);
		// The seventh tap, 260, moves right where the gesture turns left, so the count restarts
		// and too few taps are left to finish.
		Touches(50, 100, 150, 200, 250, 200, 260, 200, 150, 100, 50);
		Assert.Equal(0, game.gameData.godMode);
		Touches(100, 150, 200, 250, 300, 250, 200, 150, 100, 50);
		Assert.Equal(1, game.gameData.godMode);
		Touches(100, 150, 200, 250, 300, 250, 200, 150, 100, 50);
		Assert.Equal(0, game.gameData.godMode);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void GameDataAndUpgradesSurviveARestartButNotAnotherVersionApi() {
		Game game = Play.Start();
		string dir = Application.persistentDataPath;
		GameData d = game.gameData;
		d.gold = 1234;
		d.niv_level = 7;
		d.name = "Kim";
		d.difficulty = GameData.DIFFICULTY.HARD;
		d.niv_score[20] = 3;
		d.nb_kills[15] = 9;
		d.upgrades.niv_speed = 2;
		d.upgrades.niv_shield = 3;
		d.upgrades.niv_size = 4;
		d.upgrades.niv_bomb = 5;
		d.upgrades.niv_docks = 4;
		d.upgrades.niv_fire[12].niv_damages = 6;
		d.upgrades.niv_fire[12].niv_firerate = 7;
		d.upgrades.niv_docksType[4] = Fire.Type._10_FIRE_STAR;
		// Save writes everything, so the restart below reads it from the same folder.
		d.Save();

		d = Play.Start(dir).gameData;
		Assert.Equal(new object[] { 1234, 7, "Kim", GameData.DIFFICULTY.HARD, 3, 9 },
			new object[] { d.gold, d.niv_level, d.name, d.difficulty, d.niv_score[20], d.nb_kills[15] });
		Upgrades u = d.upgrades;
		Assert.Equal(new[] { 2, 3, 4, 5, 4, 6, 7 },
			new[] { u.niv_speed, u.niv_shield, u.niv_size, u.niv_bomb, u.niv_docks, u.niv_fire[12].niv_damages, u.niv_fire[12].niv_firerate });
		Assert.Equal(Fire.Type._10_FIRE_STAR, u.niv_docksType[4]);
		// Four docks restore the same active pattern as in the dock theory.
		Assert.Equal(new[] { true, true, false, true, true }, u.active);

		// A different stored versionAPI makes the next start discard the saved data: gold 0, an
		// empty name and speed back at 1.
		PlayerPrefs.SetInt("versionAPI", 5);
		PlayerPrefs.Save();
		d = Play.Start(dir).gameData;
		Assert.Equal(0, d.gold);
		Assert.Equal("", d.name);
		Assert.Equal(1, d.upgrades.niv_speed);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void MenuClicksAreSentAsAnalyticsEventsOnlyWithSettings() {
		using (Server server = new Server()) {
			Play.Start();
			Play.Click("SETTINGS");
			Host.Frames(30);
			Play.Click("BACK");
			Host.Frames(30);
			Play.Click("HIGH SCORE");
			// The Settings click goes out as one event hit carrying the analytics host and account
			// ids, and HIGH SCORE sends one too.
			List<string> hits = Hits(server, "utme=5(MENU*Settings*1)(1)");
			Assert.Single(hits);
			Assert.Contains("utmt=event", hits[0]);
			Assert.Contains("utmhn=YOUR_DOMAIN", hits[0]);
			Assert.Contains("utmac=YOUR_ACCOUNT_ID", hits[0]);
			Assert.Single(Hits(server, "utme=5(MENU*HighScore*1)(1)"));

			Play.Start();
			// With empty settings, nothing is sent, so the PLAY click leaves no Start event.
			GoogleAnalyticsHelper.Settings("", "");
			Play.Click("PLAY");
			Host.Frames(5);
			Assert.Equal(Game.State.CHOOSE_LEVEL, Game.instance.state);
			Assert.DoesNotContain(server.Output(), l => l.Contains("utme=5(MENU*Start"));
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AdsAskForABannerAtStart() {
		// Play.Start captures standard error, where the ad scripts log their calls.
		Play.Start(Play.NewDataDir(), out string text);
		Assert.Contains("AdBannerObserver.Initialize banner publisher=ca-app-pub-0000000000000000/0000000000", text);
		Assert.Contains("AdvertisementHandler.Instantiate BANNER app=YOUR_APP_ID HORIZONTAL BOTTOM/CENTER_HORIZONTAL", text);
		Assert.Contains("AdvertisementHandler.EnableAds", text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void FeedbackEscapesToTheMenuAndInsaneDrawsItsTitle() {
		Game game = Play.Start();
		// Setting the state directly skips the menu transition.
		game.state = Game.State.FEEDBACK;
		Host.Frames(5);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(Game.State.MENU, game.state);
		game.state = Game.State.CHOOSE_INSANE;
		Host.Frames(5);
		// In CHOOSE_INSANE, the frame draws nothing but the title texture, 480 / 5.224 tall.
		GuiRecord title = Assert.Single(Host.LastGui);
		Assert.Equal("Texture", title.Kind);
		Assert.Equal("title", title.Text);
		Assert.Equal(480f / 5.224f, title.Rect.height, 3);
		Assert.Empty(Host.Exceptions);
	}

	// World.Update runs, but the start holds World at its start pose; what still shows is the
	// background, the menu model and World's speed in a level.
	[Fact]
	public void WorldHeldStillGetsItsGameSpeedBackgroundAndMenuModelSpin() {
		Game game = Play.Start();
		Transform world = World.instance.transform;
		Transform background = Host.Objects.First(o => o.name == "Background").transform;
		Transform model = game.rocherMenuModel.transform;
		Quaternion w = world.rotation, b = background.rotation;
		Host.Frames(50);
		// Fifty frames are one second: World doesn't turn at all, and the background turns 5°.
		Assert.Equal(0f, Turned(w, world.rotation), 2);
		Assert.Equal(5f, Turned(b, background.rotation), 2);
		// In a second the menu alone turns the model 25 degrees; RotateMe adds its own steady spin
		// of at most 3 degrees a second, the same ten seconds later.
		Quaternion m = model.rotation;
		Host.Frames(50);
		float turned = Turned(m, model.rotation);
		// Differing from 25 by more than 1° proves the RotateMe spin is added, and the range keeps
		// it within 3°.
		Assert.True(Math.Abs(turned - 25) > 1);
		Assert.InRange(turned, 22, 28);
		Host.Frames(500);
		m = model.rotation;
		Host.Frames(50);
		// The same turn ten seconds later shows that the combined spin neither speeds up nor
		// slows.
		Assert.Equal(turned, Turned(m, model.rotation), 1);

		game = Play.NewPlayer();
		Assert.Equal(Game.State.GAME, game.state);
		Host.Frames(50);
		// In a level, World's speed is 2.5 times the game speed, while its rotation stays at the
		// start pose.
		Assert.Equal(Game.instance.speed * 2.5f, World.instance.speed);
		Assert.Equal(0f, Turned(w, World.instance.transform.rotation), 2);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AudioPlaysMusicAndEffectsOnTheCameraSourcesAndIgnoresNewOnesWhenOff() {
		Play.Start();
		AudioInterface audio = AudioInterface.instance;
		// The sources are used in order: [0] carries the music, and [1] to [3] take the three
		// effects played below.
		AudioSource[] s = Sources();
		audio.PlayMusique(AudioInterface.Musique.GAME);
		audio.PlayFX(AudioInterface.FX.GONGRATZ);
		Play.Click("SETTINGS"); // a button click plays LASER1
		audio.PlayFX(AudioInterface.FX.COMBUSTIONVAISSEAUIN);
		Assert.Equal(audio.musiqueGame, s[0].clip);
		Assert.True(s[0].isPlaying);
		Assert.Equal(audio.gongratZ, s[1].oneShots.Last());
		Assert.Equal(audio.laser1, s[2].oneShots.Last());
		Assert.Equal(audio.combustionVaisseauIN, s[3].oneShots.Last());

		int[] counts = s.Select(x => x.oneShots.Count).ToArray();
		// With audio false, neither new music nor effects reach the sources. The game track keeps
		// playing, and the one-shot counts stay the same, even for the BACK click.
		audio.audio = false;
		audio.PlayMusique(AudioInterface.Musique.MENU);
		audio.PlayFX(AudioInterface.FX.GONGRATZ);
		Host.Frames(30);
		Play.Click("BACK");
		Assert.Equal(audio.musiqueGame, s[0].clip);
		Assert.True(s[0].isPlaying);
		Assert.Equal(counts, s.Select(x => x.oneShots.Count));
		Assert.Empty(Host.Exceptions);
	}
}
