using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

//====================================================================
// Level
//
// The two levels: scene 3, one of every actor of the game laid out left
// to right (the enemies and machinery come from Machinery), and scene 4,
// a short level ending in an Exit. The ground's top is at y = 0, blocks
// are 2 units (64 px) and the player stands about 1 x 2 units.
//====================================================================
public static class Level
{
	// The player's collider that the level's GenericTriggers list (not its capsule)
	public static Collider PlayerSphere;

	// The top of the levels
	const float Top = 40f;

	static GameObject gun;
	static AudioClip music, musicLayer;

	/// <summary>
	/// What only the levels use: the player's gun and the music clips.
	/// </summary>
	public static void Prefabs()
	{
		gun = Build.Obj("Gun", Vector3.zero, null);
		Build.SpriteOf(gun, 1.5f, 0.5f);
		music = Build.Sound("LevelMusic", 30f);
		musicLayer = Build.Sound("LevelMusicDrums", 30f);
	}

	/// <summary>
	/// Scene 3. Where each actor stands (x, y; the ground's top is y = 0 on x -20..118,
	/// 134..150 and 370..430, Machinery's own ground between):
	///   bouncy left wall -18 (x -20..-16, up to y 40); player 2, 0; checkpoint 2 (with its message);
	///   jump prompt trigger 8 (prompt 10, 4); water chest 16; music fade trigger 22;
	///   floating blocks at y 6..8: Basic 28, Grid 34, Wood 40, NoPaint 46, Bouncy 52, Deadly 58;
	///   victim 66 (its own checkpoint); sticky chest 74; step wall 84 (x 82..86, up to y 8);
	///   crossable platform 94, 6 (x 90..98); bulb 102, 9 (its core, a ChildTrigger);
	///   activation trigger 108; door 114 (x 113..115, up to y 30, opened by the trigger);
	///   pit x 118..134 with the moving platform 121, -0.5 (to 131 and back, TweenLine), the
	///   reward trigger 126, 14 and its platform 126, 30 (comes down to 126, 8 when the reward
	///   star reaches the trigger); bouncy chest 138; victim 143 (reward trigger); checkpoint 152;
	///   Machinery x 150..370; checkpoint 372; victim 381; ledge 398 (x 394..402, y 8..10)
	///   with the NextLevel zone on it (x 396..400, from y 10.5 up); anti-water PaintCanon
	///   409, 9 (ceiling y 10..12) sweeping from 414, 0 to 404, 0; Exit 420; right wall 428
	///   (x 426..430).
	///   Camera zones: x -20..150 and 352..430 (right edge kept at 430), the latter over the
	///   machinery's BugZone too, where it outranks the machinery's zone.
	///   The checkpoints', chests', Exit's and NextLevel's zones reach up to the top (y 40).
	/// </summary>
	public static void First()
	{
		GameManager manager = Manager(-20f, 430f);
		Ground(-20f, 118f);
		Ground(134f, 150f);
		Ground(370f, 430f);
		Wall(-18f, "Bouncy");
		Wall(428f, "Basic");
		Player(2f, 0f);
		Camera(2f);
		CameraZone(-20f, 150f, false);
		CameraZone(352f, 430f, true);

		Checkpoint start = Checkpoint(2f, "PAINT YOUR WAY OUT !");
		Tutorial(8f);
		Chest(16f, TriggerNewPower.PaintPower.Water);
		MusicFade(22f);
		string[] tags = { "Basic", "Grid", "Wood", "NoPaint", "Bouncy", "Deadly" };
		for (int i = 0; i < tags.Length; i++)
			Block(tags[i] + "Block", 28f + 6f * i, 7f, 4f, 2f, tags[i]);
		Victim first = Victim(66f, true, null);
		Chest(74f, TriggerNewPower.PaintPower.Sticky);
		Block("StepWall", 84f, 4f, 4f, 8f, "Basic");
		Block("Crossable", 94f, 6f, 8f, 1f, "Basic").layer = LayerMask.NameToLayer("CrossableCols");
		Bulb bulb = Bulb(102f, 9f);
		ActivationTrigger door = Door(108f, 114f);
		MovingPlatform(121f, -0.5f, 10f);
		RewardTrigger reward = Reward(126f, 14f, Lift(126f, 30f, -22f));
		Chest(138f, TriggerNewPower.PaintPower.Bouncy);
		Victim second = Victim(143f, false, reward);
		Checkpoint middle = Checkpoint(152f, null);
		// Back here after a death, the door stays open and the bulb stays burst
		middle.noReset = new GameActor[] { door, bulb };

		Machinery.Build();

		Checkpoint end = Checkpoint(372f, null);
		Victim third = Victim(381f, false, null);
		Block("Ledge", 398f, 9f, 8f, 2f, "Basic");
		Cased("NextLevel", 398f, 10.5f, 4f).AddComponent<NextLevel>();
		Machinery.PaintCanon(409f, 9f, PaintBullet.PaintType.AntiWater);
		Exit(420f);

		manager.checkPoints = new Checkpoint[] { start, middle, end };
		manager.GetComponent<VictimeManager>().victims = new List<Victim> { first, second, third };
	}

