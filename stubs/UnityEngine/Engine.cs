// Plain stand-in for the Unity engine (not Unity's code): time, randomness, input, application and logging.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
	}

	// seedable and deterministic: the same seed gives the same sequence
	public static class Random {
		static int seedValue;
		static System.Random rng = new System.Random(0);
		public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector3 insideUnitSphere {
			get {
				Vector3 p;
				do { p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, Mouse0, Mouse1
	}

	// state set by the host (Host.Press, Host.SetAxis) for the frames to come
	public static class Input {
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string key) { return down.Contains(Parse(key)); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		static KeyCode Parse(string key) { return (KeyCode)Enum.Parse(typeof(KeyCode), key.Replace(" ", ""), true); }

		internal static void EndFrame() { down.Clear(); }
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		// settable by the host; scripts read StreamingAssets below it
		public static string dataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity_data");
		public static void LoadLevel(string name) { loadedLevelName = name; Debug.Log("loaded level " + name); Host.LevelLoaded(name); }
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Debug {
		public static void Log(object message) {
			Host.logged.Add("" + message);
			Console.WriteLine(message);
		}
	}

	// editor drawing: nothing is drawn here
	public static class Gizmos {
		public static void DrawWireCube(Vector3 center, Vector3 size) {}
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}
}
