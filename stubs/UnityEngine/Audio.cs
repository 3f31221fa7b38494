// Stand-in for Unity 4's AudioClip, AudioSource and AudioListener (UnityEngine): no sound device;
// a source keeps its clip, volume, pitch and play position, and a clip that does not loop stops
// playing after its length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float clipLength;

		/// <summary>Length in seconds.</summary>
		public float length
		{
			get { return clipLength; }
		}

		// As Unity's: the length is lengthSamples / frequency seconds; the samples are silence.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = frequency > 0 ? lengthSamples / (float)frequency : 0f;
			return clip;
		}
	}

	public class AudioListener : Behaviour
	{
		static float masterVolume = 1f;

		public static float volume
		{
			get { return masterVolume; }
			set { masterVolume = Mathf.Clamp01(value); }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		/// <summary>The play position in seconds.</summary>
		public float time { get; set; }
		float sourceVolume = 1f, sourcePitch = 1f;
		bool playing, paused;

		public float volume
		{
			get { return sourceVolume; }
			set { sourceVolume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return sourcePitch; }
			set { sourcePitch = Mathf.Clamp(value, -3f, 3f); }
		}

		// A disabled source, or one on an inactive object, is silent.
		public bool isPlaying
		{
			get { return playing && enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>Plays the clip from the start, or resumes it after Pause.</summary>
		public void Play()
		{
			if (!enabled || !gameObject.activeInHierarchy || clip == null)
			{
				return;
			}
			if (!paused)
			{
				time = 0f;
			}
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			if (playing)
			{
				playing = false;
				paused = true;
			}
		}

		public void Stop()
		{
			playing = paused = false;
			time = 0f;
		}

		internal override void OnEngineAwake()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		// Disabling a source stops it; turning it on again plays it from the start when playOnAwake.
		internal override void OnEngineEnable()
		{
			Stop();
			if (playOnAwake)
			{
				Play();
			}
		}

		/// <summary>Advances every playing source by dt seconds (times its pitch).</summary>
		internal static void Step(float dt)
		{
			List<AudioSource> sources = Engine.Active<AudioSource>().ToList();
			foreach (AudioSource s in sources)
			{
				if (!s.enabled)
				{
					s.Stop();
					continue;
				}
				if (!s.playing)
				{
					continue;
				}
				if (s.clip == null)
				{
					s.Stop();
					continue;
				}
				s.time += dt * Mathf.Abs(s.pitch);
				if (s.time >= s.clip.length)
				{
					if (s.loop && s.clip.length > 0f)
					{
						s.time = Mathf.Repeat(s.time, s.clip.length);
					}
					else
					{
						s.Stop();
					}
				}
			}
		}

		internal override string State()
		{
			return "AudioSource" + (enabled ? "" : " off") + " clip=" + (clip != null ? clip.name : "none")
				+ " volume=" + RenderText.Number(volume) + " pitch=" + RenderText.Number(pitch)
				+ (loop ? " loop" : "") + (isPlaying ? " playing" : paused ? " paused" : " stopped")
				+ (priority != 128 ? " priority=" + priority : "");
		}
	}
}
