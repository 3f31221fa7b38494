using UnityEngine;

/// <summary>
/// The game's sounds, set on the GameData asset. Each sound entry knows its clip and how to play it
/// on a given source; the music clips are handed to the MusicManager or an AudioSource as they are.
/// </summary>
[System.Serializable]
public class SoundData
{
	/// <summary>
	/// A clip with the volume, pitch and loop it is played with.
	/// </summary>
	[System.Serializable]
	public class Sound
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop = false;

		/// <summary>
		/// Plays the sound on the source unless the source is still playing something.
		/// </summary>
		public void Setup(AudioSource source)
		{
			if (source.isPlaying)
				return;

			ForceSetup(source);
		}

		/// <summary>
		/// Plays the sound on the source, cutting whatever it was playing.
		/// </summary>
		public void ForceSetup(AudioSource source)
		{
			ForceSetup(source, 0);
		}

		/// <summary>
		/// Same as ForceSetup, the pitch raised by pitchOffset (LevelEnd raises it for each victim
		/// revealed).
		/// </summary>
		public void ForceSetup(AudioSource source, float pitchOffset)
		{
			source.clip = clip;
			source.volume = volume;
			source.pitch = pitch + pitchOffset;
			source.loop = loop;
			source.Play();
		}
	}

	// Player
	public Sound PlayerJump = new Sound();

	// Stars and victims
	public Sound StarCollect = new Sound();
	public Sound StarBounce = new Sound();
	public Sound VictimCall = new Sound();
	public Sound VictimCollect = new Sound();
	public Sound VictimPop = new Sound();

	// Level
	public Sound CheckpointActivation = new Sound();
	public Sound MoulinCreak = new Sound();
	public Sound BuzzsawLoop = new Sound { loop = true };
	public Sound GeyserLoop = new Sound { loop = true };
	public Sound LaserLoop = new Sound { loop = true };

	// Enemies
	public Sound GoomGrunt = new Sound();
	public Sound GoomSurprise = new Sound();

	// Menus
	public Sound MenuInput = new Sound();

	// Music
	public AudioClip GooomStressMusic;
	public AudioClip VictimComplete;
	public AudioClip VictimNotComplete;
}
