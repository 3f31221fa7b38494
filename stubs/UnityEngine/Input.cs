// Stand-in for Unity 4's Input, KeyCode and PlayerPrefs (UnityEngine): input state set by the host through
// Engine, prefs kept in memory (the host may load and save them to a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Delete, Tab, Return, Escape, Space,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPlus, KeypadMinus, KeypadEnter,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static int joysticks;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return buttons.Contains(name) && !lastButtons.Contains(name); }
		public static bool GetButtonUp(string name) { return !buttons.Contains(name) && lastButtons.Contains(name); }

		public static float GetAxis(string name)
		{
			float v;
			// An axis that was never set gives 0 here. Unity throws for an axis that is not
			// defined in its input settings.
			return axes.TryGetValue(name, out v) ? v : 0f;
		}

		/// <summary>
		/// This gives the same value as GetAxis. In Unity, GetAxis smooths keyboard axes and only
		/// GetAxisRaw skips the smoothing.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }

		public static string[] GetJoystickNames()
		{
			// Names are made up from the count the host sets, such as "Joystick 1", not taken from
			// the devices as in Unity.
			string[] names = new string[joysticks];
			for (int i = 0; i < joysticks; i++)
				names[i] = "Joystick " + (i + 1);
			return names;
		}

		internal static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void SetJoysticks(int count) { joysticks = count; }

		// Down and Up are edges against the previous frame
		internal static void EndFrame()
		{
			lastButtons.Clear();
			lastButtons.UnionWith(buttons);
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
		}

		internal static void Reset()
		{
			buttons.Clear();
			lastButtons.Clear();
			keys.Clear();
			lastKeys.Clear();
			axes.Clear();
			joysticks = 0;
			mousePosition = Vector3.zero;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary and reach disk only when the host calls
		/// Engine.SavePrefs. Unity stores them on the platform by itself.
		/// </summary>
		internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static partial class Engine
	{
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); }
		public static void SetJoysticks(int count) { Input.SetJoysticks(count); }

		// Every PlayerPrefs key and value, a line each: key, type, value
		public static string PrefsText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in PlayerPrefs.values)
				sb.Append(pair.Key).Append('\t').Append(pair.Value is int ? "int" : "string").Append('\t').Append(pair.Value).Append('\n');
			return sb.ToString();
		}

		public static void SavePrefs(string path) { File.WriteAllText(path, PrefsText()); }

		public static void LoadPrefs(string path)
		{
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
					PlayerPrefs.values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
			}
		}
	}
}
