using System;
using System.Reflection;
using UnityEngine;

//====================================================================
// Assets
//
// The GameData asset as a designer fills it in the inspector, with plain
// placeholder art: square textures of each paint colour, blank sprites,
// silent clips with a length, and every prefab the scripts instantiate,
// with the components and named children they look up.
//====================================================================
public static class Assets
{
	public static GameData GD;

	// Victim icons of the menus and of the level's victims and VictimeManager
	public static Texture2D PlainIcon, EmptyIcon, AlreadyIcon;

	// A victim as the menus show it, one per rescued victim
	public static GameObject MenuVictim;

	public static GameData Create(bool cheats)
	{
		GD = ScriptableObject.CreateInstance<GameData>();
		GD.Cheats = cheats;

		// Paint: a square drop of each type's colour and its mask, 64 px = 2 units
		int count = Enum.GetValues(typeof(PaintBullet.PaintType)).Length;
		GD.PaintTextures = new Texture2D[count];
		GD.PaintMaskTextures = new Texture2D[count];
		for (int i = 0; i < count; i++)
		{
			PaintBullet.PaintType type = (PaintBullet.PaintType)i;
			GD.PaintTextures[i] = Build.Texture("Paint" + type, 64, 64, GD.GetPaintColor(type));
			GD.PaintMaskTextures[i] = Build.Texture("PaintMask" + type, 64, 64, GD.GetPaintMaskColor(type));
		}
		// A little wider than a drop, so one water shot washes a whole drop off
		GD.WaterMask = Build.Texture("WaterMask", 96, 96, Color.black);

		GD.scoreStyle.fontSize = 50;
		GD.scoreStyle.normal.textColor = Color.white;
		GD.scoreContent.image = Build.Texture("StarIcon", 32, 32, Color.yellow);
		PlainIcon = Build.Texture("VictimPlain", 80, 80, Color.white);
		EmptyIcon = Build.Texture("VictimEmpty", 80, 80, Color.gray);
		AlreadyIcon = Build.Texture("VictimAlready", 80, 80, new Color(1f, 1f, 1f, 0.5f));

		GD.StickyBulbSprite = Build.Sprite("StickyBulb", 1f, 1f);
		GD.BouncyBulbSprite = Build.Sprite("BouncyBulb", 1f, 1f);
		GD.WaterBulbSprite = Build.Sprite("WaterBulb", 1f, 1f);

		// Sounds: a silent clip for every entry, longer for the loops
		foreach (FieldInfo f in typeof(SoundData).GetFields())
		{
			SoundData.Sound sound = f.GetValue(GD.SoundData) as SoundData.Sound;
			if (sound != null)
				sound.clip = Build.Sound(f.Name, sound.loop ? 2f : 0.5f);
		}
		GD.SoundData.GooomStressMusic = Build.Sound("GooomStressMusic", 20f);
		GD.SoundData.VictimComplete = Build.Sound("VictimComplete", 4f);
		GD.SoundData.VictimNotComplete = Build.Sound("VictimNotComplete", 3f);

		// Particles: every feedback and every particle prefab of the asset
		foreach (FieldInfo f in typeof(FeedbackData).GetFields())
			((FeedbackData.ParticleFeedback)f.GetValue(GD.FeedbackData)).prefab = Particles(f.Name, 0.2f, 0.5f);
		foreach (FieldInfo f in typeof(GameData).GetFields())
			if (f.FieldType == typeof(GameObject) && f.Name.Contains("Particles"))
				f.SetValue(GD, Particles(f.Name, 0.5f, 1f));

		GD.Debug3DText = Build.Obj("Debug3DText", Vector3.zero, null, typeof(TextMesh), typeof(MeshRenderer));
		// A debugging aid: kept hidden, as in the released game
		GD.Debug3DText.renderer.enabled = false;

		GD.PrefabPaintBullet = Bullet("PaintBullet");
		GD.PrefabPaintBullet_Canon = Bullet("PaintBullet_Canon");
		GD.PrefabOverlay = Build.Obj("Overlay", Vector3.zero, null);
		Build.SpriteOf(GD.PrefabOverlay, 2f, 2f).sortingOrder = 1;
		GD.PrefabCollectabe = Star("Star", 1, 0.3f);
		GD.PrefabCollectabeFat = Star("FatStar", 10, 0.5f);
		GD.PrefabReticule = Animated("Reticule", 1.5f, 1.5f, Build.Clip("TargetOn", 0.3f, false));
		// Hidden until the aim assist locks a target, as it leaves it
		GD.PrefabReticule.renderer.enabled = false;
		GD.PlayerTrail = Build.Obj("PlayerTrail", Vector3.zero, null, typeof(TrailRenderer));
		Build.Anim(GD.PlayerTrail, "Idle", Build.Clip("Idle", 1f, true), Build.Clip("Jump", 0.5f, false), Build.Clip("JumpSmall", 0.3f, false));
		GD.PrefabKillTileBorder = Build.Obj("KillTileBorder", Vector3.zero, null);
		Build.SpriteOf(GD.PrefabKillTileBorder, 2f, 0.5f);
		GD.PrefabStickyMucus = Mucus("StickyMucus", "Sticky", GD.GetPaintColor(PaintBullet.PaintType.StickyPaint));
		GD.PrefabBouncyMucus = Mucus("BouncyMucus", "Bouncy", GD.GetPaintColor(PaintBullet.PaintType.BouncyPaint));
		GD.PrefabDeadlyMucus = Mucus("DeadlyMucus", "Deadly", GD.GetPaintColor(PaintBullet.PaintType.AntiWater));
		GD.PrefabWaterTrunc = Trunc("WaterTrunc", "Sticky", "Geyser");
		GD.PrefabWaterTrunc.AddComponent<PlayerDetectPlatform>();
		GD.PrefabDeadlyTrunc = Trunc("DeadlyTrunc", "Deadly", "Enemies");
		GD.CheckpointVisual = CheckpointVisual();
		GD.LaserObjects = LaserObjects("LaserObjects", 1f);
		GD.BigLaserObjects = LaserObjects("BigLaserObjects", 1.5f);

		// The glitch over the menus: its renderer shows during GlitchHit only
		GD.MenuGlitch = Build.Obj("MenuGlitch", Vector3.zero, null);
		GameObject glitch = Animated("Glitch", 20f, 12f, Build.Clip("GlitchHit", 0.5f, false, Build.Event(0f, "CurveRenderer", "on"), Build.Event(0.5f, "CurveRenderer", "off")));
		glitch.renderer.enabled = false;
		glitch.transform.parent = GD.MenuGlitch.transform;

		MenuVictim = Build.Obj("MenuVictim", Vector3.zero, "Victim");
		Build.Sphere(MenuVictim, 0.75f, true);
		Build.Anim(MenuVictim, "Stand", VictimClips());
		Victim victim = MenuVictim.AddComponent<Victim>();
		victim.inMenu = true;
		victim.plainIcon = PlainIcon;
		victim.emptyIcon = EmptyIcon;
		victim.alreadyIcon = AlreadyIcon;
		Build.SpriteOf(Build.Child(MenuVictim, "Sprite", Vector3.zero), 1.5f, 2f);
		return GD;
	}

