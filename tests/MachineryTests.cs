using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The enemies and the level machinery of scene 3 (example/Machinery.cs), each tried alone by a
/// player placed next to it, as the cheats place them.
/// </summary>
public class MachineryTests : GameTest
{
	static PlayerController Player { get { return PlayerController.Instance; } }

	static bool Dead { get { return Player.State == PlayerController.PlayerState.Dead; } }

	// The first level, the player standing at x on the machinery's ground
	static void LevelAt(float x, float y = 0f)
	{
		Load(3);
		Frames(2);
		Place(x, y);
	}

	// The first level with more built into it, loaded as scene 5
	static void LevelWith(System.Action more)
	{
		Engine.AddScene(() =>
		{
			Level.First();
			more();
		});
		Load(5);
		Frames(2);
	}

	static void Place(float x, float y = 0f)
	{
		Player.transform.position = new Vector3(x, y, 0f);
		PlayerCamera.Instance.InstantFocusTarget();
	}

	// What the chests grant
	static void Powers()
	{
		Player.TheSauceMachine.water = true;
		Player.TheSauceMachine.stickyPaint = true;
		Player.TheSauceMachine.bouncyPaint = true;
	}

	// Keyboard mode: the mouse over a point of the world
	static void AimAt(Vector3 point)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(point);
		Engine.SetMouse(screen.x, screen.y);
		Engine.Frame();
	}

	// The line of the active object of that name
	static string Show(string name)
	{
		return Engine.ObjectsText(name).Split('\n').FirstOrDefault(line => line.StartsWith(name + " ")) ?? "";
	}

	// Active objects whose name starts with prefix
	static int Count(string prefix)
	{
		return Engine.ObjectsText(prefix).Split('\n').Length - 1;
	}

	static Vector3 At(string name)
	{
		return Named(name).transform.position;
	}

	static PaintBullet.PaintType PaintAt(float x, float y)
	{
		return GameManager.Instance.GetPaintType(new Vector3(x, y, 0f), 1f, 1f);
	}

	//====================================================================
	// Enemies
	//====================================================================

	[Fact]
	public void GoombaseWakesChargesAlongTheGroundAndEatsThePlayer()
	{
		LevelAt(165f);
		Goombase goombase = Find<Goombase>();
		Assert.Equal(Goombase.State.Sleeping, goombase.CurrentState);
		Assert.Contains("SpriteRenderer off", Engine.ObjectsText("Surprise"));

		Frames(3);
		Assert.Equal(Goombase.State.Aiming, goombase.CurrentState);
		Assert.Contains("SpriteRenderer on", Engine.ObjectsText("Surprise"));
		Frames(57);
		Assert.Equal(Goombase.State.Charging, goombase.CurrentState);
		Assert.True(At("Goombase").x < 170f);
		Frames(40);
		Assert.True(Dead);
		Assert.Equal(Goombase.State.Eating, goombase.CurrentState);
	}

	[Fact]
	public void GoombaseDiesChargingIntoTheSawWithBloodAndStars()
	{
		// The player beyond the saw, which the Goombase cannot pass under
		LevelAt(185f);
		Frames(60);
		Goombase goombase = Find<Goombase>();
		Assert.Equal(Goombase.State.Charging, goombase.CurrentState);
		int stars = Count("Star(");
		Frames(20);
		Assert.Equal(Goombase.State.Dead, goombase.CurrentState);
		Assert.False(goombase.renderer.enabled);
		Assert.False(goombase.collider.enabled);
		Assert.Equal(stars + 10, Count("Star("));
		// The blood bursts from where it died
		Assert.Contains(Object.FindObjectsOfType<PaintBullet>(), drop => drop.BulletPaintType == PaintBullet.PaintType.Blood && drop.transform.position.x > 150f);
		Assert.False(Dead);
	}

	[Fact]
	public void PaintShakesTheGoombaseAndItSticksToTheBareFence()
	{
		// Outside its pen, on the same ground: fences do not hide the player
		Engine.SetJoysticks(1);
		LevelAt(157f);
		Powers();
		Frames(28);
		int stars = Count("Star(");
		Press("X");
		Frames(20);
		Goombase goombase = Find<Goombase>();
		Assert.Equal(Goombase.State.Shaking, goombase.CurrentState);
		Assert.Equal(stars + 1, Count("Star("));

		Frames(165);
		Assert.Equal(Goombase.State.StuckOnWall, goombase.CurrentState);
		Assert.Equal("Fence", goombase.transform.parent.name);
		Assert.False(Dead);

		// Water frees it: it shakes off the fence, stops short of the saw, then aims and charges again
		Press("X");
		Frames(20);
		Assert.Equal(Goombase.State.Shaking, goombase.CurrentState);
		Assert.Null(goombase.transform.parent);
		Frames(35);
		Assert.Equal(Goombase.State.Aiming, goombase.CurrentState);
		Assert.InRange(At("Goombase").x, 163f, 175f);
		Frames(70);
		Assert.Equal(Goombase.State.Charging, goombase.CurrentState);

		// Painted bouncy, the fence throws it back each time it charges into it
		Press("Back");
		Frames(52);
		Place(157f);
		Frames(28);
		Press("Y");
		Frames(190);
		Assert.Equal(Goombase.State.Charging, goombase.CurrentState);
		float[] xs = new float[6];
		for (int i = 0; i < xs.Length; i++)
		{
			Frames(1);
			xs[i] = At("Goombase").x;
		}
		Assert.Contains(xs, x => x > 162f);
		Assert.Contains(xs, x => x < 162f);
	}

	[Fact]
	public void FonceurAimsChargesWithItsPlatformAndEatsThePlayer()
	{
		LevelAt(207f);
		Frames(3);
		Assert.Contains("Animator state=Aim", Engine.ObjectsText("Fonceur"));
		Frames(55);
		Assert.Contains("Animator state=Charge", Engine.ObjectsText("Fonceur"));
		Assert.True(At("Fonceur").x < 215f);
		Assert.Equal(At("PlatformPivot"), At("FonceurPlatform(Clone)"));
		Frames(25);
		Assert.True(Dead);
		Assert.Contains("Animator state=Eat", Engine.ObjectsText("Fonceur"));
	}

	[Fact]
	public void FonceurJumpedOverIsStunnedByTheFenceAndHarmless()
	{
		LevelAt(207f);
		Frames(60);
		Hold("A", 6);
		Frames(30);
		Assert.Contains("Animator state=Choc", Engine.ObjectsText("Fonceur"));
		float x = At("Fonceur").x;
		Assert.InRange(x, 205.5f, 207f);
		Assert.False(Dead);

		// Stunned, it stays and does not eat a player touching it
		Place(206f);
		Frames(10);
		Assert.False(Dead);
		Assert.Equal(x, At("Fonceur").x);
	}

	[Fact]
	public void CrawlerGoesRoundItsBlockAndSetsOffAgainAfterAReset()
	{
		// Set off right along the underside of the block x 250..254, y 5..7
		Load(3);
		Frames(62);
		Vector3 p = At("Crawler");
		Assert.Equal(254f, p.x, 2);
		Assert.InRange(p.y, 5.2f, 6.8f);
		Frames(30);
		p = At("Crawler");
		Assert.Equal(7f, p.y, 2);
		Assert.InRange(p.x, 250.2f, 253.8f);

		Press("Back");
		Frames(52);
		Assert.Equal(PlayerController.PlayerState.Grounded, Player.State);
		float x = At("Crawler").x;
		Assert.InRange(x, 251f, 251.2f);
		Frames(10);
		Assert.Equal(x + 0.6f, At("Crawler").x, 2);
		Assert.Equal(5f, At("Crawler").y, 2);

		// Off the end of a ledge too thin for its corner probe to meet, it goes straight on
		LevelWith(() =>
		{
			Build.Block("ThinLedge", 500f, 5f, 4f, 0.5f, "Basic", "Collision");
			GameObject go = Build.Obj("ThinCrawler", new Vector3(501f, 4.6f, 0f), "Enemies");
			Build.Sphere(go, 0.4f, true);
			go.AddComponent<SurfaceFollower>().Direction = Vector3.right;
		});
		Frames(100);
		Assert.InRange(At("ThinCrawler").x, 502.5f, 503.5f);
	}

	[Fact]
	public void BuzzSawHumsAndKillsThePlayerWhoJumpsIntoIt()
	{
		LevelAt(178f);
		Assert.Contains("clip=BuzzsawLoop volume=1 pitch=1 loop playing", Engine.ObjectsText("BuzzSaw"));
		Frames(10);
		Assert.False(Dead);
		Hold("A", 10);
		Assert.True(Dead);
	}

	[Fact]
	public void LaserSwitchTurnsTheLaserOffUntilAResetAndTheLaserKills()
	{
		// Jumping into the switch on the way
		LevelAt(226f);
		Engine.SetButton("KeyboardRight", true);
		Hold("A", 10);
		Frames(30);
		Engine.SetButton("KeyboardRight", false);
		Assert.Contains("Animator state=Off", Engine.ObjectsText("LaserObjects"));
		Assert.True(Player.transform.position.x > 232f);
		Assert.False(Dead);

		Press("Back");
		Frames(52);
		Assert.Contains("Animator state=On", Engine.ObjectsText("LaserObjects"));
		Place(226f);
		Hold("KeyboardRight", 20);
		Assert.True(Dead);
		Assert.InRange(Player.transform.position.x, 229.5f, 230.5f);
	}

	[Fact]
	public void BigLaserWakesOnlyWhenSomethingStaysInIt()
	{
		// Walked through, it stays asleep
		LevelAt(234f);
		Hold("KeyboardRight", 20);
		Frames(20);
		Assert.True(Player.transform.position.x > 239f);
		Assert.Contains("Animator state=Sleep", Engine.ObjectsText("BigLaserObjects"));

		Place(237f);
		Frames(20);
		Assert.Contains("Animator state=Sleep", Engine.ObjectsText("BigLaserObjects"));
		Assert.False(Dead);
		Frames(10);
		Assert.Contains("Animator state=OnBig", Engine.ObjectsText("BigLaserObjects"));
		Assert.True(Dead);
		Frames(52);
		Assert.Contains("Animator state=Sleep", Engine.ObjectsText("BigLaserObjects"));
	}

	[Fact]
	public void ZoneKillTilesShowTheirOpenBordersAndKill()
	{
		LevelAt(240f);
		// Only the tops and bottoms: the tiles touch each other and the ground at their sides
		Assert.Equal(6, Count("KillTileBorder"));
		Assert.Equal(3, Engine.ObjectsText("KillTileBorder").Split('\n').Count(line => line.Contains(", 0.00, 0.00)")));
		Hold("KeyboardRight", 20);
		Assert.True(Dead);
		Assert.InRange(Player.transform.position.x, 241.5f, 243f);
	}

	[Fact]
	public void FireIsPutOutByPaintButStickyAndRelightsAfterItsDelay()
	{
		Engine.SetJoysticks(1);
		LevelAt(262f);
		Powers();
		Frames(2);
		Press("B");
		Frames(10);
		Assert.Contains("emission=on", Show("Fire"));
		Press("X");
		Frames(10);
		Assert.Contains("emission=off", Show("Fire"));
		Assert.Contains("collider off", Show("Fire"));

		// Out, it lets the player through
		Engine.SetAxis("LeftStick_Horizontal", 1f);
		Frames(30);
		Engine.SetAxis("LeftStick_Horizontal", 0f);
		Assert.True(Player.transform.position.x > 270f);
		Assert.False(Dead);
		Frames(90);
		Assert.Contains("emission=off", Show("Fire"));
		Frames(35);
		Assert.Contains("emission=on", Show("Fire"));
		Assert.Contains("collider on", Show("Fire"));
		Engine.SetAxis("LeftStick_Horizontal", -1f);
		Frames(20);
		Assert.True(Dead);
	}

	[Fact]
	public void BugSpawnerSpawnsBugsThatPaintKillsAndAShotStopsIt()
	{
		LevelAt(362f);
		Powers();
		Frames(103);
		Assert.Equal(1, Count("MutantBug"));
		Assert.Contains("layer=" + LayerMask.NameToLayer("Enemies"), Engine.ObjectsText("MutantBug"));

		// It comes down the line from the spawner: a shot along it meets it, then the spawner
		int stars = Count("Star(");
		AimAt(At("BugSpawner"));
		Press("X");
		Frames(10);
		Assert.Equal(0, Count("MutantBug"));
		Assert.Equal(stars + 1, Count("Star("));
		// Once its star has fallen out of the way
		Frames(40);
		AimAt(At("BugSpawner"));
		Press("X");
		Frames(60);
		Assert.Equal(0, Count("MutantBug"));
		Assert.False(Dead);
	}

	[Fact]
	public void BugsSleepInTheNookUpToTheZoneMaximumThenKillOnTouch()
	{
		LevelAt(355f);
		Frames(410);
		Assert.Equal(3, Count("MutantBug"));
		Assert.True(Object.FindObjectsOfType<MutantBug>().All(bug => bug.transform.position == At("BugSpawner")));
		Assert.False(Dead);

		Place(365f);
		Frames(85);
		Assert.True(Dead);
	}

	//====================================================================
	// Mucus
	//====================================================================

	[Fact]
	public void MucusSpawnersFillAndTheMucusKillsBouncesOrLetsThePlayerSwim()
	{
		// The deadly spawner pours while the player is near; its laser dissolves the blobs crossing it
		LevelAt(284f);
		Assert.Equal(0, Count("DeadlyMucus("));
		Frames(140);
		Assert.InRange(Count("DeadlyMucus("), 3, 8);
		Assert.Contains("collider off", Engine.ObjectsText("DeadlyMucus("));
		foreach (Mucus blob in Object.FindObjectsOfType<Mucus>().Where(m => m.tag == "Deadly" && m.collider.enabled))
			Assert.True(Mathf.Abs(blob.transform.position.x - 289.6f) > 0.6f);
		Hold("KeyboardRight", 40);
		Assert.True(Dead);

		// The area spawners fill their pools again on the reset
		Frames(52);
		Assert.Equal(18, Count("StickyMucus"));
		Assert.Equal(18, Count("BouncyMucus"));
		Place(299.5f, 4f);
		Frames(30);
		Assert.Equal(PlayerController.PlayerState.GroundBouncing, Player.State);
		Place(279.5f);
		Frames(2);
		Assert.Equal(PlayerController.PlayerState.Swimming, Player.State);
		// Swimming out of the pool's side, the player falls to the ground and runs again
		Place(275.8f);
		Hold("KeyboardLeft", 36);
		Assert.Equal(PlayerController.PlayerState.Falling, Player.State);
		Frames(20);
		Assert.Equal(PlayerController.PlayerState.Grounded, Player.State);

		// A spawner nested under the deadly one pours into its group, under its cap
		Transform spawner = Named("DeadlyMucusSpawner").transform;
		PaintTests.InFrame(() => ((GameObject)Object.Instantiate(spawner.gameObject)).transform.parent = spawner);
		Place(284f);
		Frames(300);
		Assert.InRange(Blobs("Deadly"), 3, 8);
	}

	[Fact]
	public void MatchingPaintMultipliesMucusUpToItsCapAndWaterKillsIt()
	{
		Engine.SetJoysticks(1);
		LevelAt(273f);
		Powers();
		Frames(2);
		Press("Y");
		Frames(10);
		Assert.Equal(18, Blobs("Sticky"));
		Press("B");
		Frames(10);
		Assert.Equal(19, Blobs("Sticky"));

		// Held, a blob a shot up to the pool's cap of 50, then the oldest fades for each new one
		Hold("B", 360);
		Frames(10);
		Assert.Equal(50, Blobs("Sticky"));
		Assert.DoesNotContain(Object.FindObjectsOfType<Mucus>(), m => m.collider.enabled && m.transform.position == new Vector3(277f, 2.5f, 0f));
		Assert.True(Count("StickyMucus") > 50);
		Press("X");
		Frames(10);
		Assert.True(Blobs("Sticky") < 48);
	}

	// Mucus blobs of that tag that still collide
	static int Blobs(string tag)
	{
		return Object.FindObjectsOfType<Mucus>().Count(m => m.tag == tag && m.collider.enabled);
	}

	//====================================================================
	// Geysers
	//====================================================================

	[Fact]
	public void GeysersKillOrOnceSwitchedOnWashTheGroundAndLift()
	{
		Engine.SetJoysticks(1);
		LevelAt(304f);
		Engine.SetAxis("LeftStick_Horizontal", 1f);
		Frames(20);
		Engine.SetAxis("LeftStick_Horizontal", 0f);
		Assert.True(Dead);
		Assert.InRange(Player.transform.position.x, 304.5f, 306.5f);
		Frames(52);

		// Sticky paint by the water geyser's foot lies there while it is off
		Place(316.5f);
		Powers();
		Frames(2);
		Engine.SetAxis("LeftStick_Vertical", -1f);
		Press("B");
		Engine.SetAxis("LeftStick_Vertical", 0f);
		Frames(30);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, PaintAt(316.6f, 0f));

		// Its switch turns it on: it washes the ground around its foot and lifts the player
		Place(311f);
		Frames(40);
		Assert.Contains("collider on", Engine.ObjectsText("WaterTrunc"));
		Assert.Equal(PaintBullet.PaintType.None, PaintAt(316.6f, 0f));
		Engine.SetAxis("LeftStick_Horizontal", 1f);
		Frames(14);
		Engine.SetAxis("LeftStick_Horizontal", 0f);
		Frames(6);
		Assert.Equal(PlayerController.PlayerState.OnGeyser, Player.State);
		Assert.True(Player.transform.position.y > 5f);
		// The first climb stops at the summit, where the player bobs
		Frames(40);
		Assert.Equal(PlayerController.PlayerState.OnGeyser, Player.State);
		Assert.InRange(Player.transform.position.y, 7.5f, 9.5f);

		// One with no ground within its reach still stands, its column as long as that reach
		PaintTests.InFrame(() =>
		{
			Geyser high = (Geyser)Object.Instantiate(Find<Geyser>(), new Vector3(330f, 80f, 0f), Quaternion.identity);
			high.collisionPlane = new GameObject("HighPlane").transform;
		});
		Frames(2);
		Assert.Contains("DeadlyTrunc(Clone) (330.00, 30.00", Engine.ObjectsText("DeadlyTrunc"));
	}

	[Fact]
	public void GeyserSummitBobsThePlayerUntilTheyJumpOff()
	{
		LevelAt(311f);
		Frames(5);
		Place(315f, 13f);
		// Half a bob apart, still there
		Frames(60);
		Assert.Equal(PlayerController.PlayerState.OnGeyser, Player.State);
		Assert.InRange(Player.transform.position.y, 9f, 10f);
		Frames(25);
		Assert.Equal(PlayerController.PlayerState.OnGeyser, Player.State);
		Assert.InRange(Player.transform.position.y, 9f, 10f);

		Hold("A", 5);
		Frames(15);
		Assert.Equal(PlayerController.PlayerState.Jumping, Player.State);
		Assert.True(Player.transform.position.y > 12f);
	}

	//====================================================================
	// Level machinery
	//====================================================================

	[Fact]
	public void PaintCanonWaitsForItsTriggerAndFiresWhileNearSweeping()
	{
		LevelAt(336f);
		Frames(30);
		Assert.Equal(0, Count("PaintBullet_Canon"));
		Transform canon = Named("PaintCanon").transform;
		Vector3 start = canon.right;
		Assert.Equal(0f, Vector3.Angle(start, new Vector3(5f, -9f, 0f)), 1);

		Hold("KeyboardLeft", 10);
		Frames(40);
		Assert.True(Count("PaintBullet_Canon") > 0);
		Frames(60);
		Assert.Equal(0f, Vector3.Angle(canon.right, new Vector3(-5f, -9f, 0f)), 0);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, PaintAt(343f, 0f));

		// Out of its reach, it holds its fire
		Place(322f);
		Frames(60);
		Assert.Equal(0, Count("PaintBullet_Canon"));

		// Its other children stay where they are as it turns
		LevelWith(() =>
		{
			GameObject other = Machinery.PaintCanon(500f, 9f, PaintBullet.PaintType.StickyPaint).gameObject;
			Build.Child(other, "CanonLamp", Vector3.up);
			Build.Child(other, "CanonBell", Vector3.down);
		});
		Assert.Null(Named("CanonLamp").transform.parent);
		Assert.Null(Named("CanonBell").transform.parent);
	}

	[Fact]
	public void PaintSpawnerPaintsItsCeilingWhenNearAndDripsDrops()
	{
		Load(3);
		Frames(2);
		Assert.Equal(PaintBullet.PaintType.None, PaintAt(324f, 6f));
		// Near enough, clear of the drops
		Place(316.5f);
		Frames(2);
		Assert.Equal(PaintBullet.PaintType.BouncyPaint, PaintAt(320f, 6f));
		Assert.Equal(PaintBullet.PaintType.BouncyPaint, PaintAt(328f, 6f));
		Frames(150);
		Assert.Contains(Enumerable.Range(319, 10), x => PaintAt(x, 0f) == PaintBullet.PaintType.BouncyPaint);
	}

	[Fact]
	public void MoulinSpinsWhenShotDropsItsStarsAndRaisesItsLift()
	{
		LevelAt(341f);
		Powers();
		Frames(2);
		for (int i = 0; i < 4; i++)
		{
			AimAt(At("Moulin"));
			Press("X");
			Frames(8);
		}
		// Hopping just over the rising lift, the player is overtaken by it, then caught once the
		// hop ends: a crossable lift lets a player who rose from under it through, unless it rises
		// (FastMovingObject); it carries them up
		Place(350f, At("MoulinLift").y + 0.3f);
		Player.Velocity = new Vector3(0f, 3f, 0f);
		Frames(100);
		Assert.Equal(6.5f, At("MoulinLift").y, 1);
		Assert.Same(Named("MoulinLift").transform, Player.transform.parent);
		Assert.Equal(6.75f, Player.transform.position.y, 2);
		Assert.Equal(31, Find<StarManager>().CurrentScore);
		Assert.Contains("color=RGBA(1.00, 1.00, 1.00, 1.00)", Show("Moulin"));
	}

	[Fact]
	public void TweenLineMovesTheSawToItsMarkAndBack()
	{
		Load(3);
		Frames(75);
		Assert.Equal(7f, At("MovingSaw").y, 2);
		Frames(75);
		Assert.Equal(1f, At("MovingSaw").y, 2);
	}

	[Fact]
	public void DecorationsAreSetUpAtStartAndTheHumQuietsAway()
	{
		Load(3);
		Frames(2);
		GameObject sign = Named("Sign");
		Assert.Equal("Background", sign.renderer.sortingLayerName);
		Assert.Equal(-5, sign.renderer.sortingOrder);
		Assert.Contains("Animator state=Glow", Engine.ObjectsText("Sign"));
		Assert.Null(Named("PresetGroup"));
		Assert.Null(Named("PresetBlock"));

		AudioSource hum = Named("MachineHum").audio;
		Assert.Equal(255, hum.priority);
		Place(213f);
		Frames(1);
		Assert.Equal(100, hum.priority);
	}
}
