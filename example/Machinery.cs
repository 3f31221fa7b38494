using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using static Build;

//====================================================================
// Machinery
//
// The enemies and the level machinery of scene 3, between x 150 and 370,
// on their own ground (top at y = 0), each with room around it to be
// reached and tried alone by a player walking right.
//====================================================================
public static class Machinery
{
	// Prefabs the actors instantiate that the GameData does not hold
	static GameObject bug, fonceurPlatform, paintSign;

	/// <summary>
	/// The bug a BugSpawner spawns, the platform a Fonceur carries and the sign a PaintSpawner shows.
	/// </summary>
	public static void Prefabs()
	{
		// Shots have no body, so the bug has one (kinematic) to meet them; MutantBug puts it on
		// the Enemies layer in Start
		bug = Obj("MutantBug", Vector3.zero, null);
		SpriteOf(bug, 1f, 1f);
		Sphere(bug, 0.5f, true);
		Body(bug, true, false);
		bug.AddComponent<MutantBug>();

		fonceurPlatform = global::Build.Block("FonceurPlatform", 0f, 0f, 3f, 0.5f, "Wood", "Collision");

		paintSign = Obj("PaintSign", Vector3.zero, null);
		Particles(paintSign, 0.5f, 0.8f);
	}

	/// <summary>
	/// Scene 3's enemies and machinery. Where each actor stands (x, y):
	///   sign with SortingLayerAndOrder 155, 4; PresetGroup 156, 8 (removes itself at start);
	///   Goombase 171, 0 in a pen of fences at 160 and 196 (crossable: the player walks through
	///   them, enemies do not), its zone x 154..199 (y 0..10), a BuzzSaw hanging at 178, 3.1;
	///   Fonceur 215, 0.1 (its platform on its back, top at y 2.95) in a pen of fences at 203 and
	///   223; LoopingSound hum 213, 8;
	///   laser switch 228 (x 226..230, y 1.5..6: jump into it); Laser 231 (on) and big Laser 237
	///   (asleep), each from a block at y 8..10 (a pillar on it up to 18) down to the ground;
	///   ZoneKill tiles x 242..248 (the ground there); SurfaceFollower crawling round a block
	///   252, 6 (x 250..254, y 5..7); BuzzSaw 259 going between y 1 and 7 (TweenLine);
	///   Fire 268, 0 under a ceiling x 263..273 from y 4;
	///   mucus pools between fences 3 high: sticky x 276..283 (MucusAreaSpawner), deadly x
	///   286..293 (MucusSpawner 289, 8, its zone x 282..297, a MucusLaser 289.6 up to a ceiling at
	///   y 12..14), bouncy x 296..303 (MucusAreaSpawner);
	///   deadly Geyser 307, 2; geyser switch 311 (x 309..313); water Geyser 315, 10 (off until
	///   switched on);
	///   PaintSpawner 319..329, 5 under a ceiling x 318..330, y 6..8;
	///   canon switch 332 (x 330..334); PaintCanon 338, 9 (ceiling y 10..12) sweeping from 343, 0
	///   to 333, 0;
	///   Moulin 346, 5 and its lift 350, 0.5 (crossable, rises by 6 as the wheel turns);
	///   BugZone x 352..369 (y 0..12), its sleep zone 355, 1 (x 354..356, y 0..2) and its
	///   BugSpawner 366, 7.
	///   A camera zone over x 150..370; the level's end zone, of higher priority, overlaps it
	///   from x 352.
	/// </summary>
	public static void Build()
	{
		Ground(150f, 242f);
		Ground(248f, 370f);
		CameraZone(150f, 370f);

		SortedSign(155f, 4f);
		Preset(156f, 8f);

		GoombaseArena(160f, 196f);
		FonceurArena(203f, 223f);
		Hum(213f, 8f);

		Laser laser = Laser("Laser", 231f, global::Laser.LaserState.On);
		Laser("BigLaser", 237f, global::Laser.LaserState.Sleep);
		Switch("LaserSwitch", 228f, 1.5f, 6f, laser.gameObject);

		for (int i = 0; i < 3; i++)
			ZoneKill(243f + 2f * i);
		Crawler(252f, 6f);
		MovingSaw(259f, 1f, 6f);

		Block("FireCeiling", 268f, 10f, 10f, 12f, "Basic");
		Fire(268f);

		MucusPool("StickyPool", 276f, "Sticky");
		DeadlyMucus(286f);
		MucusPool("BouncyPool", 296f, "Bouncy");

		Geyser("DeadlyGeyser", 307f, 2f, false, true);
		Geyser water = Geyser("WaterGeyser", 315f, 10f, true, false);
		Switch("GeyserSwitch", 311f, 0f, 6f, water.gameObject);

		PaintSpawner(318f, 330f);
		PaintCanon canon = PaintCanon(338f, 9f, PaintBullet.PaintType.StickyPaint);
		Switch("CanonSwitch", 332f, 0f, 6f, canon.gameObject);

		Moulin(346f, 5f, Lift(350f, 0.5f, 6f));
		BugZone(352f, 369f);
	}

