/*
 * Flame actor whose particle emission and collider are turned off by paint bullets of any type
 * except sticky paint. Update counts the time the fire has been out and relights it after
 * respawnDelay. Moving the transform keeps hitInfos.point on its position. Fires flagged
 * DestroyOnReset get a random particle lifetime and are destroyed on Reset, or one second after
 * being put out.
 */
using System;
using UnityEngine;

public class Fire : GameActor
{
	public const PaintBullet.PaintType FlammablePaint = PaintBullet.PaintType.StickyPaint;
	public const float LightOnDistance = 1f;
	private Vector3 previousPos;
	private RaycastHit hitInfos;
	private bool destroyOnReset;
	private float elapsedTime;
	public float respawnDelay = 2f;

	public RaycastHit HitInfos
	{
		get
		{
			return this.hitInfos;
		}
		set
		{
			this.hitInfos = value;
		}
	}

	public bool DestroyOnReset
	{
		get
		{
			return this.destroyOnReset;
		}
		set
		{
			this.destroyOnReset = value;
		}
	}

	public override void Reset()
	{
		if (this.DestroyOnReset)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	protected override void Start()
	{
		base.Start();
		this.previousPos = base.transform.position;
		base.particleSystem.renderer.sortingLayerName = "ForegroundParticles";
		if (this.DestroyOnReset)
		{
			base.particleSystem.startLifetime = UnityEngine.Random.Range(1f, 1.8f);
		}
	}

	private void Update()
	{
		if (this.previousPos != base.transform.position)
		{
			this.hitInfos.point = base.transform.position;
			this.previousPos = base.transform.position;
		}
		// The relight timer only advances while emission is off. For example, with respawnDelay 2
		// the flame and its collider return about two seconds after Stop.
		if (!base.particleSystem.enableEmission)
		{
			this.elapsedTime += Time.deltaTime;
			if (this.elapsedTime >= this.respawnDelay)
			{
				this.elapsedTime = 0f;
				base.particleSystem.enableEmission = true;
				base.collider.enabled = true;
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		// Checking enableEmission first makes hits on a fire that is already out do nothing.
		if (base.particleSystem.enableEmission && col.tag == "PaintBullet" && col.GetComponent<PaintBullet>().BulletPaintType != FlammablePaint)
		{
			this.Stop();
		}
	}

	public void Stop()
	{
		base.particleSystem.enableEmission = false;
		base.collider.enabled = false;
		if (this.destroyOnReset)
		{
			UnityEngine.Object.Destroy(base.gameObject, 1f);
		}
	}
}