	/// <summary>
	/// The victim's states; Thanks rescues: the collect sound, then the reward (stars).
	/// The Animator goes on the victim's own object.
	/// </summary>
	public static AnimationClip[] VictimClips()
	{
		return new AnimationClip[]
		{
			Build.Clip("Stand", 1f, true),
			Build.Clip("Scream", 1f, false),
			Build.Clip("Talk", 1f, false),
			Build.Clip("Thanks", 1f, false, Build.Event(0.1f, "PlayCollectSound"), Build.Event(0.5f, "GiveReward")),
		};
	}

	/// <summary>
	/// The Goombase's states; the charge gallops (Feedback_Gallop) twice a loop. The Animator goes
	/// on the Goombase's own object.
	/// </summary>
	public static AnimationClip[] GoombaseClips()
	{
		return new AnimationClip[]
		{
			Build.Clip("Stand", 1f, true),
			Build.Clip("Aim", 0.5f, false),
			Build.Clip("Charge", 0.4f, true, Build.Event(0.1f, "Feedback_Gallop"), Build.Event(0.3f, "Feedback_Gallop")),
			Build.Clip("Shake", 0.5f, false),
			Build.Clip("Stuck", 1f, true),
		};
	}

	/// <summary>
	/// The states of the player's sprites (BaseSprite, WallSprite, CeilingSprite). Their events go
	/// to the sprite's object, so each sprite needs a ParentExecuteFunction whose parentObject is the
	/// player: footsteps while walking and running, paddling on sticky paint.
	/// </summary>
	public static AnimationClip[] PlayerClips()
	{
		AnimationEvent[] steps = { Build.Event(0.1f, "ParentExecute", "Feedback_PlayFootStep"), Build.Event(0.3f, "ParentExecute", "Feedback_PlayFootStep") };
		AnimationEvent[] paddle = { Build.Event(0.2f, "ParentExecute", "Feedback_PlayPaddle") };
		return new AnimationClip[]
		{
			Build.Clip("Stand", 1f, true),
			Build.Clip("Walk", 0.4f, true, steps),
			Build.Clip("Run", 0.4f, true, steps),
			Build.Clip("Paddle", 0.4f, true, paddle),
			Build.Clip("Jump", 0.3f, false),
			Build.Clip("Fall", 0.3f, true),
			Build.Clip("WallStand", 1f, true),
			Build.Clip("WallStand_FacingDown", 1f, true),
			Build.Clip("WallRun", 0.4f, true, paddle),
			Build.Clip("WallRun_FacingDown", 0.4f, true, paddle),
			Build.Clip("CeilingStand", 1f, true),
			Build.Clip("CeilingRun", 0.4f, true, paddle),
		};
	}

