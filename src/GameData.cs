using UnityEngine;

/// <summary>
/// The game's data asset: prefabs, art, sounds, feedbacks and tuning values shared by every script
/// through GameManager.Instance.gameData (GameActor.GD). Paint arrays are indexed by the
/// PaintBullet.PaintType value.
/// </summary>
public class GameData : ScriptableObject
{
	// Debug
	public bool Cheats = false;
	public GameObject Debug3DText;

	// Switched by the GamepadManager when a joystick is plugged or unplugged
	public bool KeyboardMode = false;

	// Star score display
	public GUIStyle scoreStyle = new GUIStyle();
	public GUIContent scoreContent = new GUIContent();

	// Sounds and particle feedbacks
	public SoundData SoundData = new SoundData();
	public FeedbackData FeedbackData = new FeedbackData();

	// Prefabs
	public GameObject PrefabPaintBullet;
	public GameObject PrefabPaintBullet_Canon;
	public GameObject PrefabOverlay;
	public GameObject PrefabCollectabe;
	public GameObject PrefabCollectabeFat;
	public GameObject PrefabReticule;
	public GameObject PrefabKillTileBorder;
	public GameObject PrefabStickyMucus;
	public GameObject PrefabBouncyMucus;
	public GameObject PrefabDeadlyMucus;
	public GameObject PrefabWaterTrunc;
	public GameObject PrefabDeadlyTrunc;
	public GameObject CheckpointVisual;
	public GameObject LaserObjects;
	public GameObject BigLaserObjects;
	public GameObject PlayerTrail;
	public GameObject MenuGlitch;

	// Particles
	public GameObject RewardActivationParticles;
	public GameObject GoldenMoulinParticles;
	public GameObject ParticlesMucusExplode;
	public GameObject ParticlesMucusSwim;
	public GameObject ParticlesPlayerLandPaint;
	public GameObject ParticlesPlayerMucus;
	public GameObject ParticlesPlayerScratch;
	public GameObject ParticlesPlayerScratchPaint;
	public GameObject ParticlesWaterGeyser;

	// Sprites
	public Sprite StickyBulbSprite;
	public Sprite BouncyBulbSprite;
	public Sprite WaterBulbSprite;

	// Paint, by paint type: StickyPaint, BouncyPaint, Water, AntiWater, Blood, None, Lava
	public Color[] PaintColors = new Color[]
	{
		new Color(1f, 0.3f, 0.8f, 1f),
		new Color(0.3f, 1f, 0.2f, 1f),
		new Color(0.2f, 0.6f, 1f, 1f),
		new Color(1f, 0.9f, 0.1f, 1f),
		new Color(0.7f, 0f, 0f, 1f),
		Color.white,
		new Color(1f, 0.4f, 0f, 1f),
	};
	// Mask colours must differ from each other: the masks are read back pixel by pixel to find the
	// paint type under a point.
	public Color[] PaintMaskColors = new Color[]
	{
		Color.red,
		Color.green,
		Color.blue,
		Color.yellow,
		Color.magenta,
		Color.clear,
		Color.cyan,
	};
	public Texture2D[] PaintTextures;
	public Texture2D[] PaintMaskTextures;

	// Black where the water washes the paint off
	public Texture2D WaterMask;

	// Paint detection
	public int DetectionMinPxelCount = 10;
	public int AntiwaterPixelCount = 200;
	public float WaterRadius = 2;
	public float DefaultPaintSpawnerStep = 1;

	// Geysers
	public float GeyserMaxHeight = 50;
	public float GeyserYLimitTop = -3;
	public float GeyserYLimitBottom = -5;

	// Mucus
	public float MucusBounceMaxSpeed = 5;

	public Color GetPaintColor(PaintBullet.PaintType paintType)
	{
		return PaintColors[(int)paintType];
	}

	public Color GetPaintMaskColor(PaintBullet.PaintType paintType)
	{
		return PaintMaskColors[(int)paintType];
	}

	public Texture2D GetPaintTexture(PaintBullet.PaintType paintType)
	{
		return PaintTextures[(int)paintType];
	}

	public Texture2D GetPaintMaskTexture(PaintBullet.PaintType paintType)
	{
		return PaintMaskTextures[(int)paintType];
	}
}
