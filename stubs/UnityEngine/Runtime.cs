// Plain stand-in for the Unity engine, written from this game's calls: Time, Input, PlayerPrefs, Resources, Application, Screen, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; private set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		internal static void Reset() { timeScale = 1; }
		/// <summary>
		/// deltaTime here is fixedDeltaTime times timeScale on every frame, not the measured frame
		/// time that Unity reports.
		/// </summary>
		internal static void BeginFrame() { deltaTime = fixedDeltaTime * timeScale; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		Joystick4Button19 = 429
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
		static float mouseX, mouseY, nextMouseX, nextMouseY;

		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); tapped.Clear(); nextMouseX = nextMouseY = 0; }
		/// <summary>Host: the key goes down at the next frame (and, for a tap, up at the one after).</summary>
		public static void HostKey(KeyCode key, bool isDown, bool tap = false)
		{
			if (isDown) { nextDown.Add(key); if (tap) tapped.Add(key); }
			else nextUp.Add(key);
		}
		public static void HostMouse(float dx, float dy) { nextMouseX = dx; nextMouseY = dy; }

		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(nextDown); up = new HashSet<KeyCode>(nextUp);
			nextDown.Clear(); nextUp.Clear();
			held.UnionWith(down); held.ExceptWith(up);
			mouseX = nextMouseX; mouseY = nextMouseY; nextMouseX = nextMouseY = 0;
		}
		internal static void EndFrame() { nextUp.UnionWith(tapped); tapped.Clear(); }

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
		/// <summary>
		/// Only the two mouse axes give values in this stub and any other name gives 0, where Unity
		/// throws for an axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axis) { return axis == "Mouse X" ? mouseX : axis == "Mouse Y" ? mouseY : 0; }
		/// <summary>
		/// Always empty in this stub; Unity lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		internal static void Reset() { prefs = null; }
		static Dictionary<string, object> All()
		{
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, object>();
			if (!File.Exists(UnityPlayer.PrefsPath)) return prefs;
			foreach (string line in File.ReadAllLines(UnityPlayer.PrefsPath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else prefs[key] = v;
			}
			return prefs;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		static T Get<T>(string key, T def) { object v; return All().TryGetValue(key, out v) && v is T ? (T)v : def; }

		public static int GetInt(string key, int def = 0) { return Get(key, def); }
		public static float GetFloat(string key, float def = 0) { return Get(key, def); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string def) { return Get(key, def); }
		public static void SetInt(string key, int v) { All()[key] = v; }
		public static void SetFloat(string key, float v) { All()[key] = v; }
		public static void SetString(string key, string v) { All()[key] = v; }
		public static bool HasKey(string key) { return All().ContainsKey(key); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in All())
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(UnityPlayer.PrefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(UnityPlayer.PrefsPath, sb.ToString());
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			// Only a TextAsset loads here, from a file in a Resources folder beside the program;
			// Unity's Resources.Load returns assets of any type.
			if (type != typeof(TextAsset) || !Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, path + ".*"))
				return new TextAsset { name = path, text = new UTF8Encoding(false).GetString(File.ReadAllBytes(file)) };
			return null;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return UnityPlayer.LoadedLevel; } }
		public static bool isWebPlayer { get { return UnityPlayer.WebPlayer; } }
		public static void LoadLevel(int level) { UnityPlayer.pendingLevel = level; }
		public static void Quit() { UnityPlayer.Out.WriteLine("Application.Quit"); UnityPlayer.Quit(); }
		/// <summary>
		/// These only write a line to UnityPlayer.Out in this stub; Unity opens the URL or calls
		/// into the hosting web page.
		/// </summary>
		public static void OpenURL(string url) { UnityPlayer.Out.WriteLine("OpenURL: " + url); }
		public static void ExternalEval(string script) { UnityPlayer.Out.WriteLine("ExternalEval: " + script); }
		public static void ExternalCall(string function, params object[] args)
		{
			string[] a = Array.ConvertAll(args, x => x is string ? "'" + x + "'" : Convert.ToString(x, CultureInfo.InvariantCulture));
			UnityPlayer.Out.WriteLine("ExternalCall: " + function + "(" + string.Join(", ", a) + ")");
		}
	}

	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;
		public static bool lockCursor;
		internal static void Reset() { width = 1024; height = 768; fullScreen = false; lockCursor = false; }
		public static Resolution[] resolutions
		{
			get
			{
				int[] s = { 800, 600, 1024, 768, 1280, 720, 1280, 1024, 1920, 1080 };
				Resolution[] r = new Resolution[s.Length / 2];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = s[2 * i], height = s[2 * i + 1] };
				return r;
			}
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true in this stub; Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message, Object context = null) { UnityPlayer.Out.WriteLine("Log: " + message); }
		public static void LogWarning(object message, Object context = null) { UnityPlayer.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message, Object context = null) { UnityPlayer.Out.WriteLine("Error: " + message); }
	}
}