	/// <summary>
	/// Ground blocks at most 10 units wide over x0..x1, their top at y = 0.
	/// </summary>
	static void Ground(float x0, float x1)
	{
		for (float x = x0; x < x1; x += 10f)
		{
			float width = Mathf.Min(10f, x1 - x);
			Block("Ground", x + width / 2f, -1f, width, 2f, "Basic");
		}
	}

	static GameObject Block(string name, float x, float y, float width, float height, string tag)
	{
		return global::Build.Block(name, x, y, width, height, tag, "Collision");
	}

	/// <summary>
	/// A trigger box on the Zone layer, by its x range centre and its y range.
	/// </summary>
	static GameObject Zone(string name, float x, float width, float y0, float y1)
	{
		GameObject go = Obj(name, new Vector3(x, (y0 + y1) / 2f, 0f), "Zone");
		Box(go, width, y1 - y0, true);
		return go;
	}

	static void CameraZone(float x0, float x1)
	{
		CameraZone zone = Zone("CameraZone", (x0 + x1) / 2f, x1 - x0, -20f, 40f).AddComponent<CameraZone>();
		zone.distance = 18f;
		zone.offset = new Vector2(0f, 3f);
	}

	/// <summary>
	/// A trigger the player walks (or jumps) into, once until a reset, firing its client.
	/// </summary>
	static GenericTrigger Switch(string name, float x, float y0, float y1, GameObject client)
	{
		GenericTrigger trigger = Zone(name, x, 4f, y0, y1).AddComponent<GenericTrigger>();
		trigger.toCheck = new List<Collider> { Level.PlayerSphere };
		trigger.toTrigger = new GameObject[] { client };
		return trigger;
	}

	/// <summary>
	/// A decoration drawn behind, in its glowing state.
	/// </summary>
	static void SortedSign(float x, float y)
	{
		GameObject go = Obj("Sign", new Vector3(x, y, 0f), null);
		SpriteOf(go, 2f, 1f);
		Anim(go, "Idle", Clip("Idle", 1f, true), Clip("Glow", 1f, true));
		SortingLayerAndOrder sort = go.AddComponent<SortingLayerAndOrder>();
		sort.sortingLayer = "Background";
		sort.sortingOrder = -5;
		sort.animState = "Glow";
	}

	/// <summary>
	/// A designer's preset left in the scene: it removes itself at start.
	/// </summary>
	static void Preset(float x, float y)
	{
		GameObject go = Obj("PresetGroup", new Vector3(x, y, 0f), null, typeof(PresetGroup));
		SpriteOf(Child(go, "PresetBlock", Vector3.zero), 2f, 2f);
	}

	/// <summary>
	/// A machine's hum, quieted (lowest priority) while the player is out of its range.
	/// </summary>
	static void Hum(float x, float y)
	{
		GameObject go = Obj("MachineHum", new Vector3(x, y, 0f), null, typeof(AudioSource), typeof(LoopingSound));
		go.audio.clip = Assets.GD.SoundData.BuzzsawLoop.clip;
		go.audio.loop = true;
		go.audio.maxDistance = 15f;
		go.audio.priority = 100;
	}

	/// <summary>
	/// A fence at x, height high, on the CrossableCols layer: the player walks through it (its
	/// wall probes leave crossables out) and shots pass it, but to enemies, whose probes and
	/// bodies meet it, it is a wall that also hides the player from their sight. It keeps the
	/// mucus in its pools too.
	/// </summary>
	static void Fence(float x, float height)
	{
		Block("Fence", x, height / 2f, 1f, height, "Basic").layer = LayerMask.NameToLayer("CrossableCols");
	}

