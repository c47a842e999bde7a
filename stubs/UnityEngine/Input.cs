// Stand-in for the game engine: Time, Input (keys and touches fed by the host), Touch, TouchPhase and KeyCode. Plain, written from the game scripts' calls.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		// Simulated: each frame is one fixed step of 0.02 s.
		public static float time { get { return (float)Scene.time; } }
		public static float deltaTime { get { return Scene.Step; } }
		public static float fixedDeltaTime { get { return Scene.Step; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; internal set; }
		// Pixels, origin at the bottom left of the screen.
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	// Values as in the engine, so names parse and print the same.
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	// The host's calls change the state at once; the state moves on at the end of each frame:
	// keys are released, Began and Moved touches become Stationary, Ended ones go away.
	public static class Input {
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		internal static void Press(KeyCode key) { keys.Add(key); }

		// Positions in bottom-left pixels; finger i is the i-th position.
		internal static void Fingers(Vector2[] positions) {
			List<Touch> next = new List<Touch>();
			for (int i = 0; i < positions.Length; i++) {
				Touch t = new Touch { fingerId = i, position = positions[i], phase = TouchPhase.Began };
				int old = touches.FindIndex(o => o.fingerId == i && o.phase != TouchPhase.Ended && o.phase != TouchPhase.Canceled);
				if (old >= 0 && touches[old].phase != TouchPhase.Began) {
					t.deltaPosition = positions[i] - touches[old].position;
					t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				}
				next.Add(t);
			}
			foreach (Touch o in touches) {
				if (o.fingerId >= positions.Length && o.phase != TouchPhase.Ended) {
					Touch t = o;
					t.phase = TouchPhase.Ended;
					t.deltaPosition = Vector2.zero;
					next.Add(t);
				}
			}
			touches.Clear();
			touches.AddRange(next);
		}

		internal static void Release() {
			for (int i = 0; i < touches.Count; i++) {
				Touch t = touches[i];
				t.phase = TouchPhase.Ended;
				t.deltaPosition = Vector2.zero;
				touches[i] = t;
			}
		}

		internal static void EndFrame() {
			keys.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++) {
				Touch t = touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touches[i] = t;
			}
		}

		internal static void Clear() {
			keys.Clear();
			touches.Clear();
		}
	}
}
