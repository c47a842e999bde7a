// Stand-in for the game engine: Screen, Application, SystemInfo, PlayerPrefs, Resources, RenderSettings, Debug, Gizmos and Handheld. Plain, written from the game scripts' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	// 480 x 800 unless the host sets other numbers.
	public static class Screen {
		public static int width { get; set; } = 480;
		public static int height { get; set; } = 800;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application {
		internal static bool quitRequested;

		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "engine-standin-data");
		/// <summary>
		/// Always Android, whatever machine runs it, unlike Unity, which reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string unityVersion { get { return "4.x stand-in"; } }
		/// <summary>
		/// Always "Main", unlike Unity, which gives the name of the scene actually loaded.
		/// </summary>
		public static string loadedLevelName { get { return "Main"; } }

		// The host reads Host.QuitRequested and stops.
		public static void Quit() {
			quitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public static class SystemInfo {
		/// <summary>
		/// Built here from the SHA-1 of the machine name, so every run on one machine gives the
		/// same value.
		/// </summary>
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		/// <summary>
		/// Taken from the memory the .NET runtime reports as available, not from the device's RAM
		/// as in Unity.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	// Kept in memory; Save writes persistentDataPath/PlayerPrefs.txt, one "kind<TAB>key<TAB>value"
	// line a key (kind int, float or string); Host.Reset loads it back.
	public static class PlayerPrefs {
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// Nothing reaches the file unless Save is called; Unity also writes the prefs when the
		/// application quits.
		/// </summary>
		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values) {
				string kind = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Load() {
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), text = Unescape(p[2]);
				if (p[0] == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
				else if (p[0] == "float" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
				else if (p[0] == "string") values[key] = text;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	// Bundled text: <Host.ResourcesPath>/<name>.txt as a TextAsset; null when missing.
	public static class Resources {
		/// <summary>
		/// Loads only TextAssets from &lt;name&gt;.txt; any other type gives null, unlike Unity,
		/// which loads every asset kind from a Resources folder.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) {
			if (systemTypeInstance != typeof(TextAsset)) return null;
			string file = Path.Combine(Host.ResourcesPath, path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class RenderSettings {
		public static Material skybox { get; set; }
	}

	// One line each on standard error.
	public static class Debug {
		public static void Log(object message) { Write("[log] ", message); }
		public static void LogWarning(object message) { Write("[warning] ", message); }
		public static void LogError(object message) { Write("[error] ", message); }

		internal static void Write(string prefix, object message) {
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(prefix + text.Replace("\r", "").Replace("\n", "\\n"));
		}
	}

	// Editor only: nothing to draw here.
	public static class Gizmos {
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public static class Handheld {
		/// <summary>
		/// Only writes a log line; no device vibrates.
		/// </summary>
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}
}
