using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What the level tests share: placing the player, walking, and reading the screen and objects.
/// </summary>
public abstract class LevelTest : GameTest
{
	protected LevelTest(bool cheats) : base(cheats) { }

	protected static Vector3 PlayerAt
	{
		get { return PlayerController.Instance.transform.position; }
	}

	// Puts the player on the ground at x, as the cheats do, then walks right for a few frames
	protected static void WalkFrom(float x, int frames = 15)
	{
		PlayerController.Instance.transform.position = new Vector3(x, 0f, 0f);
		Frames(1);
		Hold("KeyboardRight", frames);
	}

	// The water chest, then a water shot up at the bulb: its core hands the hit to the bulb
	protected static void ShootBulb()
	{
		WalkFrom(14f, 10);
		Frames(15);
		PlayerController.Instance.transform.position = new Vector3(102f, 0f, 0f);
		Engine.SetJoysticks(1);
		Engine.SetAxis("LeftStick_Vertical", 1f);
		Frames(5);
		Press("X", 3);
		Engine.SetAxis("LeftStick_Vertical", 0f);
		Frames(10);
	}

	protected static void Die()
	{
		Press("Back", 1);
		Frames(55);
	}

	// The line of Engine.ObjectsText of the object of that name standing at x
	protected static string Line(string name, float x)
	{
		string start = name + " (" + x.ToString("0.00", CultureInfo.InvariantCulture) + ",";
		return Engine.ObjectsText(name).Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";
	}

	// The star total shown on screen, or -1 when hidden
	protected static int Score()
	{
		string screen = Engine.ScreenText();
		int i = screen.IndexOf("texture=StarIcon \"");
		if (i < 0)
			return -1;
		i += "texture=StarIcon \"".Length;
		return int.Parse(screen.Substring(i, screen.IndexOf('"', i) - i));
	}

	// The level's music layers (then its effect sources)
	protected static AudioSource Layer(int index)
	{
		return GameObject.Find("Music").GetComponents<AudioSource>()[index];
	}

	protected static float CameraRightEdge()
	{
		Camera cam = Camera.main;
		return cam.ViewportToWorldPoint(new Vector3(1f, 0f, -cam.transform.position.z)).x;
	}
}

public class LevelTests : LevelTest
{
	public LevelTests() : base(false) { }

	[Fact]
	public void CheckpointShowsItsMessageAndBecomesTheRespawnPoint()
	{
		Load(3);
		Frames(5);
		// The first checkpoint, where the player starts, raises its flag and flickers its message
		Assert.Contains("\"PAINT YOUR WAY OUT !\"", Engine.ScreenText());
		Assert.Contains("Animator state=CheckpointAppear", Line("CheckpointVisual(Clone)", 2f));
		Assert.Contains("clip=CheckpointActivation", Line("Checkpoint", 2f));
		Frames(10);
		Assert.DoesNotContain("PAINT YOUR WAY OUT", Engine.ScreenText());

		// The middle one, walked into: its flag's ball bursts stars as its appearance plays
		int stars = Score();
		WalkFrom(148f);
		Assert.Contains("Animator state=CheckpointAppear", Line("CheckpointVisual(Clone)", 152f));
		Assert.Contains("collider off", Line("Checkpoint", 152f));
		Frames(50);
		Assert.True(Score() > stars);
		Die();
		Assert.Equal(new Vector3(152f, 0f, 0f), PlayerAt);
	}

	[Fact]
	public void BulbStarsAreCollectedAndLostOnDeath()
	{
		PlayerPrefs.SetInt("StarCount", 5);
		Load(3);
		Frames(2);
		Assert.Equal(5, Score());
		ShootBulb();
		Assert.Contains("SpriteRenderer off", Line("Bulb", 102f));

		// The stars fly, home in on the player and count; the total grows as it changes
		int before = Score();
		bool grew = false;
		for (int i = 0; i < 80; i++)
		{
			Frames(1);
			grew |= Score() > before && !Engine.ScreenText().Contains("size=50");
		}
		Assert.True(grew);

		// Back to the checkpoint's score on death; the total hides 3 s after its last change
		Die();
		Assert.Equal(5, Score());
		Assert.Contains("SpriteRenderer on", Line("Bulb", 102f));
		Frames(160);
		Assert.Equal(-1, Score());

		// Dying before any checkpoint goes back to the saved total
		Load(3);
		PlayerController.Instance.transform.position = new Vector3(22f, 0f, 0f);
		Frames(2);
		Die();
		Assert.Equal(5, Score());
	}