	/// <summary>
	/// The Goombase asleep in a pen of fences at x0 and x1, on the same ground as the player, who
	/// walks in and out; the Goombase charges, sticks to the fences and stays in. Its zone also
	/// covers the ground around the pen. A saw hangs on its right, high enough for the player to
	/// walk under but not for the Goombase, which dies charging into it at a player beyond it.
	/// </summary>
	static void GoombaseArena(float x0, float x1)
	{
		Fence(x0, 4f);
		Fence(x1, 4f);
		Saw("BuzzSaw", x0 + 18f, 3.1f);
		PlayerDetectZone zone = Zone("GoombaseZone", (x0 - 6f + x1 + 3f) / 2f, x1 - x0 + 9f, 0f, 10f).AddComponent<PlayerDetectZone>();

		// Its feet at the pivot, as the ground ray and the same-ground test take it
		GameObject go = Obj("Goombase", new Vector3(x0 + 11f, 0f, 0f), null);
		// The wake-up sign: the first child, hidden until the player comes
		SpriteOf(Child(go, "Surprise", new Vector3(0f, 3.2f, 0f)), 0.5f, 1f).enabled = false;
		SpriteOf(go, 2.5f, 2.5f);
		Sphere(go, 1.25f, false).center = new Vector3(0f, 1.25f, 0f);
		Body(go, false, true);
		Anim(go, "Stand", Assets.GoombaseClips());
		go.AddComponent<Goombase>().zone = zone;
	}

	/// <summary>
	/// A saw: a solid ball on the Enemies layer, so it kills the player and Goombases that run
	/// into it.
	/// </summary>
	static GameObject Saw(string name, float x, float y)
	{
		GameObject go = Obj(name, new Vector3(x, y, 0f), "Enemies");
		SpriteOf(go, 2f, 2f);
		Sphere(go, 1f, false);
		go.AddComponent<BuzzSaw>();
		return go;
	}

	/// <summary>
	/// A saw going up by height and back, to the mark of its TweenLine.
	/// </summary>
	static void MovingSaw(float x, float y, float height)
	{
		GameObject go = Saw("MovingSaw", x, y);
		go.AddComponent<HOTweenComponent>().tweenDatas.Add(new HOTweenComponent.TweenData
		{
			endValue = new Vector3(0f, height, 0f), isRelative = true, duration = 1.5f, loops = -1,
			loopType = LoopType.Yoyo, easeType = EaseType.Linear
		});
		Child(go, "TweenLine", new Vector3(0f, height, 0f), typeof(TweenLine));
	}

	/// <summary>
	/// The Fonceur facing left in a pen of fences at x0 and x1, which stun it and hide the player
	/// outside from its sight; its platform rides on its back (the first child, its pivot).
	/// </summary>
	static void FonceurArena(float x0, float x1)
	{
		Fence(x0, 4f);
		Fence(x1, 4f);

		// A tenth over the ground, its position offset
		GameObject go = Obj("Fonceur", new Vector3(x1 - 8f, 0.1f, 0f), null);
		Child(go, "PlatformPivot", new Vector3(0f, 2.6f, 0f));
		SpriteOf(go, 3f, 2f);
		Box(go, 3f, 2f, true).center = new Vector3(0f, 1f, 0f);
		Anim(go, "Idle", Clip("Idle", 1f, true), Clip("Aim", 0.5f, false), Clip("Charge", 0.4f, true),
			Clip("Choc", 0.5f, false), Clip("Eat", 1f, true));
		Fonceur fonceur = go.AddComponent<Fonceur>();
		fonceur.platform = fonceurPlatform;
		fonceur.speed = 12f;
	}

	/// <summary>
	/// A laser hanging from a block at y 8..10 over x (its beam starts a unit under the block's
	/// centre): On kills until a trigger switches it, Sleep is the big one. Its beam's zones are
	/// children, so it has a kinematic body to be told what enters them.
	/// </summary>
	static Laser Laser(string name, float x, Laser.LaserState state)
	{
		// A pillar on the block, too high to jump
		Block(name + "Ceiling", x, 9f, 2f, 2f, "Basic");
		Block(name + "Pillar", x, 14f, 2f, 8f, "Basic");
		GameObject go = Obj(name, new Vector3(x, 4f, 0f), "Zone");
		Body(go, true, false);
		Laser laser = go.AddComponent<Laser>();
		laser.state = state;
		return laser;
	}

	/// <summary>
	/// A deadly ground tile (2 x 2) at x whose colour pulses; borders show on its open sides.
	/// </summary>
	static void ZoneKill(float x)
	{
		GameObject go = Block("ZoneKill", x, -1f, 2f, 2f, "Deadly");
		go.AddComponent<HOTweenComponent>().tweenDatas.Add(new HOTweenComponent.TweenData
		{
			target = go.renderer, propName = "color", endValue = new Color(1f, 0.3f, 0.3f, 1f), duration = 0.5f,
			loops = -1, loopType = LoopType.Yoyo, easeType = EaseType.Linear
		});
		go.AddComponent<ZoneKill>();
	}