	/// <summary>
	/// Scene 4, short: player 2, 0 with a checkpoint, victim 40, Exit 80, walls -18 and 98;
	/// the ground's top is y = 0 on x -20..100.
	/// </summary>
	public static void Second()
	{
		GameManager manager = Manager(-20f, 100f);
		Ground(-20f, 100f);
		Wall(-18f, "Basic");
		Wall(98f, "Basic");
		Player(2f, 0f);
		Camera(2f);
		CameraZone(-20f, 100f, true);
		Checkpoint start = Checkpoint(2f, "LEVEL 2");
		Victim victim = Victim(40f, false, null);
		Exit(80f);

		manager.checkPoints = new Checkpoint[] { start };
		manager.GetComponent<VictimeManager>().victims = new List<Victim> { victim };
	}

	/// <summary>
	/// The level's managers and its bounds (x0..x1, y -20..40), first, since the scripts reach
	/// the GameData through it from Awake on. Its lists are filled once the level is built.
	/// </summary>
	static GameManager Manager(float x0, float x1)
	{
		GameObject go = Build.Obj("GameManager", new Vector3((x0 + x1) / 2f, 10f, 0f), null, typeof(GameManager), typeof(GameGUI),
			typeof(MusicManager), typeof(VictimeManager), typeof(StarManager), typeof(GamepadManager));
		Build.Box(go, x1 - x0, 60f, true);
		GameManager manager = go.GetComponent<GameManager>();
		manager.gameData = Assets.GD;
		go.GetComponent<GamepadManager>().gameData = Assets.GD;
		go.GetComponent<MusicManager>().startClip = music;
		return manager;
	}

	static void Ground(float x0, float x1)
	{
		for (float x = x0; x < x1; x += 10f)
		{
			float width = Mathf.Min(10f, x1 - x);
			Block("Ground", x + width / 2f, -1f, width, 2f, "Basic");
		}
	}

	static void Wall(float x, string tag)
	{
		Block("Wall", x, 20f, 4f, 40f, tag);
	}

	/// <summary>
	/// A solid block on the layer its tag goes with.
	/// </summary>
	static GameObject Block(string name, float x, float y, float width, float height, string tag)
	{
		return Build.Block(name, x, y, width, height, tag, tag == "Grid" ? "GridCollision" : "Collision");
	}

	/// <summary>
	/// A trigger box on the Zone layer, for the player to walk through.
	/// </summary>
	static GameObject Zone(string name, float x, float y, float width, float height)
	{
		GameObject go = Build.Obj(name, new Vector3(x, y, 0f), "Zone");
		Build.Box(go, width, height, true);
		return go;
	}

	/// <summary>
	/// A zone that acts on whatever enters it (a checkpoint, a chest, an exit), from y0 up to the
	/// top of the level, in a crossable casing: the player walks and jumps through it, but stars,
	/// which are solid, are kept out of it, as Unity's layer collision matrix would keep them.
	/// </summary>
	static GameObject Cased(string name, float x, float y0, float width)
	{
		GameObject go = Zone(name, x, (y0 + Top) / 2f, width, Top - y0);
		GameObject casing = Build.Child(go, "Casing", Vector3.zero);
		casing.layer = LayerMask.NameToLayer("CrossableCols");
		casing.tag = "Wood";
		Build.Box(casing, width + 0.1f, Top - y0 + 0.1f, false);
		return go;
	}

	/// <summary>
	/// The player, its feet at x, y: a trigger capsule with a kinematic body, the sauce machine,
	/// the three pose sprites (each with its GunPivot, their animation events sent on to the
	/// player), and the PlayerSphere that GenericTriggers list. The sphere has its own body, so
	/// what it meets is not told twice to the player, and it is small, at the feet and behind,
	/// out of the way of the shots (which only leave out the capsule and would burst on it).
	/// </summary>
	static PlayerController Player(float x, float y)
	{
		GameObject go = Build.Obj("Player", new Vector3(x, y, 0f), "Player");
		go.tag = "Player";
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.isTrigger = true;
		Build.Body(go, true, false);
		SauceMachine sauce = go.AddComponent<SauceMachine>();
		sauce.projectile = Assets.GD.PrefabPaintBullet.GetComponent<PaintBullet>();
		sauce.gunObject = gun;
		foreach (string name in new string[] { "BaseSprite", "WallSprite", "CeilingSprite" })
		{
			GameObject sprite = Build.Child(go, name, new Vector3(0f, 1f, 0f), typeof(ParentExecuteFunction));
			sprite.GetComponent<ParentExecuteFunction>().parentObject = go;
			Build.SpriteOf(sprite, 1f, 2f);
			Build.Anim(sprite, "Stand", Assets.PlayerClips());
			// Close to the middle, so a shot from a player against a wall starts clear of the wall
			Build.Child(sprite, "GunPivot", new Vector3(0.15f, 0.2f, 0f));
		}
		GameObject sphere = Build.Child(go, "PlayerSphere", new Vector3(-0.2f, 0.25f, 0f));
		PlayerSphere = Build.Sphere(sphere, 0.15f, true);
		Build.Body(sphere, true, false);
		return go.AddComponent<PlayerController>();
	}

