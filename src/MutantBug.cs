using UnityEngine;

/// <summary>
/// Bug spawned by a BugSpawner. It flies at the player, who dies on touching it (Enemies layer),
/// and sleeps while the player stays in its zone's inside zone. Paint kills it.
/// </summary>
public class MutantBug : GameActor
{
	public BugZone zone;
	public float speed = 4;

	private bool dead;

	/// <summary>
	/// Spawned bugs are removed on reset, as the zone's bug count goes back to zero.
	/// </summary>
	public override void Reset()
	{
		Destroy(gameObject);
	}

	protected override void Start()
	{
		base.Start();

		gameObject.layer = LayerMask.NameToLayer(GameManager.LAYER_ENEMIES);

		// Keeps track of the bug in its zone
		zone.RegisterBug(this);
	}

	void Update()
	{
		if (dead)
			return;

		// The bug sleeps while the player stays in the inside zone
		if (zone.insideZone && zone.insideZone.PlayerInside)
			return;

		Vector3 toPlayer = PlayerController.Instance.collider.bounds.center - transform.position;
		toPlayer.z = 0;
		transform.position += toPlayer.normalized * Mathf.Min(speed * Time.deltaTime, toPlayer.magnitude);

		// Faces the player, the sprite looking left when unrotated
		transform.rotation = toPlayer.x < 0 ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up);
	}

	/// <summary>
	/// Killed by paint; a star is dropped when dropStar is set. Only the first kill counts.
	/// </summary>
	public void Kill(bool dropStar)
	{
		if (dead)
			return;

		dead = true;
		zone.RemoveBug(this);

		if (dropStar)
			Instantiate(GD.PrefabCollectabe, transform.position, Quaternion.identity);

		Destroy(gameObject);
	}
}