	/// <summary>
	/// A SurfaceFollower crawling round a block over the path, set off right along its underside
	/// (its anchor starts on top); touching it kills.
	/// </summary>
	static void Crawler(float x, float y)
	{
		Block("CrawlerBlock", x, y, 4f, 2f, "Basic");
		GameObject go = Obj("Crawler", new Vector3(x - 1f, y - 1f, 0f), "Enemies");
		SpriteOf(go, 0.8f, 0.8f);
		Sphere(go, 0.4f, true);
		SurfaceFollower follower = go.AddComponent<SurfaceFollower>();
		follower.speed = 3f;
		follower.Direction = Vector3.right;
	}

	/// <summary>
	/// A fire on the ground at x, too tall to jump over under its ceiling: it kills (Enemies
	/// layer), shots other than sticky put it out (it has a body to meet them), and it relights.
	/// </summary>
	static void Fire(float x)
	{
		GameObject go = Obj("Fire", new Vector3(x, 0f, 0f), "Enemies");
		Particles(go, 1f, 1f).startColor = new Color(1f, 0.5f, 0f, 1f);
		Box(go, 1.5f, 3.6f, true).center = new Vector3(0f, 1.8f, 0f);
		Body(go, true, false);
		go.AddComponent<Fire>().respawnDelay = 3f;
	}

	/// <summary>
	/// A MucusAreaSpawner filling a pool between fences at x and x + 7 (3 high) with blobs.
	/// </summary>
	static void MucusPool(string name, float x, string tag)
	{
		Fence(x, 3f);
		Fence(x + 7f, 3f);
		GameObject go = Obj(name, new Vector3(x + 3.5f, 1.5f, 0f), null);
		go.tag = tag;
		Box(go, 6f, 3f, true);
		go.AddComponent<MucusAreaSpawner>();
	}

	/// <summary>
	/// A MucusSpawner pouring deadly blobs into the pool between fences at x and x + 7 while the
	/// player is near, and a mucus laser (stretched from the ground to a ceiling) dissolving those
	/// that cross it.
	/// </summary>
	static void DeadlyMucus(float x)
	{
		Fence(x, 3f);
		Fence(x + 7f, 3f);
		Block("MucusCeiling", x + 3.5f, 13f, 6f, 2f, "Basic");
		PlayerDetectZone zone = Zone("MucusZone", x + 3.5f, 15f, 0f, 10f).AddComponent<PlayerDetectZone>();
		GameObject go = Obj("DeadlyMucusSpawner", new Vector3(x + 3f, 8f, 0f), null);
		go.tag = "Deadly";
		MucusSpawner spawner = go.AddComponent<MucusSpawner>();
		spawner.zone = zone;
		spawner.spawnRate = 0.5f;
		spawner.maxCount = 8;

		GameObject laser = Obj("MucusLaser", new Vector3(x + 3.6f, 6f, 0f), "Zone", typeof(LineRenderer));
		Box(laser, 0.2f, 1f, true);
		laser.AddComponent<MucusLaser>();
	}

	/// <summary>
	/// A geyser at x whose column rises from the ground to y: water (tagged Sticky) lifts the
	/// player, the deadly one kills; an off geyser waits for its trigger.
	/// </summary>
	static Geyser Geyser(string name, float x, float y, bool water, bool on)
	{
		GameObject go = Obj(name, new Vector3(x, y, 0f), null);
		if (water)
			go.tag = "Sticky";
		Particles(go, 1f, 1f).startColor = water ? Assets.GD.GetPaintColor(PaintBullet.PaintType.Water) : Assets.GD.GetPaintColor(PaintBullet.PaintType.Lava);
		Geyser geyser = go.AddComponent<Geyser>();
		geyser.on = on;
		geyser.collisionPlane = Child(go, "CollisionPlane", Vector3.zero).transform;
		return geyser;
	}

	/// <summary>
	/// A ceiling over x0..x1 (y 6..8) that a PaintSpawner paints bouncy, dripping drops.
	/// </summary>
	static void PaintSpawner(float x0, float x1)
	{
		Block("PaintCeiling", (x0 + x1) / 2f, 7f, x1 - x0, 2f, "Basic");
		PaintSpawner end = Obj("PaintSpawnerEnd", new Vector3(x1 - 1f, 5f, 0f), null).AddComponent<PaintSpawner>();
		PaintSpawner spawner = Obj("PaintSpawner", new Vector3(x0 + 1f, 5f, 0f), null).AddComponent<PaintSpawner>();
		spawner.paintType = PaintBullet.PaintType.BouncyPaint;
		spawner.signEffect = paintSign;
		spawner.spotScreenDistance = -1f;
		spawner.dropSpawnDelay = 1f;
		spawner.nexPoint = end;
	}

