/*
 * A paint-reactive blob: matching paint spawns a neighbour blob, Kill bursts it and Desapear fades
 * it. Each change raises an event so the spawner that owns it can track its count, and a game
 * reset destroys it.
 */
using UnityEngine;

public class Mucus : GameActor
{

	public delegate void OnAddMucus (Mucus newMucus);

	public delegate void OnKillMucus (Mucus removedMucus);


	/// <summary>
	/// Shared by all blobs: each new one takes the next sorting order, so later blobs draw on top.
	/// </summary>
	public static int Prio = 0;

	public event OnAddMucus AddMucus;

	public event OnKillMucus KillMucus;

	public override void Reset ()
	{
		Destroy (gameObject);
	}

	protected override void Start ()
	{
		base.Start ();
		particleSystem.renderer.sortingLayerName = "ForegroundParticles";
	}


	void OnCollisionEnter (Collision col)
	{

	}

	public void HandlePaintShot (PaintBullet bullet)
	{
		// Only Bouncy blobs answer bouncy paint and only Sticky blobs answer sticky paint; any
		// other tag ignores every shot.
		bool goodType = (tag == "Bouncy") ? bullet.BulletPaintType == PaintBullet.PaintType.BouncyPaint : (tag == "Sticky" ? bullet.BulletPaintType == PaintBullet.PaintType.StickyPaint : false);
		if (goodType) {
			// The new blob sits one diameter back along the bullet's direction, on the side the
			// bullet came from.
			GameObject newMucus = Instantiate ((tag == "Bouncy") ? GD.PrefabBouncyMucus : (tag == "Sticky" ? GD.PrefabStickyMucus : GD.PrefabDeadlyMucus), transform.position - bullet.Direction * GetComponent<SphereCollider>().radius * 2, Quaternion.identity) as GameObject;

			newMucus.particleSystem.renderer.sortingLayerName = particleSystem.renderer.sortingLayerName;
			Mucus.Prio ++;
			newMucus.particleSystem.renderer.sortingOrder = Mucus.Prio;

			if (AddMucus != null)
				AddMucus (newMucus.GetComponent<Mucus>());

		}
	}

	public void Kill ()
	{
		ParticleSystem p = (Instantiate (GD.ParticlesMucusExplode, transform.position, Quaternion.identity) as GameObject).particleSystem;
		p.renderer.sortingLayerName = "ForegroundParticles2";
		Destroy (p.gameObject, p.duration + p.startLifetime + 0.1f);
		Destroy (gameObject);
		if (KillMucus != null)
			KillMucus (this);
		if (tag == "Deadly" && Random.Range (0f, 1f) < 0.25f)
			Instantiate (GD.PrefabCollectabe, transform.position, Quaternion.identity);
	}

	public void Desapear ()
	{
		particleSystem.enableEmission = false;
		collider.enabled = false;
		// Collision stops at once, but the object lives until its last particles have faded.
		Destroy (gameObject, particleSystem.duration + particleSystem.startLifetime);
		if (KillMucus != null)
			KillMucus (this);
	}
}