	[Fact]
	public void VictimRescuedBlinksGivesStarsAndIsSavedAtTheExit()
	{
		Load(3);
		Frames(100);
		int stars = Score();
		WalkFrom(63f, 10);
		Assert.Contains("Animator state=Thanks", Line("Victim", 66f));
		string[] icons = new string[10];
		for (int i = 0; i < icons.Length; i++)
		{
			Frames(1);
			icons[i] = Engine.ScreenText().Split('\n').First(l => l.StartsWith("Label (10, 10,"));
		}
		Assert.Contains(icons, l => l.Contains("texture=VictimPlain"));
		Assert.Contains(icons, l => l.Contains("texture=VictimEmpty"));
		Frames(80);
		Assert.True(Score() > stars);

		// Its own checkpoint was validated: the player comes back next to it
		Die();
		Assert.Equal(new Vector3(66f, 0f, 0f), PlayerAt);
		WalkFrom(416f, 10);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("y_n_n_", PlayerPrefs.GetString("3"));
	}

	[Fact]
	public void ExitSavesAndLoadsTheLevelEndAndNextLevelZoneLoadsTheNextScene()
	{
		Load(3);
		Frames(100);
		int stars = Score();
		// A jump held into the Exit does not go on past the level end
		Engine.SetJoysticks(1);
		Engine.SetButton("A", true);
		WalkFrom(416f, 10);
		Frames(30);
		Assert.Equal(1, Application.loadedLevel);
		Engine.SetButton("A", false);
		Assert.Equal("3", PlayerPrefs.GetString("PrevLevel"));
		Assert.Equal("4", PlayerPrefs.GetString("NextLevel"));
		Assert.Equal("n_n_n_", PlayerPrefs.GetString("3"));
		Assert.Equal(stars, PlayerPrefs.GetInt("StarCount"));

		// On the ledge, the zone fades the screen out at once, then loads the next scene
		Load(3);
		Frames(5);
		PlayerController.Instance.transform.position = new Vector3(397f, 10f, 0f);
		Frames(1);
		Assert.Contains("texture=Fade RGBA(1.00, 1.00, 1.00, 1.00)", Engine.ScreenText());
		Assert.Equal(3, Application.loadedLevel);
		Frames(1);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void TriggersRevealThePromptOpenTheDoorAndResetOnDeath()
	{
		Load(3);
		Frames(5);
		Assert.Contains("MeshRenderer off", Line("JumpPrompt", 10f));
		WalkFrom(5f, 12);
		Assert.Contains("\"JUMP !\"", Engine.ScreenText());
		Assert.Contains("Animator state=Appear", Line("JumpPrompt", 10f));

		WalkFrom(102f, 10);
		Assert.Equal("", Engine.ObjectsText("Door"));

		Die();
		Assert.Contains("collider on", Engine.ObjectsText("Door"));
		Assert.Contains("MeshRenderer off", Line("JumpPrompt", 10f));
	}

	[Fact]
	public void CameraFollowsKeepsInItsZonesAndFocusesAtOnceOnRespawn()
	{
		Load(3);
		Frames(5);
		// Closer than the scene's camera, as the zone asks, its left edge at the level's origin
		Assert.Equal(-18f, Camera.main.transform.position.z, 2);
		Assert.Equal(0f, Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 18f)).x, 1);

		// Over the bug zone, the end zone outranks the machinery's zone it overlaps, whichever side
		// the player comes from: farther back, looking ahead and higher (short stays: no bug yet)
		foreach (float x in new[] { 340f, 355f, 390f, 355f })
		{
			PlayerController.Instance.transform.position = new Vector3(x, 0f, 0f);
			Frames(10);
			Assert.Equal(x == 340f ? -18f : -22f, PlayerCamera.Instance.TargetDistance);
			Assert.Equal(x == 340f ? new Vector2(0f, 3f) : new Vector2(2f, 5f), PlayerCamera.Instance.TargetOffset);
		}
		Frames(70);
		Assert.Equal(-22f, Camera.main.transform.position.z, 1);
		Assert.Equal(357f, Camera.main.transform.position.x, 0);

		WalkFrom(40f, 60);
		Assert.InRange(Camera.main.transform.position.x, PlayerAt.x - 3f, PlayerAt.x + 3f);