	/// <summary>
	/// A prompt showing the button to press (a Tuto): its text follows the input mode through its
	/// Keyboard and Gamepad states. Needs a GamepadManager in the scene.
	/// </summary>
	public static Tuto Prompt(GameObject parent, string name, Vector3 localPosition, string keyboardText, string gamepadText)
	{
		GameObject go = Build.Child(parent, name, localPosition, typeof(TextMesh), typeof(ClipCurves));
		go.GetComponent<TextMesh>().fontSize = 40;
		Build.Anim(go, null, Build.Clip("Keyboard", 0.1f, false, Build.Event(0f, "CurveText", keyboardText)), Build.Clip("Gamepad", 0.1f, false, Build.Event(0f, "CurveText", gamepadText)));
		return go.AddComponent<Tuto>();
	}

	/// <summary>
	/// An object with a blank sprite and an Animator holding the clips, starting in Idle, whose
	/// clips can call the ClipCurves.
	/// </summary>
	public static GameObject Animated(string name, float width, float height, params AnimationClip[] clips)
	{
		GameObject go = Build.Obj(name, Vector3.zero, null, typeof(ClipCurves));
		Build.SpriteOf(go, width, height);
		Build.Anim(go, "Idle", clips).clips.Add(Build.Clip("Idle", 1f, true));
		return go;
	}

	static GameObject Particles(string name, float duration, float lifetime)
	{
		GameObject go = Build.Obj(name, Vector3.zero, null);
		Build.Particles(go, duration, lifetime);
		return go;
	}

	// A paint shot: it moves itself and has no Rigidbody, so it only meets the triggers of objects
	// with one (enemies, mucus, ...), not the level's zones
	static GameObject Bullet(string name)
	{
		GameObject go = Build.Obj(name, Vector3.zero, null);
		go.tag = "PaintBullet";
		Build.SpriteOf(go, 0.5f, 0.5f);
		go.AddComponent<TrailRenderer>();
		Build.Sphere(go, 0.25f, true);
		// Shots fly straight; explosions and spawner drops turn gravity on
		go.AddComponent<PaintBullet>().useGravity = false;
		return go;
	}

	static GameObject Star(string name, int value, float radius)
	{
		GameObject go = Build.Obj(name, Vector3.zero, null);
		Build.SpriteOf(go, radius * 2f, radius * 2f);
		Build.Sphere(go, radius, false);
		Build.Body(go, false, true);
		go.AddComponent<Essence>().value = value;
		return go;
	}

