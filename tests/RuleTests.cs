using UnityEngine;
using Xunit;

public class RuleTests : LevelTest
{
	public RuleTests() : base(false) { }

	[Fact]
	public void MusicLayerFadesResumeFromTheCurrentVolumeAndPitchFadesSpanZeroToOne()
	{
		Load(3);
		Frames(2);
		MusicManager music = GameManager.Instance.Music;
		music.SetMusic(2, Assets.GD.SoundData.GooomStressMusic, 0.8f, true);
		music.VolFadeIn(2, 1f);
		Frames(25);
		Assert.Equal(0.4f, Layer(2).volume, 2);

		// From half the reference volume, a fade out has half its way left, then pauses the loop
		music.VolFadeOut(2, 1f);
		Frames(10);
		Assert.Equal(0.24f, Layer(2).volume, 2);
		Frames(16);
		Assert.Equal(0f, Layer(2).volume);
		Assert.False(Layer(2).isPlaying);
		music.VolFadeIn(2, 1f);
		Frames(10);
		Assert.True(Layer(2).isPlaying);
		Assert.Equal(0.16f, Layer(2).volume, 2);

		music.PitchFadeOut(1f);
		Frames(25);
		Assert.Equal(0.5f, Layer(0).pitch, 2);
		Assert.Equal(0.5f, Layer(2).pitch, 2);
		Frames(26);
		Assert.Equal(0f, Layer(0).pitch);
		music.PitchFadeIn(1f);
		Frames(10);
		Assert.Equal(0.2f, Layer(0).pitch, 2);
	}

	[Fact]
	public void MusicRestoredAtTheCheckpointPausesFadingAndSilentLayers()
	{
		Load(3);
		Frames(2);
		MusicManager music = GameManager.Instance.Music;
		// Layer 1 plays silently, layer 2 is fading out when the checkpoint saves the music
		music.SetMusic(1, Assets.GD.SoundData.GooomStressMusic, 1f, true);
		music.SetMusic(2, Assets.GD.SoundData.VictimComplete, 0.6f, true);
		music.SetVolume(2, 0.6f);
		music.VolFadeOut(2, 3f);
		WalkFrom(148f);
		Assert.True(Layer(1).isPlaying);
		Assert.True(Layer(2).isPlaying && Layer(2).volume > 0f);
		music.SetVolume(0, 0.3f);
		// A one-shot clip on layer 2 after the save
		music.SetMusic(2, Assets.GD.SoundData.GooomStressMusic, 1f, false);

		Die();
		Assert.True(Layer(0).isPlaying);
		Assert.Equal(1f, Layer(0).volume);
		Assert.False(Layer(1).isPlaying);
		Assert.False(Layer(2).isPlaying);
		Assert.Equal(0f, Layer(2).volume);
		Assert.Equal("VictimComplete", Layer(2).clip.name);
		// The restored loop resumes on a fade in
		music.VolFadeIn(2, 1f);
		Frames(5);
		Assert.True(Layer(2).isPlaying);
	}

	[Fact]
	public void VictimsSavedBeforeShowFadedAndStaySavedUnderPrevLevel()
	{
		PlayerPrefs.SetString("PrevLevel", "4");
		PlayerPrefs.SetString("3", "n_y_n_");
		Load(3);
		Frames(5);
		Assert.Contains("material=RGBA(1.00, 1.00, 1.00, 0.50)", Line("Victim", 143f));
		Assert.DoesNotContain("material=", Line("Victim", 66f));
		Assert.Contains("Label (100, 10, 80, 80) texture=VictimAlready", Engine.ScreenText());

		WalkFrom(63f, 10);
		WalkFrom(416f, 10);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("y_y_n_", PlayerPrefs.GetString("3"));
		Assert.Equal("", PlayerPrefs.GetString("4"));
	}

	[Fact]
	public void TriggerFiresOnceAndResetUndoesItUnlessKeptByACheckpoint()
	{
		Load(3);
		Frames(5);
		WalkFrom(102f, 10);
		Assert.Equal("", Engine.ObjectsText("Door"));
		// Out and in again: a trigger fires only once
		WalkFrom(100f, 10);
		Assert.Equal("", Engine.ObjectsText("Door"));
		Die();
		Assert.Contains("collider on", Engine.ObjectsText("Door"));

		// Fired again after the reset; the rescue sends its star to the reward trigger, whose
		// client, the lift, comes down; the middle checkpoint then keeps the door and the bulb
		ShootBulb();
		WalkFrom(102f, 10);
		WalkFrom(141f, 10);
		Frames(100);
		Assert.Contains("RewardPlatform (126.00, 8.00,", Engine.ObjectsText("RewardPlatform"));
		WalkFrom(148f);
		Die();
		Assert.Equal(new Vector3(152f, 0f, 0f), PlayerAt);
		Assert.Equal("", Engine.ObjectsText("Door"));
		Assert.Contains("SpriteRenderer off", Line("Bulb", 102f));
		Assert.Contains("RewardPlatform (126.00, 8.00,", Engine.ObjectsText("RewardPlatform"));
	}

	[Fact]
	public void ExitOfTheLastLevelNotesTheSelectionNext()
	{
		Load(4);
		Frames(5);
		WalkFrom(76f, 10);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("4", PlayerPrefs.GetString("PrevLevel"));
		Assert.Equal("2", PlayerPrefs.GetString("NextLevel"));
		Assert.Equal("n_", PlayerPrefs.GetString("4"));
	}
}
