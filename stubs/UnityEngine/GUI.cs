// Plain stand-in for the Unity engine, written from this game's calls: GUI and GUILayout record each control of a frame's OnGUI
// in a numbered screen list; a control named by a host command acts in the next frame (Button true, Toggle flips, values set).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIStyle { }
	public class GUISkin { public GUIStyle box = new GUIStyle(); }
	public class GUIContent { public string text; public GUIContent(string text, string tooltip) { this.text = text; } }
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public class Control { public string Kind, Text, Value; }
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		static List<Control> drawing = new List<Control>();
		/// <summary>The controls of the last OnGUI pass, in drawing order.</summary>
		public static List<Control> Shown = new List<Control>();
		static int actIndex = -1;
		static string actValue;

		internal static void Reset() { Shown = new List<Control>(); drawing = new List<Control>(); actIndex = -1; }
		/// <summary>Host: control n of the screen list acts in the next frame (value null: a click).</summary>
		public static void HostAct(int n, string value) { actIndex = n; actValue = value; }
		internal static void BeginFrame() { drawing = new List<Control>(); color = Color.white; }
		internal static void EndFrame() { Shown = drawing; actIndex = -1; }

		internal static bool Draw(string kind, string text, string value, out string act)
		{
			act = null;
			drawing.Add(new Control { Kind = kind, Text = text, Value = value });
			if (drawing.Count - 1 != actIndex) return false;
			act = actValue;
			actIndex = -1;
			return true;
		}

		public static void Label(Rect r, string text) { string a; Draw("label", text, null, out a); }
		/// <summary>
		/// In this stub BeginGroup and EndGroup do nothing, so controls inside are neither offset
		/// nor clipped by the Rect, unlike Unity's groups.
		/// </summary>
		public static void BeginGroup(Rect r, GUIStyle style) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		/// <summary>
		/// In this stub Width returns an empty option, so no control's width is fixed; Unity's
		/// option sets it.
		/// </summary>
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		/// <summary>
		/// This stub returns the scroll position unchanged, whereas Unity returns the position the
		/// user has scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }

		public static void Label(string text, params GUILayoutOption[] o) { string a; GUI.Draw("label", text, null, out a); }
		public static bool Button(string text, params GUILayoutOption[] o) { string a; return GUI.Draw("button", text, null, out a) && a == null; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o)
		{
			string a;
			return GUI.Draw("toggle", text, value ? "on" : "off", out a) && a == null ? !value : value;
		}
		public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o)
		{
			string a; float v;
			if (GUI.Draw("slider", null, value.ToString("0.###", CultureInfo.InvariantCulture) + " (" + min.ToString(CultureInfo.InvariantCulture) + ".." + max.ToString(CultureInfo.InvariantCulture) + ")", out a)
				&& float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return Mathf.Clamp(v, min, max);
			return value;
		}
		public static string TextField(string text, params GUILayoutOption[] o)
		{
			string a;
			return GUI.Draw("textfield", null, text, out a) && a != null ? a : text;
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] o)
		{
			string a; int v;
			if (GUI.Draw("selectiongrid", string.Join(" | ", texts), selected + " (" + texts[Math.Max(0, Math.Min(selected, texts.Length - 1))] + ")", out a)
				&& int.TryParse(a, out v) && v >= 0 && v < texts.Length) return v;
			return selected;
		}
	}
}
