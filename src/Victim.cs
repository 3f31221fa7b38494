/*
 * A character the player rescues. Until collected, it screams now and then (or talks in the menu)
 * and, if move is set, hops along, turning at ledges, deadly ground, walls and other victims.
 * Collect disables it, validates its checkpoint, locks its reward trigger and raises Rescue. Reset
 * restores a rescued victim to its grounded start position unless a checkpoint was reached after
 * the rescue.
 */
using UnityEngine;

public class Victim : GameActor
{
	public delegate void OnRescue (Victim v);
	public event OnRescue Rescue;

	public float minStandDelay = 2;
	public float screamProbability = 0.25f;
	public Texture2D plainIcon;
	public Texture2D emptyIcon;
	public Texture2D alreadyIcon;
	public bool inMenu;
	public bool move;
	public RewardTrigger rewardTrigger;
	public Checkpoint checkpoint;

	private bool rescued;
	public bool Rescued {
		get { return rescued; }
		set { rescued = value; }
	}

	private bool alreadySaved;
	public bool AlreadySaved {
		get { return alreadySaved; }
		set
		{
			alreadySaved = value;
			if (value)
				GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 0.5f);
		}
	}
	
	private float elapsedTime;

	public static Quaternion Flip180 = Quaternion.AngleAxis(180, Vector3.up);
	private bool mustFlip;
	/// <summary>
	/// Cleared by OnCheckpointReached after a rescue, which makes the rescue survive Reset.
	/// </summary>
	private bool reset = true;

	private Vector3 initialPosition;

	public override void Reset()
	{
		if (Rescued && reset) {
			collider.enabled = true;
			rescued = false;
			GetComponent<Animator>().Play("Stand");
			rigidbody.WakeUp();
			elapsedTime = Random.Range(0, minStandDelay);
			transform.position = initialPosition;
		}
	}

	protected override void OnDestroy ()
	{
		if (!inMenu)
			base.OnDestroy ();
	}

	protected override void Start ()
	{
		if (!inMenu)
			base.Start ();
		gameObject.AddComponent<AudioSource>();
		elapsedTime = Random.Range(0, minStandDelay);
		// A victim placed turned round gets its first child turned as well.
		if (transform.rotation == Flip180)
			transform.GetChild(0).rotation *= Flip180;
		if (checkpoint && checkpoint.transform.parent == transform)
			checkpoint.transform.parent = null;

		RaycastHit hit;
		// Drops the victim onto ground up to 100 units below, and that spot becomes the reset
		// position.
		if (Physics.Raycast(transform.position, Vector3.down, out hit, 100, GameManager.LAYERMASK_COLLISIONS))
			transform.position = hit.point;
		initialPosition = transform.position;
	}

	private void Update()
	{
		if (Rescued)
			return;

		elapsedTime += Time.deltaTime;
		// Every minStandDelay seconds it rolls once: a screamProbability chance chooses a scream,
		// and otherwise a moving victim may hop.
		if (elapsedTime >= minStandDelay)
		{
			elapsedTime = 0;
			if (!AlreadySaved && Random.Range(0f, 1) <= screamProbability){
				if (inMenu)
					GetComponent<Animator>().Play ("Talk");
				else {
					GetComponent<Animator>().Play ("Scream");
					GD.SoundData.VictimCall.ForceSetup (audio);
				}
			}
			else if (move) {
				if (!mustFlip) {
					RaycastHit hit;
					// Marks a turn when either bottom corner has no ground beneath it, the ground
					// under the max corner is Deadly, or something lies within a unit ahead along
					// transform.right.
					if (!Physics.Raycast (collider.bounds.min + Vector3.up, Vector3.down, out hit, 2, GameManager.LAYERMASK_COLLISIONS) || !Physics.Raycast (collider.bounds.max, Vector3.down, out hit, collider.bounds.size.y + 1, GameManager.LAYERMASK_COLLISIONS) || hit.collider.tag == "Deadly" || Physics.Raycast (collider.bounds.center, transform.right, collider.bounds.extents.x + 1, GameManager.LAYERMASK_COLLISIONS))
						mustFlip = true;
				}
				if (Random.Range(0f, 1) <= screamProbability || mustFlip){
					transform.rotation *= Flip180;
					transform.GetChild(0).rotation *= Flip180;
					mustFlip = false;
				}
				// Each hop sets a speed of 3 upward and 3 along the facing direction.
				rigidbody.velocity = new Vector3(3 * transform.right.x, 3, 0);
			}
		}
	}

	public void Collect ()
	{
		collider.enabled = false;
		GetComponent<Animator>().Play ("Thanks");
		rigidbody.Sleep ();
		rescued = true;
		elapsedTime = 0;
		if (checkpoint)
			checkpoint.Validate ();
		if (rewardTrigger)
			rewardTrigger.NoReset = true;

		if (Rescue != null)
			Rescue (this);
	}

	public void OnCheckpointReached ()
	{
		if (rescued)
			reset = false;
	}

	void OnCollisionEnter (Collision col)
	{
		if (!move)
			return;
		if (col.gameObject.layer == LayerMask.NameToLayer ("Victim"))
			mustFlip = true;
	}

	void GiveReward ()
	{
		// Falls back to ten scattered pickups when there is no reward trigger or it does not
		// activate.
		if (!rewardTrigger || !rewardTrigger.ActivateFrom (transform.GetChild(0).position))
			Essence.AddExplosion (10, transform.GetChild(0), false, 360);
	}

	void PlayCollectSound ()
	{
		GD.SoundData.VictimCollect.Setup (GameManager.Instance.Music.FXLayer(1));
	}
}
