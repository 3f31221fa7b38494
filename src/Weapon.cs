/*
 * A base weapon with a cooldown. fireElapsedTime climbs to fireDelay and stops there, and CanShoot
 * gates firing. Fire spawns and launches a projectile at the gun anchor and restarts the timer.
 * Touching the player hides this object and disables its collider.
 */
using UnityEngine;

public class Weapon : GameActor
{
	public Projectile projectile;
	public bool oneShot;
	public GameObject gunObject;

	public GameObject gunParticles;

	public float fireDelay = 0.2f;
	public float projectileVelocity = 30;

	protected float fireElapsedTime;

	public override void Reset()
	{

	}

	protected override void Start()
	{
		base.Start ();
		fireElapsedTime = fireDelay;
	}

	void Update()
	{
		if(fireElapsedTime < fireDelay)
			fireElapsedTime = Mathf.Min (fireElapsedTime + Time.deltaTime, fireDelay);
	}

	public virtual bool CanShoot (bool continuous)
	{
		// Exact equality works because Update clamps the timer to fireDelay; a oneShot weapon
		// refuses continuous fire.
		return fireElapsedTime == fireDelay && (!continuous || !oneShot);
	}

	public virtual bool CanShoot (bool continuous, float delay)
	{
		// Passes once the timer has reached this delay (the timer stops at fireDelay).
		return fireElapsedTime >= delay && (!continuous || !oneShot);
	}

	public virtual GameObject Fire (Vector3 direction, string button)
	{
		// Default Weapon
		Projectile bullet = Instantiate (projectile, new Vector3(PlayerController.Instance.GunProjectileAnchor.x, PlayerController.Instance.GunProjectileAnchor.y, -0.005f), projectile.transform.localRotation) as Projectile;
		bullet.Launch (direction, projectileVelocity);
		
		fireElapsedTime = 0; // Reset Fire timer
		return bullet.gameObject;
	}

	public void ResetFireElapsedTime ()
	{
		fireElapsedTime = 0;
	}

	public void SetFireElapsedTimeToMax ()
	{
		fireElapsedTime = fireDelay;
	}

	protected virtual void OnTriggerEnter (Collider col)
	{
		if (col.gameObject.tag == "Player") {
			renderer.enabled = false;
			collider.enabled = false;
		}
	}

	public override string ToString()
	{
		return gameObject.name;
	}
}
