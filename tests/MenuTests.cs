/*
 * Drives the start menu through Play and Host as a player would, then asserts on what the latest
 * frame drew (Host.LastGui) and on game data. Previews reads the cloned preview objects under the
 * carousel root in child order. Hold and TapTitle feed keys and taps with frames between them, so
 * the menu's per-frame timers see real gaps. Each test begins with Play.Start, which resets the
 * scripts' static state and runs 30 frames, and ends by checking that no frame threw.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	/// <summary>
	/// Only children whose names end in "(Clone)" count, so objects placed under the root in the
	/// scene are skipped and just the instantiated previews are listed.
	/// </summary>
	static string Previews() {
		Transform t = Game.instance.rocherMenu.transform;
		return string.Join(",", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).Where(n => n.EndsWith("(Clone)")));
	}

	/// <summary>
	/// One press per frame, so the key reads as held on each of those frames.
	/// </summary>
	static void Hold(KeyCode key, int frames) {
		for (int i = 0; i < frames; i++) {
			Host.PressKey(key);
			Host.Frame();
		}
	}

	// Taps the title (an empty button) n times, 0.06 s apart.
	static void TapTitle(int n) {
		for (int i = 0; i < n; i++) {
			// The button is looked up again on each pass from the latest frame's GUI; First throws
			// if no "title" button was drawn.
			Rect r = Host.LastGui.First(g => g.Kind == "Button" && g.Style == "title").Rect;
			Host.Tap(r.center.x, r.center.y);
			// At 0.02 s a frame, three frames give the 0.06 s spacing, well inside the streak
			// window.
			Host.Frames(3);
		}
	}

	[Fact]
	public void CarouselScrollsShowsStatsAndLabelsTitleTapsEditTheNameEscapeQuits() {
		Game game = Play.Start();
		// The middle preview is the current entry, here the ship model, between its two
		// neighbours.
		Assert.Equal("RocherROCHER_E_ROCKET(Clone),ShipModel(Clone),RocherROCHER_0_MEDUSE(Clone)", Previews());
		Hold(KeyCode.LeftArrow, 20);
		// While the carousel is moving no name label is drawn; it appears only after the settling
		// frames below.
		Assert.False(Play.ShowsPart("Name: "));
		Host.Frames(60);
		// Twenty held frames moved the carousel by one entry, not twenty.
		Assert.Equal("ShipModel(Clone),RocherROCHER_0_MEDUSE(Clone),RocherROCHER_1_SMALL(Clone)", Previews());
		Assert.True(Play.Shows("Name: Meduse"));
		Assert.True(Play.Shows("Kills: 0"));
		// With no kills for this enemy, its Life line stays hidden.
		Assert.False(Play.ShowsPart("Life: "));
		// The count is written straight into the data and shows on the next frame, so the labels
		// are rebuilt from gameData every frame.
		game.gameData.nb_kills[(int)Rocher.Type.ROCHER_0_MEDUSE] = 3;
		Host.Frame();
		// Matches are exact, including the two spaces in "FireRate:  0s".
		foreach (string s in new[] { "Kills: 3", "Damages: 0.2", "FireRate:  0s", "Speed: 3", "Life: 2" }) {
			Assert.True(Play.Shows(s), s);
		}
		Hold(KeyCode.RightArrow, 12);
		Host.Frames(60);
		Assert.Equal("RocherROCHER_E_ROCKET(Clone),ShipModel(Clone),RocherROCHER_0_MEDUSE(Clone)", Previews());
		// Two touch-downs on consecutive frames drag from x 300 to 200 before the release.
		Host.TouchDown(new Vector2(300, 400));
		Host.Frame();
		Host.TouchDown(new Vector2(200, 400));
		Host.Frame();
		Host.Release();
		Host.Frames(100);
		// A 100 pixel swipe to the left scrolls several previews on.
		Assert.Equal("RocherROCHER_3_ROCK(Clone),RocherROCHER_4_DONUT(Clone),RocherROCHER_5_REFLECT(Clone)", Previews());
		Assert.True(Play.Shows("Name: Reflect"));

		Assert.True(Play.Shows("Progress: 0.00%"));
		game.gameData.difficulty = GameData.DIFFICULTY.NORMAL;
		game.gameData.niv_level = 3;
		Host.Frame();
		Assert.True(Play.Shows("Normal Mode"));
		// Normal difficulty with three levels gives 3 / 319 = 0.94%.
		Assert.True(Play.Shows("Progress: 0.94%"));
		// One tap to start the streak plus 21 quick ones open the name editor, a "box" TextField.
		TapTitle(22);
		Assert.Contains(Host.LastGui, g => g.Kind == "TextField" && g.Style == "box");
		Host.Type("Zed");
		Host.Frames(30);
		Play.Click("OK");
		Host.Frames(30);
		Assert.Equal("Zed", game.gameData.name);
		Assert.DoesNotContain(Host.LastGui, g => g.Kind == "TextField");
		Assert.True(Play.Shows("Zed"));
		Assert.False(Host.QuitRequested);
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitRequested);
		Assert.Empty(Host.Exceptions);
	}

	// The first tap starts a streak, and 21 more under 0.5 s apart open the editor; a slower tap
	// starts the streak again.
	[Fact]
	public void ASlowTitleTapRestartsTheStreak() {
		Play.Start();
		// Both groups of 21 stop one tap short, and the 30 frames (0.6 s) between them break the
		// streak; the single tap below is the 21st after the second group's first.
		TapTitle(21);
		Host.Frames(30);
		TapTitle(21);
		Assert.DoesNotContain(Host.LastGui, g => g.Kind == "TextField");
		TapTitle(1);
		Assert.Contains(Host.LastGui, g => g.Kind == "TextField");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ProVersionNoAndUnpaidYesReturnToTheMenuWithoutPro() {
		Game game = Play.Start();
		Play.Click("PRO VERSION");
		Host.Frames(30);
		Assert.True(Play.ShowsPart("you can buy\nPro version"));
		// The Pro offer hides the carousel root; both answers below bring it back.
		Assert.False(game.rocherMenu.activeSelf);
		Play.Click("NO");
		Host.Frames(5);
		Assert.True(Play.Shows("PLAY"));
		Assert.True(game.rocherMenu.activeSelf);
		Play.Click("PRO VERSION");
		Host.Frames(30);
		// Billing reports unpaid here, because Play.Start resets it, so YES leaves pro_version
		// false.
		Play.Click("YES");
		Host.Frames(5);
		Assert.False(game.gameData.pro_version);
		Assert.True(Play.Shows("PLAY"));
		Assert.True(game.rocherMenu.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// A paid purchase sets pro, is saved, and asks for a restart (OK quits); the restart asks for no banner.
	[Fact]
	public void PaidPurchaseSetsProSavesItAndAsksForARestart() {
		Game game = Play.Start();
		// The save folder is kept so the restart below reads the same data.
		string dir = Application.persistentDataPath;
		// Must come after Play.Start, which resets billing to unpaid.
		InAppBilling.SetPaidForTests(true);
		Play.Click("PRO VERSION");
		Host.Frames(30);
		Play.Click("YES");
		Host.Frames(30);
		Assert.True(game.gameData.pro_version);
		Assert.True(Play.ShowsPart("Please restart game"));
		Play.Click("OK");
		// OK on the restart notice asks the host to quit.
		Assert.True(Host.QuitRequested);
		// Restarted with pro, the ad scripts ask for no banner.
		game = Play.Start(dir, out string log);
		Assert.DoesNotContain("AdBannerObserver", log);
		Assert.DoesNotContain("AdvertisementHandler", log);
		Assert.True(game.gameData.pro_version);
		Assert.Equal(Color.red, Host.LastGui.First(g => g.Text == "Progress: 0.00%").ContentColor);
		Assert.Empty(Host.Exceptions);
	}
}
