using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player on the first level: moving, the paint gun, paint underfoot, death and respawn.
/// </summary>
public class PlayerTests : GameTest
{
	static PlayerController P { get { return PlayerController.Instance; } }

	// Puts the player there, still, as the game's cheats do, and lets two frames pass
	internal static void Place(float x, float y)
	{
		P.transform.position = new Vector3(x, y, 0f);
		P.Velocity = Vector3.zero;
		PlayerCamera.Instance.InstantFocusTarget();
		Frames(2);
	}

	static PaintBullet[] Shots()
	{
		return Object.FindObjectsOfType<PaintBullet>();
	}

	[Fact]
	public void PlayerRunsJumpsAndRides()
	{
		Load(3);
		Frames(2);
		// Runs, stops when let go
		Place(60f, 0f);
		Engine.SetButton("KeyboardRight", true);
		Frames(15);
		Engine.SetButton("KeyboardRight", false);
		Assert.True(P.transform.position.x > 63f);
		Frames(25);
		float x = P.transform.position.x;
		Frames(5);
		Assert.Equal(x, P.transform.position.x, 1);

		// The step wall stops a run
		Place(77f, 0f);
		Engine.SetButton("KeyboardRight", true);
		Frames(20);
		Engine.SetButton("KeyboardRight", false);
		Assert.Equal(81.5f, P.transform.position.x, 2);
		Assert.Equal(PlayerController.PlayerState.Grounded, P.State);

		// Under a floating block the head bumps
		Place(28f, 0f);
		Engine.SetButton("A", true);
		Frames(13);
		Engine.SetButton("A", false);
		Assert.Equal(PlayerController.PlayerState.Falling, P.State);
		Assert.Equal(4f, P.transform.position.y, 1);

		// A held jump goes up through the crossable platform, and the player lands on it
		Place(94f, 0f);
		Engine.SetButton("A", true);
		float top = 0f;
		for (int i = 0; i < 165; i++)
		{
			Frames(1);
			top = Mathf.Max(top, P.transform.position.y);
		}
		Engine.SetButton("A", false);
		Assert.True(top > 14f);
		Assert.Equal(PlayerController.PlayerState.Grounded, P.State);
		Assert.Equal(6.5f, P.transform.position.y, 2);

		// The moving platform carries the player
		Transform platform = Named("MovingPlatform").transform;
		Place(platform.position.x, 0f);
		float dx = P.transform.position.x - platform.position.x;
		Frames(25);
		Assert.Same(platform, P.transform.parent);
		Assert.True(platform.position.x > 124f);
		Assert.Equal(dx, P.transform.position.x - platform.position.x, 2);
	}

	[Fact]
	public void ChestsGrantPaintsThatTheGunFires()
	{
		Engine.SetJoysticks(1);
		Load(3);
		Frames(2);
		// No target: the reticule is hidden
		Assert.Contains("SpriteRenderer off", Engine.ObjectsText("Reticule"));
		Engine.SetButton("X", true);
		Frames(3);
		Engine.SetButton("X", false);
		Assert.Empty(Shots());

		// The water chest opens; B and Y still fire nothing, X fires water ahead at the weapon's rate
		Place(16f, 0f);
		Assert.Contains("Animator state=ChestOpen_Water", Engine.ObjectsText("Chest"));
		Press("B", 3);
		Press("Y", 3);
		Assert.Empty(Shots());
		Engine.SetButton("X", true);
		Frames(12);
		Engine.SetButton("X", false);
		Assert.Equal(2, Shots().Length);
		Assert.All(Shots(), s => Assert.Equal(PaintBullet.PaintType.Water, s.BulletPaintType));
		Assert.True(Shots().Max(s => s.transform.position.x) > 20f);

		// Aiming up under the bulb locks it: the reticule shows on it
		Place(102f, 0f);
		Engine.SetAxis("LeftStick_Vertical", 1f);
		Frames(2);
		string reticule = Engine.ObjectsText("Reticule");
		Assert.Contains("(102.00, 9.00, 0.00)", reticule);
		Assert.Contains("SpriteRenderer on", reticule);
		Engine.SetAxis("LeftStick_Vertical", 0f);

		// Without a joystick the mouse aims: left of the gun
		Engine.SetJoysticks(0);
		Frames(12);
		Vector3 gun = Camera.main.WorldToScreenPoint(P.GunPivot);
		Engine.SetMouse(gun.x - 300f, gun.y);
		PaintBullet[] before = Shots();
		Press("X", 1);
		Frames(5);
		Assert.True(Shots().Except(before).Single().transform.position.x < 99f);
	}

	[Fact]
	public void StickyWallsHoldAndAreClimbedAndJumpedFrom()
	{
		Engine.SetJoysticks(1);
		Load(3);
		Frames(2);
		Place(16f, 0f);
		Place(74f, 0f);

		// B held, a jump at the step wall paints it and the player sticks
		Place(80f, 0f);
		Engine.SetButton("B", true);
		Engine.SetButton("KeyboardRight", true);
		Engine.SetButton("A", true);
		Frames(8);
		Engine.SetButton("KeyboardRight", false);
		Engine.SetButton("A", false);
		Assert.Equal(PlayerController.PlayerState.StuckToWall, P.State);
		Assert.Equal(81.5f, P.transform.position.x, 2);

		// Up climbs along the paint B lays on the way
		float y = P.transform.position.y;
		Engine.SetAxis("LeftStick_Vertical", 1f);
		Frames(30);
		Engine.SetAxis("LeftStick_Vertical", 0f);
		Engine.SetButton("B", false);
		Assert.Equal(PlayerController.PlayerState.StuckToWall, P.State);
		Assert.True(P.transform.position.y > y + 3f);

		// A jumps off, away from the wall
		Press("A", 3);
		Assert.Equal(PlayerController.PlayerState.Jumping, P.State);
		Assert.True(P.transform.position.x < 81f);
	}

