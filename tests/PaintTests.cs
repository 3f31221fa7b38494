using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Painting (GameManager.PaintSpot, PaintWaterRadius, GetPaintType) and the paint shots, on the
/// floating Basic block of the first level (x 26..30, y 6..8: 128 x 64 px) and its ground.
/// </summary>
public class PaintTests : GameTest
{
	static readonly Vector3 BlockCenter = new Vector3(28f, 7f, 0f);

	static GameManager GM { get { return GameManager.Instance; } }

	// Runs game calls inside a frame, as the scripts do (objects they make then belong to the scene)
	internal static void InFrame(Action act)
	{
		Engine.TweenStep += act;
		Engine.Frame();
		Engine.TweenStep -= act;
	}

	internal static void Paint(float x, float y, PaintBullet.PaintType type)
	{
		InFrame(() => GM.PaintSpot(new Vector3(x, y, 0f), type));
	}

	// The paint type under a probe of w x h pixels
	static PaintBullet.PaintType Under(float x, float y, int w, int h)
	{
		return GM.GetPaintType(new Vector3(x, y, 0f), w / 32f, h / 32f);
	}

	static Color Pixel(string surface, int x, int y)
	{
		return GM.GetOverlay(Named(surface)).overlayObject.GetComponent<SpriteRenderer>().sprite.texture.GetPixels(x, y, 1, 1)[0];
	}

	static int Stars()
	{
		return UnityEngine.Object.FindObjectsOfType<Essence>().Length;
	}

	[Fact]
	public void ShotsPaintSurfacesAndWaterWashesThem()
	{
		Engine.SetJoysticks(1);
		Load(3);
		Frames(2);
		PlayerTests.Place(16f, 0f);
		PlayerTests.Place(74f, 0f);

		// Sticky up at the Basic block: its bottom is painted
		PlayerTests.Place(28f, 0f);
		Engine.SetAxis("LeftStick_Vertical", 1f);
		Press("B", 1);
		Frames(10);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(28f, 6.2f, 16, 16));
		Assert.Equal(Assets.GD.GetPaintColor(PaintBullet.PaintType.StickyPaint), Pixel("BasicBlock", 68, 0));