		// The end zone keeps the camera's right edge at the level's end
		PlayerController.Instance.transform.position = new Vector3(424f, 0f, 0f);
		Frames(100);
		Assert.Equal(430f, CameraRightEdge(), 1);
		Assert.True(Camera.main.transform.position.x < 420f);

		Die();
		Assert.InRange(Camera.main.transform.position.x, 18f, 19f);
	}

	[Fact]
	public void MusicLayerFadesInFollowsDeathAndMutes()
	{
		Load(3);
		Frames(5);
		Assert.True(Layer(0).isPlaying);
		Assert.Equal("LevelMusic", Layer(0).clip.name);
		Assert.False(Layer(1).isPlaying);

		// The fade trigger brings the drums in over 2 s
		WalkFrom(18f, 15);
		Assert.Equal("LevelMusicDrums", Layer(1).clip.name);
		float volume = Layer(1).volume;
		Frames(25);
		Assert.Equal(volume + 0.25f, Layer(1).volume, 2);

		// Death bends the pitch down; the reset restores the checkpoint's music, without drums
		Press("Back", 1);
		Frames(25);
		Assert.Equal(0.5f, Layer(0).pitch, 1);
		Frames(30);
		Assert.False(Layer(1).isPlaying);
		Assert.Equal(0f, Layer(1).volume);
		Assert.True(Layer(0).isPlaying);
		Assert.Equal(1f, Layer(0).volume);

		PressKey(KeyCode.M);
		Assert.Equal(0f, AudioListener.volume);
		PressKey(KeyCode.M);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void InputModeFollowsTheJoysticks()
	{
		Load(3);
		Frames(2);
		Assert.True(Assets.GD.KeyboardMode);
		WalkFrom(5f, 12);
		WalkFrom(14f, 10);
		Assert.True(Screen.showCursor);

		Engine.SetJoysticks(1);
		Frames(1);
		Assert.False(Assets.GD.KeyboardMode);
		Assert.False(Screen.showCursor);
		Assert.Contains("\"A: JUMP\"", Engine.ScreenText());

		Engine.SetJoysticks(0);
		Frames(1);
		Assert.True(Screen.showCursor);
		Assert.Contains("\"SPACE: JUMP\"", Engine.ScreenText());
	}
}

public class CheatTests : LevelTest
{
	public CheatTests() : base(true) { }

	[Fact]
	public void PauseStopsTimeFadesTheMusicAndYLeaves()
	{
		Load(3);
		Frames(5);
		Press("Start");
		Engine.SetButton("KeyboardRight", true);
		Frames(25);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(2f, PlayerAt.x);
		Assert.Equal(0.1f, AudioListener.volume, 2);

		Press("Start");
		Frames(25);
		Assert.True(PlayerAt.x > 2f);
		Assert.Equal(1f, AudioListener.volume, 2);
		Engine.SetButton("KeyboardRight", false);

		Press("Start");
		Press("Y", 5);
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(Engine.Quit);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("3", PlayerPrefs.GetString("PrevLevel"));
	}

	[Fact]
	public void CheatsJumpBetweenCheckpointsRescueFlyAndGoToTheExit()
	{
		Load(3);
		Frames(5);
		// Right on the DPad, once per push, to the next checkpoint; keypad minus back
		Engine.SetAxis("DPad_Horizontal", 1f);
		Frames(5);
		Engine.SetAxis("DPad_Horizontal", 0f);
		Frames(1);
		Assert.Equal(new Vector3(152f, 0f, 0f), PlayerAt);
		PressKey(KeyCode.KeypadMinus);
		Assert.Equal(new Vector3(2f, 0f, 0f), PlayerAt);

		Engine.SetKey(KeyCode.V, true);
		PressKey(KeyCode.Keypad8);
		Assert.Equal(3, Engine.ScreenText().Split("texture=VictimPlain").Length - 1);
		PressKey(KeyCode.Keypad2);
		Assert.Equal(3, Engine.ScreenText().Split("texture=VictimEmpty").Length - 1);
		Engine.SetKey(KeyCode.V, false);

		// Flying up with RB held, through nothing and without falling
		Engine.SetButton("RB", true);
		Hold("KeyboardUp", 10);
		Frames(10);
		Assert.InRange(PlayerAt.y, 8f, 11f);
		Engine.SetButton("RB", false);

		PressKey(KeyCode.C);
		Assert.Equal(1, Application.loadedLevel);
	}
}
