/*
 * Paint spawner actor that paints the surface along the line from itself to nexPoint and drops
 * paint bullets from it. The line is split into slotCount slots stepDist apart. While the player
 * is within activeDistance of either end, each unfinished slot is raycast along transform.up and
 * marked done once painted on screen or once found to have no surface. Painted slots become
 * available for drops: every dropSpawnDelay, one random available slot spawns a drop and is
 * withheld until the drop's Splash event returns its id. Upright spawners also show sign effects
 * at random slots every vaporSpawnDelay, and a generic trigger gates the drops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaintSpawner : GameActor
{
	public PaintBullet.PaintType paintType;
	public float rayDist = 2f;
	public float stepDist = 1f;
	public float dropSpawnDelay = 0.5f;
	public float vaporSpawnDelay = 2f;
	public float activeDistance = 10f;
	public GameObject signEffect;
	public float spotScreenDistance;
	public PaintSpawner nexPoint;
	private float elapsedTime;
	private float vaporElapsedTime;
	private int slotCount;
	private Vector3 offset;
	private List<int> availableSlots;
	private bool triggered = true;
	private bool[] spotDone;
	private bool allSpotsDone;

	public override void Reset()
	{
		// The slot state exists only when nexPoint is set, since Start allocates it only then.
		if (this.nexPoint)
		{
			this.allSpotsDone = false;
			this.elapsedTime = UnityEngine.Random.Range(0f, this.dropSpawnDelay);
			this.vaporElapsedTime = UnityEngine.Random.Range(0f, this.vaporSpawnDelay);
			this.availableSlots.Clear();
			this.spotDone = new bool[this.slotCount];
			for (int i = 0; i < this.slotCount; i++)
			{
				this.spotDone[i] = false;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		if (this.nexPoint)
		{
			this.elapsedTime = UnityEngine.Random.Range(0f, this.dropSpawnDelay);
			this.vaporElapsedTime = UnityEngine.Random.Range(0f, this.vaporSpawnDelay);
			this.offset = this.nexPoint.transform.position - base.transform.position;
			this.availableSlots = new List<int>();
			// For example, an offset of 5.5 with stepDist 1 truncates to 5 slots. A stepDist of 0
			// counts slots with the default step instead.
			this.slotCount = (int)(this.offset.magnitude / ((this.stepDist != 0f) ? this.stepDist : GD.DefaultPaintSpawnerStep));
			this.spotDone = new bool[this.slotCount];
			for (int i = 0; i < this.slotCount; i++)
			{
				this.spotDone[i] = false;
			}
		}
	}

	private void SpawnPaintSpots()
	{
		int doneCount = 0;
		for (int i = 0; i < this.slotCount; i++)
		{
			if (!this.spotDone[i])
			{
				this.SpawnPaintSpot(i);
			}
			if (this.spotDone[i])
			{
				doneCount++;
			}
		}
		// Once every slot is done, Update stops calling this.
		this.allSpotsDone = (doneCount == this.slotCount);
	}

	private void SpawnPaintSpot(int slotIndex)
	{
		// With stepDist 0, every slot maps onto the spawner's own position, and painting below is
		// skipped.
		Vector3 slotPosition = base.transform.position + this.offset.normalized * slotIndex * this.stepDist;
		RaycastHit hit;
		if (Physics.Raycast(slotPosition, base.transform.up, out hit, this.rayDist, GameManager.LAYERMASK_COLLISIONS))
		{
			// A negative spotScreenDistance disables the on-screen check. An off-screen slot stays
			// undone and is retried on a later frame.
			if (this.spotScreenDistance < 0f || GameManager.Instance.IsSphereOnScreen(hit.point, 2f + this.spotScreenDistance))
			{
				if (this.paintType != PaintBullet.PaintType.Water && this.stepDist != 0f)
				{
					GameManager.Instance.PaintSpot(hit.point, this.paintType);
				}
				this.availableSlots.Add(slotIndex);
				this.spotDone[slotIndex] = true;
			}
		}
		else
		{
			// A slot with no surface within rayDist is marked done but never becomes available for
			// drops.
			this.spotDone[slotIndex] = true;
		}
	}

	private void Update()
	{
		if (!this.nexPoint)
		{
			return;
		}
		// Out of range of both ends, the method returns before the vapor and drop logic too.
		if (Vector3.Distance(base.transform.position, PlayerController.Instance.transform.position) < this.activeDistance || Vector3.Distance(this.nexPoint.transform.position, PlayerController.Instance.transform.position) < this.activeDistance)
		{
			if (!this.allSpotsDone)
			{
				this.SpawnPaintSpots();
			}
		}
		else
		{
			return;
		}
		// Vapor and drops run only while the spawner is nearly upright (up.y at least 0.9).
		if (base.transform.up.y < 0.9f)
		{
			return;
		}
		this.vaporElapsedTime += Time.deltaTime;
		if (this.vaporElapsedTime >= this.vaporSpawnDelay)
		{
			this.vaporElapsedTime = 0f;
			// The vapor slot uses stepDist directly; the drop code below falls back to the default
			// step.
			int index = UnityEngine.Random.Range(0, this.slotCount);
			Vector3 slotPosition = base.transform.position + this.offset.normalized * (index * this.stepDist);
			RaycastHit hit;
			if (Physics.Raycast(slotPosition, Vector3.up, out hit, this.rayDist, GameManager.LAYERMASK_COLLISIONS))
			{
				// Water always passes this test. Other types show only where the surface still
				// carries this paint.
				if (this.paintType == PaintBullet.PaintType.Water || GameManager.Instance.GetPaintType(hit.point, 0.5f, 0.5f) == this.paintType)
				{
					GameObject sign = UnityEngine.Object.Instantiate(this.signEffect, hit.point, this.signEffect.transform.localRotation) as GameObject;
					sign.renderer.sortingLayerName = "ForegroundParticles";
					sign.particleSystem.startColor = GD.GetPaintColor(this.paintType);
					UnityEngine.Object.Destroy(sign, sign.particleSystem.startLifetime);
				}
			}
		}
		if (this.dropSpawnDelay <= 0f || !this.triggered)
		{
			return;
		}
		this.elapsedTime += Time.deltaTime;
		if (this.elapsedTime >= this.dropSpawnDelay && this.availableSlots.Count != 0)
		{
			this.elapsedTime = 0f;
			int slot = this.availableSlots[UnityEngine.Random.Range(0, this.availableSlots.Count)];
			Vector3 slotPosition = base.transform.position + this.offset.normalized * (slot * ((this.stepDist != 0f) ? this.stepDist : GD.DefaultPaintSpawnerStep));
			RaycastHit hit;
			if (Physics.Raycast(slotPosition, Vector3.up, out hit, this.rayDist, GameManager.LAYERMASK_COLLISIONS))
			{
				if (this.paintType == PaintBullet.PaintType.Water || GameManager.Instance.GetPaintType(hit.point, 0.5f, 0.5f) == this.paintType)
				{
					// The slot is withheld until the drop's Splash hands DropId back through
					// OnDropSplash.
					this.availableSlots.Remove(slot);
					GameObject sign = UnityEngine.Object.Instantiate(this.signEffect, hit.point, this.signEffect.transform.localRotation) as GameObject;
					sign.renderer.sortingLayerName = "ForegroundParticles";
					sign.particleSystem.startColor = GD.GetPaintColor(this.paintType);
					UnityEngine.Object.Destroy(sign, sign.particleSystem.startLifetime);
					PaintBullet drop = ((GameObject)UnityEngine.Object.Instantiate(GD.PrefabPaintBullet, hit.point, Quaternion.identity)).GetComponent<PaintBullet>();
					drop.BulletPaintType = this.paintType;
					drop.DropId = slot;
					drop.GravityDelay = 1f;
					drop.Splash += this.OnDropSplash;
				}
			}
		}
	}

	private void OnDropSplash(int dropId)
	{
		this.availableSlots.Add(dropId);
	}

	public override void OnGenericTriggerInit()
	{
		this.triggered = false;
	}

	public override void OnGenericTriggerEnter()
	{
		if (!this.triggered)
		{
			this.triggered = true;
			// Setting the timer to the full delay lets the first drop spawn on the next eligible
			// frame.
			this.elapsedTime = this.dropSpawnDelay;
		}
	}

	private void OnDrawGizmos()
	{
		if (this.nexPoint)
		{
			Debug.DrawLine(base.transform.position, this.nexPoint.transform.position, Color.black, 1f);
		}
	}
}
