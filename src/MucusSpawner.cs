/*
 * Spawns blobs of the type named by its tag at a timed rate while the player is in its zone.
 * Spawners nested under other spawners pass every registration, growth and removal up to the
 * topmost one. That topmost spawner keeps the single list that the cap is checked against.
 */
using UnityEngine;
using System.Collections.Generic;

public class MucusSpawner : GameActor
{

	public PlayerDetectZone zone;

	public float spawnRate = 0.25f;
	public int maxCount = 50;
	protected float spawnElapsedTime = 1f;
	protected List<Mucus> mucusList;
	protected GameObject mucusPrefab;

	public override void Reset ()
	{
		spawnElapsedTime = spawnRate;
		// Only drops the references; each blob destroys itself on the same reset.
		mucusList.Clear ();
	}


	protected override void Start ()
	{
		base.Start ();
		// Starting at spawnRate makes the first blob appear on the first frame the player is
		// inside.
		spawnElapsedTime = spawnRate;
		mucusPrefab = (tag == "Bouncy") ? GD.PrefabBouncyMucus : (tag == "Sticky" ? GD.PrefabStickyMucus : GD.PrefabDeadlyMucus);
		mucusList = new List<Mucus>();
	}

	protected virtual void Update ()
	{
		// A nested spawner's blobs are in the list of the group's top spawner, under its cap.
		MucusSpawner group = this;
		while (group.transform.parent && group.transform.parent.GetComponent<MucusSpawner>())
			group = group.transform.parent.GetComponent<MucusSpawner>();
		if (zone.PlayerInside && group.mucusList.Count < group.maxCount) {
			spawnElapsedTime += Time.deltaTime;
			if (spawnElapsedTime >= spawnRate) {
				// Random offset of up to one unit on x and y around the spawner.
				Mucus newMucus = (Instantiate (mucusPrefab, transform.position + new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0), Quaternion.identity) as GameObject).GetComponent<Mucus>();

				RegisterMucus (newMucus);
				spawnElapsedTime = 0;
			}
		}
	}

	protected void RegisterMucus (Mucus m)
	{
		if (transform.parent && transform.parent.GetComponent<MucusSpawner>()) {
			transform.parent.GetComponent<MucusSpawner>().RegisterMucus (m);
		} else {
			m.renderer.sortingOrder = Mucus.Prio;
			m.AddMucus += OnAddMucus;
			m.KillMucus += OnKillMucus;
			mucusList.Add (m);
			Mucus.Prio ++;
		}
	}

	void OnKillMucus (Mucus m)
	{
		if (transform.parent && transform.parent.GetComponent<MucusSpawner>()) {
			transform.parent.GetComponent<MucusSpawner>().OnKillMucus (m);
		} else {
			mucusList.Remove (m);
		}
	}

	void OnAddMucus (Mucus newMucus)
	{
		if (transform.parent && transform.parent.GetComponent<MucusSpawner>()) {
			transform.parent.GetComponent<MucusSpawner>().OnAddMucus (newMucus);
		} else {
			mucusList.Add (newMucus);
			newMucus.AddMucus += OnAddMucus;
			newMucus.KillMucus += OnKillMucus;
			// Growth from paint can push past maxCount; the oldest blob then fades, and its kill
			// event takes it off the list.
			if (mucusList.Count > maxCount) {
				mucusList [0].Desapear ();
			}
		}
	}
}
