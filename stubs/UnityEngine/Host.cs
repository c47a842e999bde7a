// Stand-in for the game engine: Host, what the start program and the tests use to drive the engine (frames, input, GUI records). Plain, written from the game scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		// Where Resources.Load finds <name>.txt.
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Drops every object (scene and prefabs), coroutines, pending destroys, input and GUI
		// records; time 0, screen 480 x 800, Random.seed 1; PlayerPrefs loaded from the path.
		public static void Reset(string persistentDataPath) {
			Scene.Reset();
			Input.Clear();
			GUI.Clear();
			RenderSettings.skybox = null;
			UnityEngine.Screen.width = 480;
			UnityEngine.Screen.height = 800;
			Random.seed = 1;
			Application.quitRequested = false;
			Application.persistentDataPath = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Load();
		}

		// Makes go and its children a prefab: no messages, no contacts, not found by tag. Call it
		// before adding scripts, since a script added to a live active object wakes at once.
		public static void MakeAsset(GameObject go) { Scene.MarkAsset(go); }

		public static void Frame() { Scene.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Scene.Frame(); }

		public static bool QuitRequested { get { return Application.quitRequested; } }

		// Exceptions thrown by scripts (logged and skipped, as the engine does), since the last Reset.
		public static List<Exception> Exceptions { get { return Scene.exceptions; } }

		// A click (top-left GUI pixels) for the next OnGUI pass: the first Button under it gets it.
		public static void Tap(float x, float y) { GUI.click = new Vector2(x, y); }

		// Clicks the Button drawn with this text in the next OnGUI pass (wherever a sliding button
		// has got to), then runs a frame; false if the last pass drew no such button.
		public static bool Click(string text) {
			string want = (text ?? "").Trim();
			if (!GUI.last.Any(r => r.Kind == "Button" && r.Text.Trim() == want)) return false;
			GUI.clickText = want;
			Frame();
			return true;
		}

		// The next TextField drawn returns this text (cut to its maximum length).
		public static void Type(string text) { GUI.typed = text ?? ""; }

		// GetKey and GetKeyDown are true for the next frame.
		public static void PressKey(KeyCode key) { Input.Press(key); }

		// Fingers at these top-left GUI pixels: new ones Began, then Stationary, or Moved when this
		// is called again with other positions.
		public static void TouchDown(params Vector2[] fingers) {
			Vector2[] p = new Vector2[fingers.Length];
			for (int i = 0; i < fingers.Length; i++) p[i] = new Vector2(fingers[i].x, UnityEngine.Screen.height - fingers[i].y);
			Input.Fingers(p);
		}

		// Every finger Ended for one frame, then none.
		public static void Release() { Input.Release(); }

		public static List<GuiRecord> LastGui { get { return GUI.last; } }

		// The last pass, a line a record; faint labels (GUI.color alpha under 0.5, the trails of
		// sliding buttons) are left out.
		public static string Screen() {
			IEnumerable<GuiRecord> shown = GUI.last.Where(r => !(r.Kind == "Label" && r.Color.a < 0.5f));
			return string.Join("\n", shown.Select(r => r.ToString()));
		}

		// Live scene objects, active or not (prefabs left out).
		public static IEnumerable<GameObject> Objects {
			get { return Scene.objects.Where(g => !g.destroyed && !g.asset).ToList(); }
		}
	}
}
