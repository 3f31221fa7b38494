using System;
using System.Globalization;
using System.IO;
using UnityEngine;

//====================================================================
// Program
//
// The start: does the Unity player's part (project settings, the GameData
// asset, the scenes by the indexes the code loads) and runs the game on
// typed commands, one a line:
//   frames N              run N frames (50 a second)
//   button NAME 1|0       hold or release an input button (A, B, X, Y, RB, LB,
//                         Back, Start, KeyboardLeft, KeyboardRight, ...)
//   axis NAME VALUE       set an input axis (LeftStick_Horizontal, DPad_Horizontal, ...)
//   key KEYCODE 1|0       hold or release a key (Escape, Delete, LeftShift, M, ...)
//   mouse X Y             move the mouse (screen pixels)
//   joysticks N           plug in N joysticks (0: keyboard mode)
//   screen                what is on screen: GUI draws and texts
//   objects [PREFIX]      the active objects (whose name starts with PREFIX)
//   prefs                 the saved PlayerPrefs
//   # comment
//====================================================================
public static class Program
{
	const string PrefsFile = "playerprefs.txt";

	/// <summary>
	/// The project settings, the asset and its prefabs, and the scenes: 0 title, 1 level end,
	/// 2 level selection, 3 and 4 the levels.
	/// </summary>
	public static void Setup(bool cheats)
	{
		Engine.SetLayers("Collision", "Tile_Collision", "GridCollision", "Tile_GridCollision", "Enemies", "Player",
			"CrossableCols", "Mucus", "Geyser", "AimingAssist", "Zone", "Victim", "Targetable");
		Assets.Create(cheats);
		Level.Prefabs();
		Machinery.Prefabs();
		Engine.AddScene(Menus.Title);
		Engine.AddScene(Menus.LevelEnd);
		Engine.AddScene(Menus.LevelSelection);
		Engine.AddScene(Level.First);
		Engine.AddScene(Level.Second);
	}

	static int Main(string[] args)
	{
		bool cheats = false;
		string file = null;
		foreach (string arg in args)
		{
			if (arg == "--cheats")
				cheats = true;
			else if (file == null && !arg.StartsWith("--"))
				file = arg;
			else
			{
				Console.Error.WriteLine("usage: Example [--cheats] [FILE]");
				return 2;
			}
		}
		TextReader input;
		try
		{
			input = file != null ? new StreamReader(file) : Console.In;
		}
		catch (IOException e)
		{
			Console.Error.WriteLine(e.Message);
			return 1;
		}

		Setup(cheats);
		Engine.LoadPrefs(PrefsFile);
		Engine.SceneLoaded += index => Console.WriteLine("scene " + index + " loaded");
		Engine.LoadScene(0);

		int lineNumber = 0;
		string line;
		while (!Engine.Quit && (line = input.ReadLine()) != null)
		{
			lineNumber++;
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
				Console.WriteLine("line " + lineNumber + ": cannot read \"" + line + "\"");
		}
		if (Engine.Quit)
			Console.WriteLine("quit");

		Engine.SavePrefs(PrefsFile);
		return 0;
	}

	// One command; false when it cannot be read
	static bool Run(string[] words)
	{
		int n;
		float x, y;
		KeyCode key;
		switch (words[0])
		{
			case "frames":
				if (words.Length != 2 || !int.TryParse(words[1], out n) || n < 0)
					return false;
				for (int i = 0; i < n && !Engine.Quit; i++)
					Engine.Frame();
				return true;
			case "button":
				if (words.Length != 3 || !OnOff(words[2]))
					return false;
				Engine.SetButton(words[1], words[2] == "1");
				return true;
			case "axis":
				if (words.Length != 3 || !Number(words[2], out x))
					return false;
				Engine.SetAxis(words[1], x);
				return true;
			case "key":
				if (words.Length != 3 || !OnOff(words[2]) || !Enum.TryParse(words[1], true, out key) || int.TryParse(words[1], out n))
					return false;
				Engine.SetKey(key, words[2] == "1");
				return true;
			case "mouse":
				if (words.Length != 3 || !Number(words[1], out x) || !Number(words[2], out y))
					return false;
				Engine.SetMouse(x, y);
				return true;
			case "joysticks":
				if (words.Length != 2 || !int.TryParse(words[1], out n) || n < 0)
					return false;
				Engine.SetJoysticks(n);
				return true;
			case "screen":
				Console.Write(Engine.ScreenText());
				return words.Length == 1;
			case "objects":
				Console.Write(Engine.ObjectsText(words.Length > 1 ? words[1] : ""));
				return words.Length <= 2;
			case "prefs":
				Console.Write(Engine.PrefsText());
				return words.Length == 1;
		}
		return false;
	}

	static bool OnOff(string word)
	{
		return word == "1" || word == "0";
	}

	static bool Number(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
