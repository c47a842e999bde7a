// Test helpers: start the game as the start program joins it, drive it like a player, and run the
// server stand-in behind http_proxy.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play {
	public static string NewDataDir() {
		return Path.Combine(Path.GetTempPath(), "shooter-tests", Guid.NewGuid().ToString("N"));
	}

	// A fresh start with its own saved data.
	public static Game Start() {
		return Start(NewDataDir());
	}

	// A start (or restart) on the given saved data: the scripts' static state is what a new process has.
	public static Game Start(string dataDir) {
		GUIInterface.ClearCurrent();
		Level.loaded = false;
		Level.levels = new string[21];
		AudioInterface.instance = null;
		Game.explodeDispose = 0;
		InAppBilling.SetPaidForTests(false);
		Host.Reset(dataDir);
		Game game = StartScene.Build();
		Host.Frames(30);
		return game;
	}

	// A start on the given saved data, with what it logged (the engine's log goes to standard error).
	public static Game Start(string dataDir, out string log) {
		TextWriter error = Console.Error;
		StringWriter writer = new StringWriter();
		Console.SetError(writer);
		try {
			return Start(dataDir);
		} finally {
			Console.SetError(error);
			log = writer.ToString();
		}
	}

	public static void Click(string text) {
		Assert.True(Host.Click(text), "no button \"" + text + "\" on screen:\n" + Host.Screen());
	}

	public static bool Shows(string text) {
		return Host.LastGui.Any(r => r.Text == text);
	}

	public static bool ShowsPart(string part) {
		return Host.LastGui.Any(r => r.Text != null && r.Text.Contains(part));
	}

	// PLAY, a name and NORMAL: the tutorial (level 0) is running.
	public static Game NewPlayer(string name = "Ann") {
		Game game = Start();
		Click("PLAY");
		Host.Frames(5);
		Host.Type(name);
		Host.Frames(5);
		Click("NORMAL");
		Host.Frames(5);
		return game;
	}

	// Runs frames until the condition holds; false if it never does within max frames.
	public static bool RunUntil(Func<bool> done, int max) {
		for (int i = 0; i < max; i++) {
			if (done()) {
				return true;
			}
			Host.Frame();
		}
		return done();
	}

	public static IEnumerable<GameObject> Tagged(string tag) {
		return Host.Objects.Where(o => o.activeInHierarchy && o.tag == tag);
	}
}

// The server stand-in on a free port (levels from the given folder, else the bundled ones), with
// http_proxy pointing at it while it runs.
public sealed class Server : IDisposable {
	private readonly Process process;
	private readonly List<string> output = new List<string>();
	private readonly ManualResetEventSlim listening = new ManualResetEventSlim();

	public Server(object version = null, string levels = null) {
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "stubs", "server.py"))) {
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		ProcessStartInfo info = new ProcessStartInfo("python3", "stubs/server.py --port 0 --version " + (version ?? 1)
			+ (levels == null ? "" : " --levels " + levels));
		info.WorkingDirectory = dir;
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		process = Process.Start(info);
		string address = null;
		process.OutputDataReceived += (s, e) => {
			if (e.Data == null) return;
			if (address == null && e.Data.StartsWith("listening ")) {
				address = e.Data.Substring("listening ".Length);
				listening.Set();
			} else {
				lock (output) output.Add(e.Data);
			}
		};
		process.BeginOutputReadLine();
		Assert.True(listening.Wait(10000), "server did not start");
		Environment.SetEnvironmentVariable("http_proxy", "http://" + address);
	}

	public List<string> Output() {
		Thread.Sleep(300);
		lock (output) return new List<string>(output);
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("http_proxy", null);
		process.Kill();
		process.WaitForExit();
	}
}
