// Stand-in for Unity 4's ParticleSystem (UnityEngine): no particles are simulated; it holds the
// settings the game reads and writes (start colour, lifetime, speed, emission) and whether it plays.
// Its renderer is the Renderer on its object (a ParticleSystemRenderer in the example's prefabs).

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float duration { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		bool playing;

		public void Play()
		{
			playing = true;
		}

		// Removes the live particles; there are none to remove here.
		public void Clear()
		{
		}

		internal override void OnEngineAwake()
		{
			if (playOnAwake)
			{
				playing = true;
			}
		}

		internal override string State()
		{
			return "ParticleSystem emission=" + (enableEmission ? "on" : "off") + " rate=" + RenderText.Number(emissionRate)
				+ " color=" + startColor + (playing ? " playing" : " stopped");
		}
	}
}
