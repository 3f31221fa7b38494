using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew, as the example does: project settings, the asset and the scenes.
/// </summary>
public abstract class GameTest
{
	protected GameTest() : this(false) { }

	protected GameTest(bool cheats)
	{
		Engine.Reset();
		Program.Setup(cheats);
	}

	protected static void Load(int scene)
	{
		Engine.LoadScene(scene);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	// A button held for a few frames, then released
	protected static void Press(string button, int frames = 2)
	{
		Engine.SetButton(button, true);
		Frames(frames);
		Engine.SetButton(button, false);
		Engine.Frame();
	}

	// A button held down for a number of frames, then released
	protected static void Hold(string button, int frames)
	{
		Engine.SetButton(button, true);
		Frames(frames);
		Engine.SetButton(button, false);
	}

	protected static void PressKey(KeyCode key)
	{
		Engine.SetKey(key, true);
		Engine.Frame();
		Engine.SetKey(key, false);
		Engine.Frame();
	}

	protected static T Find<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().First();
	}

	protected static GameObject Named(string name)
	{
		return GameObject.Find(name);
	}
}
