// Stand-in for Unity's immediate-mode GUI, headless: each OnGUI runs once a frame, what it shows is
// recorded for the host, and controls return the answers the host gave through Host (a click on a
// button by its text, typed text, a chosen grid option, a slider value), else their current value;
// a password field shows its mask character, one a letter.
// Layout, areas, scroll views, skins, styles and colours pass through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class GUI
	{
		internal static List<string> shown = new List<string>();
		static List<string> showing = new List<string>();
		internal static readonly HashSet<string> clicks = new HashSet<string>(), held = new HashSet<string>();
		static HashSet<string> clicking = new HashSet<string>();
		internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		internal static readonly List<KeyValuePair<string, int>> picks = new List<KeyValuePair<string, int>>();
		internal static readonly Dictionary<int, float> slides = new Dictionary<int, float>();
		static readonly Dictionary<string, int> gridsSeen = new Dictionary<string, int>();
		static int slider;
		static string nextControlName;
		internal static string focused = string.Empty;

		public static GUISkin skin;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;

		internal static void Reset()
		{
			shown = new List<string>();
			showing = new List<string>();
			clicks.Clear();
			held.Clear();
			typed.Clear();
			picks.Clear();
			slides.Clear();
			focused = string.Empty;
		}

		internal static void BeginFrame()
		{
			showing = new List<string>();
			clicking = new HashSet<string>(clicks);
			clicks.Clear();
			gridsSeen.Clear();
			slider = 0;
		}

		// The answers given for this frame are used up by it.
		internal static void EndFrame()
		{
			shown = showing;
			typed.Clear();
			picks.Clear();
			slides.Clear();
		}

		internal static void Show(string text) { showing.Add(text); }

		internal static bool DoButton(string text)
		{
			Show(text);
			// A click answers the first button this frame with that text; Unity goes by where the
			// mouse is.
			return clicking.Remove(text);
		}

		internal static bool DoRepeatButton(string text)
		{
			Show(text);
			return held.Contains(text);
		}

		internal static string DoField(string text, char? mask = null)
		{
			string name = nextControlName ?? string.Empty;
			nextControlName = null;
			string answer;
			if (typed.TryGetValue(name, out answer)) text = answer;
			Show(mask.HasValue ? new string(mask.Value, text.Length) : text);
			return text;
		}

		internal static int DoGrid(int selected, string[] texts)
		{
			int choice = selected;
			foreach (string text in texts.Distinct())
			{
				int seen;
				gridsSeen.TryGetValue(text, out seen);
				if (picks.Contains(new KeyValuePair<string, int>(text, seen))) choice = Array.IndexOf(texts, text);
				gridsSeen[text] = seen + 1;
			}
			if (choice >= 0 && choice < texts.Length) Show(texts[choice]);
			return choice;
		}

		internal static float DoSlider(float value)
		{
			float answer;
			return slides.TryGetValue(slider++, out answer) ? answer : value;
		}

		public static void Label(Rect position, string text) { Show(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Show(text); }
		public static void Box(Rect position, string text) { Show(text); }
		public static void Box(Rect position, string text, GUIStyle style) { Show(text); }
		public static bool Button(Rect position, string text) { return DoButton(text); }
		public static void DrawTexture(Rect position, Texture image) { Show(image.name); }
		public static string TextField(Rect position, string text) { return DoField(text); }
		public static string PasswordField(Rect position, string password, char maskChar) { return DoField(password, maskChar); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return DoGrid(selected, texts); }
		public static void SetNextControlName(string name) { nextControlName = name; }
		public static string GetNameOfFocusedControl() { return focused; }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			// Returns the position it was given, so views never scroll; Unity returns the position
			// after the user scrolls.
			return scrollPosition;
		}

		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Show(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Show(text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Show(text); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Show(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.DoButton(content.text); }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.DoRepeatButton(text); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoGrid(selected, texts); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.DoSlider(value); }
		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// These options carry no value here; Unity's hold the height or expand flag for layout.
		/// </summary>
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// Always at 0,0 with the size asked for; Unity reserves space in the layout and returns
		/// where it lies.
		/// </summary>
		public static Rect GetRect(float width, float height) { return new Rect(0, 0, width, height); }
	}

	public sealed class GUILayoutOption { }

	public sealed class GUISkin : Object { }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			// Copies only the normal text colour; Unity copies the whole style.
			if (other != null) normal.textColor = other.normal.textColor;
		}

		/// <summary>
		/// Gives a fresh default style; Unity looks the name up in the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	[Serializable]
	public class GUIContent
	{
		public string text = string.Empty;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}
}
