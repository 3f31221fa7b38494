/*
 * Runs a ground-only charging enemy. It idles until a sideways sphere cast sees the player, aims
 * for aimDelay, then charges through the base surface follower until a wall transition stuns it
 * for stunDelay. The stun and aim phases are timers that are -1 when off and count up from 0, and
 * Update checks stun before aim before idle. A spawned platform and debug label follow the child
 * pivot each frame. Touching the player kills them and freezes the enemy in Eating until Reset.
 */
using UnityEngine;

public class Fonceur : SurfaceFollower
{
	public GameObject platform;
	public float stunDelay = 5;
	public float aimDelay = 1;
	public float sightThickness = 2;

	/// <summary>
	/// -1 means not stunned; otherwise it holds the seconds since the wall hit, compared against
	/// stunDelay.
	/// </summary>
	float stunElapsedTime = -1;
	float aimElapsedTime = -1;
	bool idle = true;

	bool eating = false;

	GameObject platformInstance;
	GameObject debugTxt;
	GameObject platformPivot;

	public bool Idle
	{
		get
		{
			return idle;
		}
		protected set
		{
			idle = value;

			// Only a true value plays the Idle animation; setting false changes nothing visible.
			// The setter writes to debugTxt, so it needs Start to have run.
			if (idle)
			{
				debugTxt.GetComponent<TextMesh>().text = "Idle";
				GetComponent<Animator>().Play("Idle");
			}
		}
	}

	public bool Eating
	{
		get
		{
			return eating;
		}
		protected set
		{
			eating = value;

			if (eating)
			{
				debugTxt.GetComponent<TextMesh>().text = "Eat";
				GetComponent<Animator>().Play("Eat");
			}
		}
	}

	public bool Stun
	{
		get
		{
			return stunElapsedTime >= 0;
		}
	}
	
	public bool Aim
	{
		get
		{
			return aimElapsedTime >= 0;
		}
	}

	public override float Speed
	{
		get
		{
			return speed;
		}
	}

	public override float PositionOffset
	{
		get
		{
			return .1f;
		}
	}
	
	public override float SideRayLength
	{
		get
		{
			return 2.5f;
		}
	}

	public override bool MoveOnGround
	{
		get
		{
			return true;
		}
	}
	
	public override bool MoveOnWalls
	{
		get
		{
			return false;
		}
	}
	
	public override bool MoveOnCeiling
	{
		get
		{
			return false;
		}
	}

	public override void Reset()
	{
		base.Reset();
		
		stunElapsedTime = -1;
		aimElapsedTime = -1;
		Idle = true;
		Eating = false;
		// Re-enabled because starting a charge turns the platform collider off.
		platformInstance.collider.enabled = true;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		initialAnchor = SurfaceFollower.FollowerAnchor.Bottom;
		initialDirection = Vector3.left;
		
		// Apply initial settings
		anchor = initialAnchor;
		direction = initialDirection;

		platformInstance = Instantiate(platform) as GameObject;
		debugTxt = Instantiate(GD.Debug3DText) as GameObject;
		// Set after debugTxt is instantiated, because the setter writes to it.
		Idle = true;

		platformPivot = transform.GetChild(0).gameObject;
	}

	// Update is called once per frame
	protected override void Update ()
	{
		if (Eating)
			return;

		if (Stun)
		{
			stunElapsedTime += Time.deltaTime;

			// While stunned, the platform collider follows whether the pivot child is active.
			platformInstance.collider.enabled = platformPivot.activeSelf;

			if (stunElapsedTime >= stunDelay)
			{
				CheckAim();

				// If the player is seen again, the aim phase starts at once; otherwise the enemy
				// returns to Idle.
				if (!Aim)
					Idle = true;

				stunElapsedTime = -1;
			}
		}
		else if (Aim)
		{
			aimElapsedTime += Time.deltaTime;
			if (aimElapsedTime >= aimDelay)
			{
				aimElapsedTime = -1;
				
				// The charge itself is base.Update in the last branch, reached because Idle is
				// false and both timers are now -1.
				debugTxt.GetComponent<TextMesh>().text = "Charge";
				GetComponent<Animator>().Play("Charge");
				platformInstance.collider.enabled = false;
			}
		}
		else if (Idle)
		{
			CheckAim();

			if (Aim)
				Idle = false;
		}
		else
		{
			base.Update();
		}

		// Moving left normally uses the identity rotation; while stunned the facing is mirrored.
		transform.rotation = Stun ? (direction.x > 0 ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up)) :
									 direction.x < 0 ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up);

		platformInstance.transform.position = platformPivot.transform.position;
		debugTxt.transform.position = platformPivot.transform.position + Vector3.up * 2;
	}

	void CheckAim()
	{
		RaycastHit hit;
		float raySphereRadius = sightThickness / 2;
		// With sightThickness 2, the sphere has radius 1 and starts 1 unit above the transform.
		Vector3 start = transform.position + Vector3.up * raySphereRadius;
		
		// left
		if (Physics.SphereCast(start, raySphereRadius, Vector3.left,
		                      out hit, 100, GameManager.LAYERMASK_PLAYER_AND_REV_COL)
		    && hit.collider.tag == "Player")
		{
			direction = Vector3.left;
			aimElapsedTime = 0;
			debugTxt.GetComponent<TextMesh>().text = "Aim";
			GetComponent<Animator>().Play("Aim");
		}
		// right
		else if (Physics.SphereCast(start, raySphereRadius, Vector3.right,
		                           out hit, 100, GameManager.LAYERMASK_PLAYER_AND_REV_COL)
		         && hit.collider.tag == "Player")
		{
			direction = Vector3.right;
			aimElapsedTime = 0;
			debugTxt.GetComponent<TextMesh>().text = "Aim";
			GetComponent<Animator>().Play("Aim");
		}
	}

	protected override void HandleWallTransition()
	{
		// stop everything
		stunElapsedTime = 0; // stun
		debugTxt.GetComponent<TextMesh>().text = "Stun";
		GetComponent<Animator>().Play("Choc");
	}

	void OnTriggerStay(Collider col)
	{
		// Eating makes Update return early, so after one kill the enemy stays frozen until Reset.
		if (Stun || Eating)
			return;

		if (col.gameObject.tag == "Player")
		{
			PlayerController.Instance.Die();
			Eating = true;
		}
	}
}