	[Fact]
	public void BouncyWallsAndPaintBounceAndStickyCeilingsHold()
	{
		Engine.SetJoysticks(1);
		Load(3);
		Frames(2);
		Place(16f, 0f);
		Place(74f, 0f);
		Place(138f, 0f);

		// The Bouncy-tagged left wall throws back a player running into it
		Place(-12f, 0f);
		Engine.SetButton("KeyboardLeft", true);
		Frames(14);
		Assert.True(P.Velocity.x > 10f);
		Frames(3);
		Engine.SetButton("KeyboardLeft", false);
		Assert.True(P.transform.position.x > -15.2f);

		// Y while running, aiming down, paints the ground ahead, which bounces the player up
		Place(40f, 0f);
		Engine.SetButton("KeyboardRight", true);
		Frames(10);
		Engine.SetAxis("LeftStick_Vertical", -1f);
		Engine.SetButton("Y", true);
		Frames(2);
		Engine.SetButton("Y", false);
		Engine.SetButton("KeyboardRight", false);
		Engine.SetAxis("LeftStick_Vertical", 0f);
		Assert.Equal(PaintBullet.PaintType.BouncyPaint, GameManager.Instance.GetPaintType(P.transform.position + Vector3.down, 2f, 2f));
		Assert.Equal(PlayerController.PlayerState.GroundBouncing, P.State);
		Frames(5);
		Assert.True(P.transform.position.y > 1f);

		// B held, a jump under a block paints its bottom and the player hangs there, and moves along
		Place(28f, 0f);
		Engine.SetButton("B", true);
		Engine.SetButton("A", true);
		Frames(10);
		Engine.SetButton("A", false);
		Assert.Equal(PlayerController.PlayerState.StuckToCeiling, P.State);
		Engine.SetButton("KeyboardRight", true);
		Frames(10);
		Assert.Equal(PlayerController.PlayerState.StuckToCeiling, P.State);
		Assert.True(P.transform.position.x > 28.4f);

		// A jump with the stick straight down drops the player straight down
		Engine.SetButton("KeyboardRight", false);
		Frames(2);
		float x = P.transform.position.x;
		Engine.SetAxis("LeftStick_Vertical", -1f);
		Frames(1);
		Press("A");
		Engine.SetAxis("LeftStick_Vertical", 0f);
		Frames(5);
		Assert.Equal(PlayerController.PlayerState.Falling, P.State);
		Assert.InRange(P.transform.position.x, x - 0.05f, x + 0.05f);
	}

	[Fact]
	public void BackKillsAndTheLevelRestartsAtTheCheckpoint()
	{
		Load(3);
		Frames(50);
		PaintTests.Paint(28f, 7f, PaintBullet.PaintType.StickyPaint);
		Place(40f, 0f);
		Press("Back", 1);
		Assert.Equal(PlayerController.PlayerState.Dead, P.State);
		Assert.Equal(40, Shots().Count(s => s.BulletPaintType == PaintBullet.PaintType.Blood));
		Frames(23);
		Assert.DoesNotContain("texture=Fade", Engine.ScreenText());
		Frames(3);
		Assert.Contains("texture=Fade", Engine.ScreenText());
		Frames(25);
		Assert.Equal(new Vector3(2f, 0f, 0f), P.transform.position);
		Assert.Equal(PlayerController.PlayerState.Grounded, P.State);
		Assert.Null(GameManager.Instance.GetOverlay(Named("BasicBlock")));
		Assert.Empty(Shots());
	}

	[Fact]
	public void DeadlyBlocksAntiWaterAndLeavingTheLevelKill()
	{
		Load(3);
		Frames(2);
		Place(58f, 8f);
		Assert.Equal(PlayerController.PlayerState.Dead, P.State);

		Load(3);
		Frames(2);
		PaintTests.Paint(40f, -1f, PaintBullet.PaintType.AntiWater);
		Place(40f, 0f);
		Assert.Equal(PlayerController.PlayerState.Dead, P.State);

		// The anti-water PaintCanon's shots paint the ground before the Exit: walking on it kills
		Load(3);
		Frames(2);
		Place(402f, 0f);
		Frames(150);
		Assert.Equal(PaintBullet.PaintType.AntiWater, GameManager.Instance.GetPaintType(new Vector3(408f, 0f, 0f), 10f, 0.25f));
		Hold("KeyboardRight", 10);
		Assert.Equal(PlayerController.PlayerState.Dead, P.State);
		Assert.InRange(P.transform.position.x, 402f, 404f);

		Load(3);
		Frames(2);
		Place(-30f, 0f);
		Frames(22);
		Assert.NotEqual(PlayerController.PlayerState.Dead, P.State);
		Frames(4);
		Assert.Equal(PlayerController.PlayerState.Dead, P.State);
	}

	[Fact]
	public void HeldFireKeepsTheRateAndOneShotWeaponsRefuseIt()
	{
		Engine.SetJoysticks(1);
		Load(3);
		Frames(2);
		Place(16f, 0f);
		SauceMachine gun = P.TheSauceMachine;
		Engine.SetButton("X", true);
		Frames(23);
		Assert.Equal(3, Shots().Length);
		Assert.False(gun.CanShoot(false));

		gun.oneShot = true;
		Frames(30);
		Assert.Equal(3, Shots().Length);
		Assert.False(gun.CanShoot(true));
		Assert.True(gun.CanShoot(false));
	}
}