	static GameObject Mucus(string name, string tag, Color color)
	{
		GameObject go = Build.Obj(name, Vector3.zero, "Mucus");
		go.tag = tag;
		Build.Particles(go, 1f, 1f).startColor = color;
		Build.Sphere(go, 0.5f, false);
		Build.Body(go, false, true);
		go.AddComponent<global::Mucus>();
		return go;
	}

	// A geyser's column: turned so its local z goes up, the Geyser stretches its box along it
	static GameObject Trunc(string name, string tag, string layer)
	{
		GameObject go = Build.Obj(name, Vector3.zero, layer);
		go.tag = tag;
		go.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		Build.Particles(go, 1f, 1f).startSpeed = 3f;
		Build.Box(go, 2f, 2f, true);
		return go;
	}

	// The flag a checkpoint raises; its appearance plays the sound, then bursts stars from the Ball
	static GameObject CheckpointVisual()
	{
		GameObject go = Build.Obj("CheckpointVisual", Vector3.zero, null, typeof(ParentExecuteFunction));
		Build.SpriteOf(go, 1f, 3f);
		Build.Anim(go, "Idle", Build.Clip("Idle", 1f, true),
			Build.Clip("CheckpointAppear", 1f, false, Build.Event(0f, "ParentExecute", "PlaySound"), Build.Event(0.5f, "ParentExecute", "Explode")));
		Build.SpriteOf(Build.Child(go, "Ball", new Vector3(0f, 2f, 0f)), 0.5f, 0.5f);
		return go;
	}

	// A laser's beam: the Laser sizes the KillZone (On) or the root's zone (the big one's Sleep);
	// the states show or hide the kill zone and the particles, as their curves do
	static GameObject LaserObjects(string name, float thickness)
	{
		GameObject go = Build.Obj(name, Vector3.zero, "Zone", typeof(LineRenderer), typeof(ClipCurves));
		Build.Box(go, thickness, 1f, true);
		Build.Anim(go, null, Build.Clip("On", 0.1f, false, LaserParts("CurveShow", "on")), Build.Clip("OnBig", 0.1f, false, LaserParts("CurveShow", "on")),
			Build.Clip("Sleep", 0.1f, false, LaserParts("CurveHide", "on")), Build.Clip("Off", 0.1f, false, LaserParts("CurveHide", "off")));
		Build.SpriteOf(Build.Child(go, "Base", Vector3.zero), 2f, 2f);
		// Goombases die touching it (a solid collider tagged Laser), the player because it is on the Enemies layer
		GameObject kill = Build.Child(go, "KillZone", Vector3.zero);
		kill.layer = LayerMask.NameToLayer("Enemies");
		kill.tag = "Laser";
		Build.Box(kill, thickness, 1f, false);
		Build.Particles(Build.Child(go, "LaserParticles", Vector3.zero), 1f, 0.5f);
		Build.Particles(Build.Child(go, "ContactParticles", Vector3.zero), 1f, 0.5f);
		return go;
	}

	// The kill zone and particles shown or hidden, the beam on or off
	static AnimationEvent[] LaserParts(string function, string beam)
	{
		return new AnimationEvent[] { Build.Event(0f, function, "KillZone"), Build.Event(0f, function, "LaserParticles"), Build.Event(0f, function, "ContactParticles"), Build.Event(0f, "CurveRenderer", beam) };
	}
}

/// <summary>
/// What the curves of the placeholder clips do, since no curves are evaluated here: events at the
/// start of a clip call these on the animated object to set its text, show or hide a named child,
/// or turn its renderer on or off.
/// </summary>
public class ClipCurves : MonoBehaviour
{
	void CurveText(string text)
	{
		GetComponent<TextMesh>().text = text;
	}

	void CurveShow(string child)
	{
		transform.FindChild(child).gameObject.SetActive(true);
	}

	void CurveHide(string child)
	{
		transform.FindChild(child).gameObject.SetActive(false);
	}

	void CurveRenderer(string onOff)
	{
		renderer.enabled = onOff == "on";
	}
}
