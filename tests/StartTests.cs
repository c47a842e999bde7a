using System.IO;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void StartShowsTheMenuWithItsMusicAndLoadsTheBundledLevels() {
		Game game = Play.Start();
		Assert.Equal(Game.State.MENU, game.state);
		foreach (string b in new[] { "PLAY", "SETTINGS", "HIGH SCORE", "PRO VERSION" }) {
			Assert.True(Play.Shows(b), b);
		}
		AudioSource music = Camera.main.GetComponents<AudioSource>()[0];
		Assert.True(music.isPlaying);
		Assert.Equal(AudioInterface.instance.musiqueMenu, music.clip);
		Assert.True(Level.loaded);
		Assert.StartsWith("#", Level.levels[0]);
		Assert.Empty(Host.Exceptions);
	}

	// Online the levels come from the server and are cached with its version; a restart on the same
	// version reads the cache (a marker put into a cached file shows).
	[Fact]
	public void LevelsComeFromTheServerAreCachedAndReadBackWhenItsVersionIsUnchanged() {
		string dir = Play.NewDataDir();
		using (new Server(2, ServerLevels(21))) {
			Game game = Play.Start(dir);
			Assert.True(Level.loaded);
			Assert.StartsWith("#server", Level.levels[7]);
			Assert.Equal(2, game.gameData.versionLVL);
			string cached = Path.Combine(dir, "level07.txt");
			Assert.Equal(Level.levels[7], File.ReadAllText(cached));
			Assert.Equal(21, Directory.GetFiles(dir, "level??.txt").Length);
			File.WriteAllText(cached, "#marker\n" + Level.levels[7]);
			game = Play.Start(dir);
			Assert.True(Level.loaded);
			Assert.StartsWith("#marker", Level.levels[7]);
			Assert.Equal(2, game.gameData.versionLVL);
		}
		Assert.Empty(Host.Exceptions);
	}

	// A download that fails midway keeps version 0, so the next start downloads all the levels.
	[Fact]
	public void ADownloadThatFailsMidwayIsDoneAgainAtTheNextStart() {
		string dir = Play.NewDataDir();
		using (new Server(2, ServerLevels(5))) {
			Game game = Play.Start(dir);
			Assert.True(Level.loaded);
			Assert.StartsWith("#server", Level.levels[4]);
			Assert.DoesNotContain("#server", Level.levels[5]);
			Assert.Equal(0, game.gameData.versionLVL);
		}
		using (new Server(2, ServerLevels(21))) {
			Game game = Play.Start(dir);
			Assert.StartsWith("#server", Level.levels[20]);
			Assert.Equal(2, game.gameData.versionLVL);
		}
		Assert.Empty(Host.Exceptions);
	}

	// After a cached download: a newer server version downloads again (over the cache), and so does
	// a version that is not a number (saved as 0); offline the cache is preferred to the bundled copy.
	[Theory]
	[InlineData("3", false, 3)]
	[InlineData("new", false, 0)]
	[InlineData(null, true, 0)]
	public void ANewerVersionDownloadsAgainAndOfflineTheCacheIsRead(string version, bool markerKept, int saved) {
		string dir = Play.NewDataDir();
		using (new Server(2)) {
			Play.Start(dir);
		}
		File.WriteAllText(Path.Combine(dir, "level03.txt"), "#marker\n");
		Server server = version != null ? new Server(version) : null;
		try {
			Game game = Play.Start(dir);
			Assert.True(Level.loaded);
			Assert.Equal(markerKept, Level.levels[3].StartsWith("#marker"));
			Assert.Equal(markerKept, File.ReadAllText(Path.Combine(dir, "level03.txt")).StartsWith("#marker"));
			Assert.Equal(saved, game.gameData.versionLVL);
			Assert.StartsWith("#", Level.levels[20]);
		} finally {
			server?.Dispose();
		}
		Assert.Empty(Host.Exceptions);
	}

	// A levels folder for the server: the first n bundled levels, marked.
	static string ServerLevels(int n) {
		string dir = Play.NewDataDir();
		Directory.CreateDirectory(dir);
		for (int i = 0; i < n; i++) {
			string name = "level" + i.ToString("00") + ".txt";
			File.WriteAllText(Path.Combine(dir, name), "#server\n" + File.ReadAllText(Path.Combine(Host.ResourcesPath, name)));
		}
		return dir;
	}
}
