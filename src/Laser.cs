/*
 * Laser actor that casts a ray upward to find the surface it hangs from. It anchors the beam one
 * normal-length off that surface's collider center, casts back down to the opposite surface, and
 * places itself at the midpoint. Setting State swaps the line color, animation and looping sound.
 * It also zeroes distance and the timer so that LateUpdate rebuilds the beam. Each frame
 * LateUpdate re-measures the beam, sizes the kill zone when On or the detection box when Sleep,
 * and prunes the players and enemies the trigger callbacks have gathered in objectsIn. A laser
 * that starts asleep is the big variant: anything staying inside for trapDelay turns it On, and it
 * sleeps again after backToSleepDelay once empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Laser : GameActor
{
	public LaserState state = LaserState.Off;
	public float trapDelay = 0.5f;
	public float backToSleepDelay = 2f;
	private Vector3 start;
	private Vector3 baseCenter;
	private float distance;
	private Vector3 prevPosition;
	private Vector3 initialPosition;
	private LaserState initialState;
	private float elapsedTime;
	private bool isReset;
	private GameObject laserObjects;
	private List<Collider> objectsIn;
	private bool isBig;
	private float zoneThickness;

	public LaserState State
	{
		get
		{
			return this.state;
		}
		set
		{
			// Resetting the sprite to black clears the blink colour left by the Sleep countdown.
			this.laserObjects.GetComponentInChildren<SpriteRenderer>().color = Color.black;
			LineRenderer line = this.laserObjects.GetComponent<LineRenderer>();
			switch (value)
			{
			case LaserState.On:
				if (this.isBig)
				{
					line.SetColors(Color.cyan, Color.cyan);
					this.laserObjects.GetComponent<Animator>().Play("OnBig");
				}
				else
				{
					line.SetColors(Color.red, Color.red);
					this.laserObjects.GetComponent<Animator>().Play("On");
				}
				base.audio.enabled = true;
				break;
			case LaserState.Sleep:
				line.SetColors(new Color(0f, 1f, 1f, 0.5f), new Color(0f, 1f, 1f, 0.5f));
				this.laserObjects.GetComponent<Animator>().Play("Sleep");
				base.audio.enabled = false;
				break;
			case LaserState.Off:
				// The break effect plays only when going from On to Off. It reads the old state,
				// so it must run before state is overwritten below.
				if (this.state == LaserState.On)
				{
					GD.FeedbackData.LaserBreak.Play(this.baseCenter, base.transform.parent);
				}
				this.laserObjects.GetComponent<Animator>().Play("Off");
				base.audio.enabled = false;
				break;
			}
			this.state = value;
			// Zeroing distance makes the next measured length differ, which forces LateUpdate to
			// rebuild the line and collider for the new state.
			this.distance = 0f;
			this.elapsedTime = 0f;
		}
	}

	public override void Reset()
	{
		base.transform.position = this.initialPosition;
		// NoReset lasers still go back to their initial position but keep their current state.
		if (!this.NoReset)
		{
			this.State = this.initialState;
		}
		ParticleSystem[] particles = this.laserObjects.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Clear();
		}
		// isReset makes the next LateUpdate skip one frame.
		this.isReset = true;
		this.objectsIn.Clear();
	}

	protected override void Start()
	{
		base.Start();
		// Starting in Sleep marks the big laser. initialState, recorded below, later decides
		// whether the laser returns to sleep.
		this.isBig = (this.state == LaserState.Sleep);
		this.laserObjects = UnityEngine.Object.Instantiate(this.isBig ? GD.BigLaserObjects : GD.LaserObjects, base.transform.position, base.transform.localRotation) as GameObject;
		this.laserObjects.transform.parent = base.transform;
		this.zoneThickness = this.isBig ? 1.5f : 1f;
		RaycastHit raycastHit;
		// Without a hit within 500 units, none of the setup below runs: there is no AudioSource,
		// and initialPosition and initialState are not recorded.
		if (Physics.Raycast(base.transform.position, base.transform.up, out raycastHit, 500f, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID))
		{
			// baseCenter is the hit collider's transform position flattened to z = 0, not the hit
			// point.
			this.baseCenter = new Vector3(raycastHit.collider.transform.position.x, raycastHit.collider.transform.position.y, 0f);
			this.start = this.baseCenter + raycastHit.normal;
			Physics.Raycast(this.start, -base.transform.up, out raycastHit, 500f, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID);
			float d = Vector3.Distance(this.start, raycastHit.point);
			// For example, if start is at y 10 and the downward ray hits y 2, then d is 8 and the
			// laser sits at y 6.
			base.transform.position = this.start - base.transform.up * d / 2f;
			this.initialPosition = base.transform.position;
			this.laserObjects.GetComponentInChildren<SpriteRenderer>().transform.position = this.baseCenter;
			base.gameObject.AddComponent<AudioSource>();
			GD.SoundData.LaserLoop.ForceSetup(base.audio);
			this.State = this.state;
			this.initialState = this.State;
		}
		this.objectsIn = new List<Collider>();
	}

	private void LateUpdate()
	{
		if (this.isReset)
		{
			this.isReset = false;
			return;
		}
		if (this.state == LaserState.On || this.state == LaserState.Sleep)
		{
			RaycastHit raycastHit;
			// The anchor is re-found only after the laser has moved. Otherwise the stored start is
			// reused, and the downward cast still runs every frame.
			if (this.prevPosition != base.transform.position && Physics.Raycast(base.transform.position, base.transform.up, out raycastHit, 500f, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID))
			{
				this.baseCenter = new Vector3(raycastHit.collider.transform.position.x, raycastHit.collider.transform.position.y, 0f);
				this.start = this.baseCenter + raycastHit.normal;
			}
			Physics.Raycast(this.start, -base.transform.up, out raycastHit, 500f, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID);
			LineRenderer line = this.laserObjects.GetComponent<LineRenderer>();
			float length = Vector3.Distance(this.start, raycastHit.point);
			// Geometry is rebuilt only when the beam length or position changed.
			if (length != this.distance || this.prevPosition != base.transform.position)
			{
				this.distance = length;
				base.transform.position = this.start - base.transform.up * this.distance / 2f;
				line.SetPosition(0, this.start);
				line.SetPosition(1, raycastHit.point);
				if (this.state == LaserState.On)
				{
					BoxCollider killZone = this.laserObjects.transform.FindChild("KillZone").GetComponent<BoxCollider>();
					killZone.size = new Vector3(this.zoneThickness, this.distance, this.zoneThickness);
					ParticleSystem particles = this.laserObjects.transform.FindChild("LaserParticles").GetComponent<ParticleSystem>();
					particles.transform.localScale = new Vector3(particles.transform.localScale.x, this.distance, particles.transform.localScale.z);
					// Emission scales with length at 50 per unit, so an 8-unit beam emits 400.
					particles.emissionRate = 50f * this.distance;
					particles.Clear();
					this.laserObjects.GetComponentInChildren<SpriteRenderer>().transform.position = this.baseCenter;
					particles = this.laserObjects.transform.FindChild("ContactParticles").GetComponent<ParticleSystem>();
					particles.transform.position = raycastHit.point;
					base.audio.minDistance = this.distance / 2f;
					base.audio.maxDistance = base.audio.minDistance + 20f;
				}
				else
				{
					this.laserObjects.GetComponent<BoxCollider>().size = new Vector3(this.zoneThickness, this.distance, this.zoneThickness);
				}
			}
			if (this.objectsIn.Count != 0)
			{
				// Disabled colliders are gathered first and then removed, because removing from
				// objectsIn inside its own foreach would break the enumeration.
				List<Collider> disabled = new List<Collider>();
				foreach (Collider col in this.objectsIn)
				{
					if (!col.enabled)
					{
						disabled.Add(col);
					}
				}
				foreach (Collider col in disabled)
				{
					this.objectsIn.Remove(col);
				}
				if (this.objectsIn.Count == 0)
				{
					this.elapsedTime = 0f;
				}
			}
			if (this.state == LaserState.Sleep && this.objectsIn.Count != 0)
			{
				this.elapsedTime += Time.deltaTime;
				if (this.elapsedTime >= this.trapDelay)
				{
					this.State = LaserState.On;
				}
				else
				{
					// The sprite blinks between cyan and black as sin(t·50) changes sign, roughly
					// every 0.063 s.
					this.laserObjects.GetComponentInChildren<SpriteRenderer>().color = ((Mathf.Sin(this.elapsedTime * 50f) >= 0f) ? Color.cyan : Color.black);
				}
			}
			else if (this.state == LaserState.On && this.initialState == LaserState.Sleep && this.objectsIn.Count == 0)
			{
				this.elapsedTime += Time.deltaTime;
				if (this.elapsedTime >= this.backToSleepDelay)
				{
					this.State = LaserState.Sleep;
				}
			}
		}
		// prevPosition is stored every frame, even when Off, so re-enabling compares against the
		// latest position.
		this.prevPosition = base.transform.position;
	}

	private void OnTriggerStay(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Player") || col.tag == "Enemy")
		{
			// OnTriggerStay fires every physics step, so the Contains check keeps each collider in
			// the list once.
			if (!this.objectsIn.Contains(col))
			{
				this.objectsIn.Add(col);
			}
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Player") || col.tag == "Enemy")
		{
			if (this.objectsIn.Contains(col))
			{
				this.objectsIn.Remove(col);
			}
			if (this.objectsIn.Count == 0)
			{
				this.elapsedTime = 0f;
			}
		}
	}

	public override void OnGenericTriggerEnter()
	{
		// Any state other than Off, including Sleep, toggles to Off. Off goes straight to On,
		// skipping Sleep.
		this.State = ((this.State != LaserState.Off) ? LaserState.Off : LaserState.On);
	}

	private void OnDrawGizmos()
	{
	}

	public enum LaserState
	{
		On,
		Sleep,
		Off
	}
}
