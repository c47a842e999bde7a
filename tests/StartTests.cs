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
}