	static void Camera(float x)
	{
		GameObject go = Build.Obj("Main Camera", new Vector3(x, 5f, -20f), null, typeof(Camera), typeof(PlayerCamera));
		go.tag = "MainCamera";
	}

	/// <summary>
	/// A camera zone over x0..x1 and the whole height, a little closer and looking a little up;
	/// the end zone keeps the camera's right edge at the level's end, and outranks a zone it
	/// overlaps, standing farther back and looking ahead and higher.
	/// </summary>
	static void CameraZone(float x0, float x1, bool end)
	{
		CameraZone zone = Zone("CameraZone", (x0 + x1) / 2f, 10f, x1 - x0, 60f).AddComponent<CameraZone>();
		zone.distance = end ? 22f : 18f;
		zone.offset = end ? new Vector2(2f, 5f) : new Vector2(0f, 3f);
		zone.rightConstraint = end;
		zone.priority = end ? 1 : 0;
	}

	/// <summary>
	/// A checkpoint at x and the flag it raises.
	/// </summary>
	static Checkpoint Checkpoint(float x, string message)
	{
		GameObject go = Cased("Checkpoint", x, 0.8f, 4f);
		Checkpoint checkpoint = go.AddComponent<Checkpoint>();
		checkpoint.noReset = new GameActor[0];
		if (message != null)
			go.AddComponent<FlickingGUIMessage>().message = message;
		return checkpoint;
	}

	/// <summary>
	/// A chest giving a power: a checkpoint without a flag, its chest sprite playing the opening.
	/// </summary>
	static void Chest(float x, TriggerNewPower.PaintPower power)
	{
		GameObject go = Cased(power + "Chest", x, 0.8f, 3f);
		TriggerNewPower chest = go.AddComponent<TriggerNewPower>();
		chest.power = power;
		chest.visual = false;
		chest.noReset = new GameActor[0];
		GameObject box = Build.Child(go, "Chest", new Vector3(0f, 0.5f - go.transform.position.y, 0f));
		Build.SpriteOf(box, 2f, 1f);
		Build.Anim(box, "Closed", Build.Clip("Closed", 1f, true), Build.Clip("ChestOpen_" + power, 1f, false),
			Build.Clip("ChestOpen_" + power + "Keyboard", 1f, false));
	}

	/// <summary>
	/// A jump prompt (a Tuto) hidden until the player walks into the trigger at x.
	/// </summary>
	static void Tutorial(float x)
	{
		GameObject go = Zone("TutoTrigger", x, 5f, 4f, 10f);
		AnimationTrigger trigger = go.AddComponent<AnimationTrigger>();
		Tuto prompt = Assets.Prompt(go, "JumpPrompt", new Vector3(2f, -1f, 0f), "SPACE: JUMP", "A: JUMP");
		prompt.gameObject.AddComponent<MeshRenderer>();
		AnimationClip appear = Build.Clip("Appear", 0.1f, false, Build.Event(0f, "CurveText", "JUMP !"));
		prompt.GetComponent<Animator>().clips.Add(appear);
		trigger.toCheck = new List<Collider> { PlayerSphere };
		trigger.toTrigger = new GameObject[] { prompt.gameObject };
		trigger.anim = new AnimationClip[] { appear };
		trigger.startHidden = new bool[] { true };
	}

	/// <summary>
	/// Brings in the music's second layer.
	/// </summary>
	static void MusicFade(float x)
	{
		MusicFadeTrigger trigger = Zone("MusicFadeTrigger", x, 5f, 4f, 10f).AddComponent<MusicFadeTrigger>();
		trigger.toCheck = new List<Collider> { PlayerSphere };
		trigger.toTrigger = new GameObject[0];
		trigger.layer = 1;
		trigger.fade = 2f;
		trigger.newMusic = musicLayer;
	}

