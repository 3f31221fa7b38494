using UnityEngine;

/// <summary>
/// The game's particle feedbacks, set on the GameData asset. Each one spawns its particle prefab,
/// which removes itself once its last particle is gone.
/// </summary>
[System.Serializable]
public class FeedbackData
{
	/// <summary>
	/// A particle prefab played where something happens.
	/// </summary>
	[System.Serializable]
	public class ParticleFeedback
	{
		public GameObject prefab;

		/// <summary>
		/// Spawns the particles at position under parent (none when null) and returns them, so the
		/// caller can colour them.
		/// </summary>
		public ParticleSystem Play(Vector3 position, Transform parent)
		{
			ParticleSystem particle = ((GameObject)Object.Instantiate(prefab, position, prefab.transform.rotation)).particleSystem;
			// Parenting makes the particles follow a moving ground or gun.
			particle.transform.parent = parent;
			particle.renderer.sortingLayerName = GameManager.SORTINGLAYER_FOREGROUND_PARTICLES;
			particle.Play();

			// Destroyed after the whole emission and the longest particle life, plus 0.1 s.
			Object.Destroy(particle.gameObject, particle.duration + particle.startLifetime + .1f);

			return particle;
		}
	}

	// Paint
	public ParticleFeedback PaintImpact = new ParticleFeedback();
	public ParticleFeedback PaintImpactThin = new ParticleFeedback();
	public ParticleFeedback PaintImpactFromPlayer = new ParticleFeedback();
	public ParticleFeedback PaintGunShot = new ParticleFeedback();

	// Player
	public ParticleFeedback PlayerFootStep = new ParticleFeedback();
	public ParticleFeedback PlayerFootStep_Metal = new ParticleFeedback();
	public ParticleFeedback PlayerFootStep_Paint = new ParticleFeedback();
	public ParticleFeedback PlayerLand = new ParticleFeedback();
	public ParticleFeedback PlayerLand_Metal = new ParticleFeedback();
	public ParticleFeedback PlayerLand_Paint = new ParticleFeedback();
	public ParticleFeedback PlayerJump_NoPaint = new ParticleFeedback();
	public ParticleFeedback PlayerJump_FromPaint = new ParticleFeedback();
	public ParticleFeedback PlayerDrift = new ParticleFeedback();
	public ParticleFeedback PlayerDrift_Paint = new ParticleFeedback();
	public ParticleFeedback PlayerPaddle = new ParticleFeedback();

	// Level and enemies
	public ParticleFeedback BulbExplode = new ParticleFeedback();
	public ParticleFeedback LaserBreak = new ParticleFeedback();
	public ParticleFeedback GoomGallop = new ParticleFeedback();
	public ParticleFeedback GoomGallopPaint = new ParticleFeedback();
}
