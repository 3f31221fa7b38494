using UnityEngine;

//====================================================================
// Menus
//
// The menu scenes: 0 the title, 1 the level end, 2 the level selection.
// Text is shown by TextMeshes, icons and the star total by the scripts'
// OnGUI.
//====================================================================
public static class Menus
{
	// The levels of the selection, scenes 3 and 4, and their victims
	public static readonly string[] LevelNames = { "LEVEL 1", "LEVEL 2" };
	public static readonly int[] VictimCounts = { 3, 1 };

	/// <summary>
	/// Scene 0: "PRESS START"; Start plays the pressed prompt and the glitch, then loads the
	/// level selection.
	/// </summary>
	public static void Title()
	{
		MainCamera();
		Gamepads(Assets.GD);
		GameObject content = Build.Obj("Content", Vector3.zero, null);
		Build.SpriteOf(Build.Child(content, "Logo", new Vector3(0f, 2f, 0f)), 8f, 3f);
		GameObject start = Build.Child(content, "Start", new Vector3(0f, -3f, 0f), typeof(TextMesh), typeof(ClipCurves));
		start.GetComponent<TextMesh>().fontSize = 40;
		Build.Anim(start, null, Build.Clip("PressMe", 0.1f, false, Build.Event(0f, "CurveText", "PRESS START")),
			Build.Clip("Pressed", 0.1f, false, Build.Event(0f, "CurveText", "START !")),
			Build.Clip("PressedEnter", 0.1f, false, Build.Event(0f, "CurveText", "ENTER !")));

		global::Title title = Build.Obj("Title", Vector3.zero, null).AddComponent<global::Title>();
		title.start = start;
		title.content = content;
		title.nextScene = 2;
		title.glitch = ((GameObject)Object.Instantiate(Assets.GD.MenuGlitch)).GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Scene 1: the victims rescued in the level just left, the percentage and the star total;
	/// A (X on the keyboard) next level, B replay, Y or Escape the level selection.
	/// </summary>
	public static void LevelEnd()
	{
		MainCamera();
		GameObject manager = Build.Obj("GameManager", Vector3.zero, null);
		GameManager game = manager.AddComponent<GameManager>();
		game.gameData = Assets.GD;
		game.checkPoints = new Checkpoint[0];
		manager.AddComponent<GameGUI>();
		manager.AddComponent<MusicManager>();
		manager.AddComponent<GamepadManager>();

		GameObject buttons = Build.Obj("Buttons", new Vector3(0f, -4.5f, 0f), null);
		GameObject next = Assets.Prompt(buttons, "Next", new Vector3(-6f, 0f, 0f), "X: NEXT LEVEL", "A: NEXT LEVEL").gameObject;
		Assets.Prompt(buttons, "Replay", Vector3.zero, "B: REPLAY", "B: REPLAY");
		Assets.Prompt(buttons, "Menu", new Vector3(6f, 0f, 0f), "ESC: MENU", "Y: MENU");

		GameObject music = Build.Obj("EndMusic", Vector3.zero, null, typeof(AudioSource));
		music.audio.enabled = false;
		GameObject fireWork = Build.Obj("FireWork", new Vector3(0f, 3f, 0f), null);
		Build.Particles(fireWork, 2f, 1f).playOnAwake = false;

		global::LevelEnd end = Build.Obj("LevelEnd", Vector3.zero, null).AddComponent<global::LevelEnd>();
		end.plainIcon = Assets.PlainIcon;
		end.emptyIcon = Assets.EmptyIcon;
		end.scoreTxt = Text("Score", new Vector3(0f, -2f, 0f), "", 80);
		end.title = Text("LevelEndTitle", new Vector3(0f, 3.5f, 0f), "LEVEL COMPLETE", 60);
		end.next = next;
		end.toHide = buttons;
		end.iconsYPos = 0.2f;
		end.fireWork = fireWork.particleSystem;
		end.victimObject = Assets.MenuVictim;
		end.music = music.audio;
	}

	/// <summary>
	/// Scene 2: the level's name, its victims' icons and the star total; left and right browse,
	/// A or Start loads the level, Y or Escape quits.
	/// </summary>
	public static void LevelSelection()
	{
		MainCamera();
		Gamepads(Assets.GD);
		GameObject hud = Build.Obj("Hud", Vector3.zero, null);
		global::LevelSelection selection = Build.Obj("LevelSelection", Vector3.zero, null).AddComponent<global::LevelSelection>();
		selection.indexOffset = 3;
		selection.plainIcon = Assets.PlainIcon;
		selection.emptyIcon = Assets.EmptyIcon;
		selection.levelTxt = Text("LevelName", new Vector3(0f, -2f, 0f), "", 80);
		selection.buttonA = Assets.Prompt(hud, "ButtonA", new Vector3(0f, -4.5f, 0f), "ENTER: PLAY", "A: PLAY");
		selection.left = Arrow(hud, "Left", -8f, "<");
		selection.right = Arrow(hud, "Right", 8f, ">");
		selection.toHide = hud;
		selection.iconsYPos = 0.2f;
		selection.levelNames = LevelNames;
		selection.victimCounts = VictimCounts;
		selection.victimObject = Assets.MenuVictim;
		selection.gameData = Assets.GD;
	}

	static void MainCamera()
	{
		GameObject go = Build.Obj("Main Camera", new Vector3(0f, 0f, -10f), null, typeof(Camera), typeof(AudioListener));
		go.tag = "MainCamera";
	}

	// The menus have no GameManager, so the GamepadManager is given the asset
	static void Gamepads(GameData gameData)
	{
		Build.Obj("GamepadManager", Vector3.zero, null).AddComponent<GamepadManager>().gameData = gameData;
	}

	static TextMesh Text(string name, Vector3 position, string text, int size)
	{
		TextMesh mesh = Build.Obj(name, position, null, typeof(TextMesh)).GetComponent<TextMesh>();
		mesh.text = text;
		mesh.fontSize = size;
		return mesh;
	}

	// A browsing arrow, which blobs when used
	static Animator Arrow(GameObject parent, string name, float x, string text)
	{
		GameObject go = Build.Child(parent, name, new Vector3(x, -2f, 0f), typeof(TextMesh));
		go.GetComponent<TextMesh>().text = text;
		go.GetComponent<TextMesh>().fontSize = 80;
		return Build.Anim(go, "Idle", Build.Clip("Idle", 1f, true), Build.Clip("Blob", 0.3f, false));
	}
}
