// The start: does the engine host's part. It builds the scene, then runs frames and reads typed
// commands from standard input, one a line:
//   wait N | click TEXT | tap X Y | type TEXT | key NAME | touch X Y [X2 Y2] | release | screen | quit
// Coordinates are screen pixels from the top left, as `screen` prints them (480 x 800).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "spaceshooter");
		Host.Reset(data);
		StartScene.Build();
		Host.Frame();

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', 2);
			string rest = w.Length > 1 ? w[1] : string.Empty;
			switch (w[0]) {
				case "wait": Host.Frames(int.Parse(rest)); break;
				case "click":
					if (!Host.Click(rest)) Console.WriteLine("no button \"" + rest + "\"");
					break;
				case "tap": float[] p = Numbers(rest); Host.Tap(p[0], p[1]); Host.Frame(); break;
				case "type": Host.Type(rest); Host.Frame(); break;
				case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Host.Frame(); break;
				case "touch":
					float[] t = Numbers(rest);
					Host.TouchDown(t.Length >= 4 ? new[] { new Vector2(t[0], t[1]), new Vector2(t[2], t[3]) } : new[] { new Vector2(t[0], t[1]) });
					Host.Frame();
					break;
				case "release": Host.Release(); Host.Frame(); break;
				case "screen": Console.WriteLine(Host.Screen()); Console.WriteLine("--"); break;
				case "quit": return 0;
				case "": break;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		return 0;
	}

	static float[] Numbers(string s) {
		return Array.ConvertAll(s.Split(' ', StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, CultureInfo.InvariantCulture));
	}
}
