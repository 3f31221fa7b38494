using UnityEngine;

/// <summary>
/// Spawns a bug every spawnDelay seconds while the player is in its zone and the zone is not full.
/// A paint shot stops it until the next reset.
/// </summary>
public class BugSpawner : GameActor
{
	public BugZone zone;
	public GameObject bugPrefab;
	public float spawnDelay = 2;

	private float elapsedTime;
	private bool hit;

	public override void Reset()
	{
		if (NoReset)
			return;

		elapsedTime = 0;
		hit = false;
	}

	void Update()
	{
		if (hit || !zone.PlayerInside || zone.Full)
			return;

		elapsedTime += Time.deltaTime;
		if (elapsedTime >= spawnDelay)
		{
			MutantBug bug = (Instantiate(bugPrefab, transform.position, Quaternion.identity) as GameObject).GetComponent<MutantBug>();
			// The bug registers itself in the zone when it starts
			bug.zone = zone;
			elapsedTime = 0;
		}
	}

	/// <summary>
	/// Hit by a paint shot: no more bugs until the next reset.
	/// </summary>
	public void Hit()
	{
		hit = true;
	}
}