		// Through the Grid block: painted all along, the shot goes on
		PlayerTests.Place(34f, 0f);
		Press("B", 1);
		Frames(14);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(34f, 6.2f, 16, 16));
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(34f, 7.8f, 16, 16));
		Assert.True(Find<PaintBullet>().transform.position.y > 9f);

		// Water washes the Basic block
		PlayerTests.Place(28f, 0f);
		Press("X", 1);
		Frames(10);
		Assert.Equal(PaintBullet.PaintType.None, Under(28f, 6.2f, 64, 16));
	}

	[Fact]
	public void BloodPaintsOnlyUnpaintedSpotsWhileThePlayerLives()
	{
		Load(3);
		Paint(28f, 6f, PaintBullet.PaintType.StickyPaint);
		Paint(34f, 7f, PaintBullet.PaintType.StickyPaint);
		// Blood shots up at the painted and the bare part of the Basic block's bottom, and through the painted Grid block
		foreach (float x in new[] { 28f, 29.6f, 34f })
			InFrame(() =>
			{
				GameObject shot = (GameObject)UnityEngine.Object.Instantiate(Assets.GD.PrefabPaintBullet, new Vector3(x, 4f, 0f), Quaternion.identity);
				shot.GetComponent<PaintBullet>().BulletPaintType = PaintBullet.PaintType.Blood;
				shot.GetComponent<PaintBullet>().Launch(Vector3.up, 20f);
			});
		Frames(15);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(28f, 6.2f, 16, 16));
		Assert.Equal(PaintBullet.PaintType.Blood, Under(29.6f, 6.2f, 16, 16));
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(34f, 6.2f, 16, 16));
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(34f, 7f, 16, 16));
	}

	[Fact]
	public void PaintTypeNeedsMoreThanTheMinimumAndBloodComesLast()
	{
		Load(3);
		// Blood on the block's lower half, sticky on its upper half (x 0..63 px); bouncy on its right half
		Paint(27f, 6f, PaintBullet.PaintType.Blood);
		Paint(27f, 8f, PaintBullet.PaintType.StickyPaint);
		Paint(29f, 7f, PaintBullet.PaintType.BouncyPaint);

		// A column of 22 px across the line, 11 of each: sticky wins although blood came first
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(27f, 7f, 1, 22));
		// 10 of each: neither passes DetectionMinPxelCount
		Assert.Equal(PaintBullet.PaintType.None, Under(27f, 7f, 1, 20));
		Assert.Equal(PaintBullet.PaintType.Blood, Under(27f, 6.5f, 1, 22));
		// A row of 11 sticky then 11 bouncy px: the first to pass wins
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(28f, 7.5f, 22, 1));
	}

	[Fact]
	public void PaintSpotPaintsOnlyThePartOfADropOnTheSurface()
	{
		Load(3);
		// The sticky drop's left half black, to see which half lands
		Texture2D drop = Assets.GD.GetPaintTexture(PaintBullet.PaintType.StickyPaint);
		drop.SetPixels(0, 0, 32, 64, Enumerable.Repeat(Color.black, 32 * 64).ToArray());
		Color sticky = Assets.GD.GetPaintColor(PaintBullet.PaintType.StickyPaint);

		// Touching the block's left edge from outside: nothing of the drop is on it
		Paint(25f, 7f, PaintBullet.PaintType.StickyPaint);
		Assert.Null(GM.GetOverlay(Named("BasicBlock")));

		// On the left edge: the drop's right half, over the block's first 32 px
		Paint(26f, 7f, PaintBullet.PaintType.StickyPaint);
		Assert.Equal(sticky, Pixel("BasicBlock", 0, 0));
		Assert.Equal(sticky, Pixel("BasicBlock", 31, 63));
		Assert.Equal(0f, Pixel("BasicBlock", 32, 0).a);

		// On the top right corner: the drop's bottom left quarter, in the block's corner
		Paint(30f, 8f, PaintBullet.PaintType.StickyPaint);
		Assert.Equal(Color.black, Pixel("BasicBlock", 96, 32));
		Assert.Equal(Color.black, Pixel("BasicBlock", 127, 63));
		Assert.Equal(0f, Pixel("BasicBlock", 95, 63).a);
		Assert.Equal(0f, Pixel("BasicBlock", 127, 31).a);
		Assert.Equal(PaintBullet.PaintType.StickyPaint, Under(29.5f, 7.5f, 8, 8));
	}

	[Fact]
	public void WashingEnoughAntiWaterOrBloodDropsAStar()
	{
		Load(3);
		Frames(2);
		// A water shot at the ground the anti-water PaintCanon paints washes enough off for a star
		PlayerTests.Place(16f, 0f);
		PlayerTests.Place(402f, 0f);
		Frames(150);
		Assert.Equal(PaintBullet.PaintType.AntiWater, Under(406f, -0.2f, 16, 16));
		Vector3 aim = Camera.main.WorldToScreenPoint(new Vector3(406f, 0f, 0f));
		Engine.SetMouse(aim.x, aim.y);
		int stars = Stars();
		Press("X", 1);
		Frames(10);
		Assert.Equal(PaintBullet.PaintType.None, Under(406f, -0.2f, 16, 16));
		Assert.Equal(stars + 1, Stars());

		Load(3);
		Assets.GD.AntiwaterPixelCount = 4096;
		// A whole drop is 64 x 64 = 4096 px: not more than the count
		Paint(28f, 7f, PaintBullet.PaintType.AntiWater);
		stars = Stars();
		InFrame(() => GM.PaintWaterRadius(BlockCenter, true));
		Assert.Equal(PaintBullet.PaintType.None, Under(28f, 7f, 64, 64));
		Assert.Equal(stars, Stars());

		Assets.GD.AntiwaterPixelCount = 4095;
		foreach (PaintBullet.PaintType type in new[] { PaintBullet.PaintType.AntiWater, PaintBullet.PaintType.Blood, PaintBullet.PaintType.StickyPaint })
		{
			Paint(28f, 7f, type);
			stars = Stars();
			InFrame(() => GM.PaintWaterRadius(BlockCenter, true));
			Assert.Equal(PaintBullet.PaintType.None, Under(28f, 7f, 64, 64));
			Assert.Equal(type == PaintBullet.PaintType.StickyPaint ? stars : stars + 1, Stars());
		}
	}

	[Fact]
	public void WaterImpactsOfOneFrameAreQueued()
	{
		Load(3);
		float[] xs = { 45f, 55f, 65f };
		foreach (float x in xs)
			Paint(x, -1f, PaintBullet.PaintType.AntiWater);
		int stars = Stars();

		// The first is washed at once, the next in the frame's LateUpdate, the last a frame later
		InFrame(() =>
		{
			foreach (float x in xs)
				GM.PaintWaterRadius(new Vector3(x, -1f, 0f), true);
		});
		Assert.Equal(PaintBullet.PaintType.None, Under(45f, -1f, 64, 64));
		Assert.Equal(PaintBullet.PaintType.None, Under(55f, -1f, 64, 64));
		Assert.Equal(PaintBullet.PaintType.AntiWater, Under(65f, -1f, 64, 64));
		Assert.Equal(stars + 2, Stars());
		Frames(1);
		Assert.Equal(PaintBullet.PaintType.None, Under(65f, -1f, 64, 64));
		Assert.Equal(stars + 3, Stars());
	}
}