	/// <summary>
	/// A victim standing at x. It may validate its own checkpoint when rescued, or send its reward
	/// star to a reward trigger; otherwise it bursts stars.
	/// </summary>
	static Victim Victim(float x, bool checkpoint, RewardTrigger reward)
	{
		GameObject go = Build.Obj("Victim", new Vector3(x, 0.5f, 0f), "Victim");
		// The victim's own renderer fades once it was saved in an earlier play
		Build.SpriteOf(go, 0.5f, 0.5f);
		Build.Sphere(go, 0.75f, false).center = new Vector3(0f, 0.75f, 0f);
		Build.Body(go, false, true);
		Build.Anim(go, "Stand", Assets.VictimClips());
		Build.SpriteOf(Build.Child(go, "Sprite", new Vector3(0f, 1f, 0f)), 1.5f, 2f);
		Victim victim = go.AddComponent<Victim>();
		victim.plainIcon = Assets.PlainIcon;
		victim.emptyIcon = Assets.EmptyIcon;
		victim.alreadyIcon = Assets.AlreadyIcon;
		victim.rewardTrigger = reward;
		if (checkpoint)
		{
			// Without a collider or a flag: only the rescue validates it
			Checkpoint own = Build.Child(go, "VictimCheckpoint", new Vector3(0f, 1f, 0f)).AddComponent<Checkpoint>();
			own.visual = false;
			own.noReset = new GameActor[0];
			victim.checkpoint = own;
		}
		return victim;
	}

	/// <summary>
	/// A water bulb to shoot. Paint shots have no body, so they meet its core, which has one and
	/// hands the contact to the bulb (ChildTrigger); both are targets for the aim assist.
	/// </summary>
	static Bulb Bulb(float x, float y)
	{
		GameObject go = Build.Obj("Bulb", new Vector3(x, y, 0f), "Targetable", typeof(SpriteRenderer));
		Build.Sphere(go, 0.75f, true);
		Build.Anim(go, "Idle", Build.Clip("Idle", 1f, true));
		GameObject core = Build.Child(go, "BulbCore", Vector3.zero, typeof(ChildTrigger));
		Build.Sphere(core, 0.75f, true);
		Build.Body(core, true, false);
		Bulb bulb = go.AddComponent<Bulb>();
		bulb.paintType = PaintBullet.PaintType.Water;
		bulb.toTrigger = new GameObject[0];
		return bulb;
	}

	/// <summary>
	/// A trigger at x that opens (deactivates) the door at doorX, too high to jump.
	/// </summary>
	static ActivationTrigger Door(float x, float doorX)
	{
		GameObject door = Block("Door", doorX, 15f, 2f, 30f, "NoPaint");
		ActivationTrigger trigger = Zone("ActivationTrigger", x, 15f, 9f, 30f).AddComponent<ActivationTrigger>();
		trigger.toCheck = new List<Collider> { PlayerSphere };
		trigger.toTrigger = new GameObject[] { door };
		return trigger;
	}

	/// <summary>
	/// A platform going distance to the right and back, where its TweenLine marks.
	/// </summary>
	static void MovingPlatform(float x, float y, float distance)
	{
		GameObject go = Block("MovingPlatform", x, y, 6f, 1f, "Basic");
		go.AddComponent<HOTweenComponent>().tweenDatas.Add(new HOTweenComponent.TweenData
		{
			endValue = new Vector3(distance, 0f, 0f), isRelative = true, duration = 2f, loops = -1,
			loopType = LoopType.Yoyo, easeType = EaseType.Linear
		});
		Build.Child(go, "TweenLine", new Vector3(distance, 0f, 0f), typeof(TweenLine));
	}

	/// <summary>
	/// A platform that moves by dy when its trigger fires.
	/// </summary>
	static GameObject Lift(float x, float y, float dy)
	{
		GameObject go = Block("RewardPlatform", x, y, 6f, 1f, "Wood");
		go.AddComponent<HOTweenComponent>().tweenDatas.Add(new HOTweenComponent.TweenData { endValue = new Vector3(0f, dy, 0f), isRelative = true });
		return go;
	}

	/// <summary>
	/// Where a victim's reward star flies; it bursts there and starts the client's tween.
	/// </summary>
	static RewardTrigger Reward(float x, float y, GameObject client)
	{
		GameObject go = Build.Obj("RewardTrigger", new Vector3(x, y, 0f), null);
		Build.SpriteOf(go, 2f, 2f);
		Build.Box(go, 2f, 2f, true);
		RewardTrigger reward = go.AddComponent<RewardTrigger>();
		reward.toTrigger = new GameObject[] { client };
		return reward;
	}

	static void Exit(float x)
	{
		Cased("Exit", x, 0.8f, 4f).AddComponent<Exit>();
	}
}