	/// <summary>
	/// A cannon hanging from a ceiling at x, y, firing that paint while the player is near (once
	/// its trigger fired, if a trigger lists it), sweeping from its start anchor (right, below)
	/// to its end (left).
	/// </summary>
	public static PaintCanon PaintCanon(float x, float y, PaintBullet.PaintType type)
	{
		Block("CanonCeiling", x, y + 2f, 4f, 2f, "Basic");
		GameObject go = Obj("PaintCanon", new Vector3(x, y, 0f), null);
		SpriteOf(go, 1.5f, 1f);
		go.AddComponent<HOTweenComponent>().tweenDatas.Add(new HOTweenComponent.TweenData
		{
			propName = "localRotation", endValue = Vector3.zero, isRelative = true, duration = 2f, loops = -1,
			loopType = LoopType.Yoyo, easeType = EaseType.EaseInOutQuad
		});
		PaintCanon canon = go.AddComponent<PaintCanon>();
		canon.paintType = type;
		canon.projectileVelocity = 15f;
		canon.fireDelay = 0.3f;
		canon.activeDistance = 12f;
		canon.angleStart = Child(go, "AngleStart", new Vector3(5f, -y, 0f), typeof(AngleAnchor)).GetComponent<AngleAnchor>();
		canon.angleEnd = Child(go, "AngleEnd", new Vector3(-5f, -y, 0f));
		return canon;
	}

	/// <summary>
	/// A platform going up by height as the Moulin turns (the Moulin drives its tween). It is
	/// crossable, so the player jumps up through it, and fast moving, so rising through the
	/// player it catches them.
	/// </summary>
	static HOTweenComponent Lift(float x, float y, float height)
	{
		GameObject go = Block("MoulinLift", x, y, 3f, 0.5f, "Wood");
		go.layer = LayerMask.NameToLayer("CrossableCols");
		go.AddComponent<FastMovingObject>();
		HOTweenComponent tween = go.AddComponent<HOTweenComponent>();
		tween.tweenDatas.Add(new HOTweenComponent.TweenData { endValue = new Vector3(0f, height, 0f), isRelative = true, easeType = EaseType.Linear });
		return tween;
	}

	/// <summary>
	/// A golden wheel at x, y that shots spin (four to full speed, slowing 2 s after the last):
	/// one turn, dropping 21 stars, then a golden burst. A target for the aim assist, with a body
	/// to meet the shots.
	/// </summary>
	static void Moulin(float x, float y, HOTweenComponent lift)
	{
		GameObject go = Obj("Moulin", new Vector3(x, y, 0f), "Targetable");
		SpriteOf(go, 3f, 3f).color = Color.yellow;
		Sphere(go, 1.5f, true);
		Body(go, true, false);
		Moulin moulin = go.AddComponent<Moulin>();
		moulin.maxShot = 4;
		moulin.slowDownDelay = 2f;
		moulin.angularSpeed = 360f;
		moulin.turnCount = 1f;
		moulin.collectablePerTurn = 21;
		moulin.tween = lift;
	}

	/// <summary>
	/// A BugZone over x0..x1 spawning up to three bugs from its BugSpawner (near its right end,
	/// a target with a body to meet the shots), and a nook on its left where the bugs sleep.
	/// </summary>
	static void BugZone(float x0, float x1)
	{
		PlayerDetectZone nook = Zone("BugSleepZone", x0 + 3f, 2f, 0f, 2f).AddComponent<PlayerDetectZone>();
		BugZone zone = Zone("BugZone", (x0 + x1) / 2f, x1 - x0, 0f, 12f).AddComponent<BugZone>();
		zone.insideZone = nook;
		zone.maxBugCount = 3;

		GameObject go = Obj("BugSpawner", new Vector3(x1 - 3f, 7f, 0f), "Targetable");
		SpriteOf(go, 1.5f, 1.5f);
		Sphere(go, 0.75f, true);
		Body(go, true, false);
		BugSpawner spawner = go.AddComponent<BugSpawner>();
		spawner.zone = zone;
		spawner.bugPrefab = bug;
	}
}
