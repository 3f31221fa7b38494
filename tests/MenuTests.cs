/*
 * Tests for the title, level-selection and level-end scenes. Each test fills PlayerPrefs before
 * Load, because the scenes read them when they start. Input comes from Press and the Engine stub,
 * and results are checked through the loaded level index, the screen text and PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TitleWaitsForStartThenLoadsTheSelection()
	{
		Load(0);
		Frames(150);
		// After 150 frames the title is still scene 0, so it waits for Start.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("PRESS START", Engine.ScreenText());

		Press("Start");
		Assert.Contains("Animator state=Pressed", Engine.ObjectsText("Start"));
		Assert.Contains("Animator state=GlitchHit", Engine.ObjectsText("Glitch"));
		// The load comes between 90 and 110 frames after the press.
		Frames(90);
		Assert.Equal(0, Application.loadedLevel);
		Frames(20);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void SelectionBrowsesWrapsAndLoadsTheLevel()
	{
		PlayerPrefs.SetInt("Version", 1);
		PlayerPrefs.SetInt("StarCount", 12);
		// Each victim has a y or n entry, and each y is drawn as VictimPlain: two for "3" and none
		// for "4".
		PlayerPrefs.SetString("3", "y_n_y_");
		PlayerPrefs.SetString("4", "n_");
		Load(2);
		Frames(2);
		string screen = Engine.ScreenText();
		Assert.Contains("\"LEVEL 1\"", screen);
		Assert.Contains("\"12\"", screen);
		Assert.Equal(2, Count(screen, "texture=VictimPlain"));

		// Left from the first level wraps to the last one; holding steps only once
		Engine.SetAxis("DPad_Horizontal", -1);
		// The axis is held for five frames but moves the selection by one step.
		Frames(5);
		Engine.SetAxis("DPad_Horizontal", 0);
		Frames(1);
		Assert.Contains("\"LEVEL 2\"", Engine.ScreenText());
		Assert.Equal(0, Count(Engine.ScreenText(), "texture=VictimPlain"));
		Press("KeyboardRight");
		Assert.Contains("\"LEVEL 1\"", Engine.ScreenText());

		Engine.SetButton("A", true);
		Frames(1);
		// For one frame "LOADING" is shown, and scene 3 follows.
		Assert.Contains("\"LOADING\"", Engine.ScreenText());
		Frames(1);
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void SelectionResetsAnOldSaveAndQuitsOnEscape()
	{
		// A Version below 1 resets the stars and victim strings, then writes Version 1.
		PlayerPrefs.SetInt("Version", 0);
		PlayerPrefs.SetInt("StarCount", 40);
		PlayerPrefs.SetString("3", "y_y_y_");
		Load(2);
		Assert.Equal(0, PlayerPrefs.GetInt("StarCount"));
		Assert.Equal("n_n_n_", PlayerPrefs.GetString("3"));
		Assert.Equal("n_", PlayerPrefs.GetString("4"));
		Assert.Equal(1, PlayerPrefs.GetInt("Version"));

		PlayerPrefs.SetString("3", "y_y_y_");
		// Shift held with Delete resets the save again.
		Engine.SetKey(KeyCode.LeftShift, true);
		PressKey(KeyCode.Delete);
		Assert.Equal("n_n_n_", PlayerPrefs.GetString("3"));

		PressKey(KeyCode.Escape);
		Assert.True(Engine.Quit);
	}

	[Fact]
	public void LevelEndRevealsTheRescuedVictimsAndGoesOn()
	{
		PlayerPrefs.SetString("PrevLevel", "3");
		PlayerPrefs.SetString("NextLevel", "4");
		PlayerPrefs.SetString("3", "y_n_y_");
		Load(1);
		Frames(60);
		string screen = Engine.ScreenText();
		// Two of three victims rescued is shown as 66%.
		Assert.Contains("\"66%\"", screen);
		Assert.DoesNotContain("CONGRATULATIONS", screen);
		Assert.Equal(2, Count(screen, "texture=VictimPlain"));
		Assert.Contains("clip=VictimNotComplete", Engine.ObjectsText("EndMusic"));

		// No joystick: keyboard mode, where X goes on
		Press("A", 1);
		// A leaves the scene unchanged.
		Assert.Equal(1, Application.loadedLevel);
		Press("X", 1);
		Frames(1);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void LevelEndAfterTheLastLevelCongratulatesAndHidesNext()
	{
		PlayerPrefs.SetString("PrevLevel", "4");
		PlayerPrefs.SetString("NextLevel", "2");
		PlayerPrefs.SetString("4", "y_");
		Load(1);
		Frames(30);
		Assert.Contains("\"CONGRATULATIONS !\"", Engine.ScreenText());
		Assert.Contains("ParticleSystem emission=on", Engine.ObjectsText("FireWork"));
		// An empty text means no Next object exists.
		Assert.Equal("", Engine.ObjectsText("Next"));

		Press("B", 1);
		Frames(1);
		Assert.Equal(4, Application.loadedLevel);
	}

	/// <summary>
	/// The search restarts at i + 1, so overlaps count: "aa" in "aaa" gives 2.
	/// </summary>
	static int Count(string text, string part)
	{
		int count = 0;
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
			count++;
		return count;
	}
}
