/*
 * Runs a charging enemy as a state machine. CurrentState's setter plays the animation, zeroes the
 * shared elapsedTime timer and applies side effects such as freezing the body or the death burst,
 * while Update raycasts for ground and walls, turns toward the player and advances the timed
 * states. The detect zone's PlayerGoes event wakes it and swaps music layers, paint shots make it
 * shake or free it from a wall, and lasers or buzz saws kill it. Bouncy paint launches it,
 * unpainted walls trap it and unpainted ground slows its charge. Start must run before Reset,
 * which restores what Start records.
 */
using UnityEngine;

public class Goombase : GameActor
{
	public enum State
	{	
		Shaking = 0,
		Charging,
		Aiming,
		Sleeping,
		Eating,
		StuckOnWall,
		Dead,
	};
	
	public PlayerDetectZone zone;
	public RewardTrigger rewardTrigger;
	public float aimDelay = 1;
	public float backToSleepDelay = 5;
	public float shakeDelay = 1;
	public float chargeSpeed = 30;
	public float inAirChargeSpeed = 5;
	/// <summary>
	/// Scales chargeSpeed on unpainted ground: 30 * .3 gives 9 units per second instead of 30.
	/// </summary>
	public float stuckSpeedCoef = .3f;
	public float airSpeedCoef = .5f;
	public Vector2 bounceImpulse = new Vector2(30, 30);
	public float wallImpulse = 10;
	public float waterRadius = 2;
	public int shakeRewardCount =  10;

	public int mainMusicLayer;
	public int musicLayer = 1;
	PaintBullet.PaintType paintGround = PaintBullet.PaintType.None;
	PaintBullet.PaintType paintWall = PaintBullet.PaintType.None;

	/// <summary>
	/// Shared by Aiming, Charging and Shaking; the setter zeroes it on entering each of them.
	/// </summary>
	float elapsedTime;
	/// <summary>
	/// -1 or 1 toward the player once set. It starts at 0, which no Mathf.Sign result equals, so
	/// the first active frame enters Aiming.
	/// </summary>
	float direction;
	/// <summary>
	/// Y of the last ground hit, compared with the player's height in PlayerOnSameGround.
	/// </summary>
	float ground;
	bool onGround = false;
	/// <summary>
	/// 1 for a wall on the left, -1 for one on the right, 0 for none. The sign points away from the
	/// wall, so it scales the impulses and offsets directly.
	/// </summary>
	int onWall = 0;
	int givenShakeRewards = 0;

	State currentState;
	public State CurrentState
	{
		get
		{
			return currentState;
		}
		protected set
		{	
			// Leaving Aiming hides the first child's sprite, which OnPlayerGoes shows when the
			// player wakes the enemy.
			if (value != State.Aiming && currentState == State.Aiming)
			{
				transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
			}
			
			currentState = value;
			
			switch (currentState)
			{
			case State.Sleeping:
				GetComponent<Animator>().Play("Stand");
				break;

			case State.Charging:

				GetComponent<Animator>().Play("Charge");
				elapsedTime = 0.0f;
				GD.SoundData.GoomGrunt.ForceSetup(audio);
				break;
			
			case State.Aiming:
				if (onGround)
				{
					GetComponent<Animator>().Play("Aim");
				}

				elapsedTime = 0.0f;
				break;
			
			case State.Shaking:
								
				GetComponent<Animator>().Play("Shake");
				elapsedTime = 0.0f;

				break;

			case State.Eating:
				GetComponent<Animator>().Play("Stand");
				break;

			case State.StuckOnWall:
				
				rigidbody.velocity = Vector3.zero;
				rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				// A left wall keeps the identity rotation, which faces left; a right wall turns it
				// 180 degrees.
				transform.rotation = onWall == 1 ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up);
				GetComponent<Animator>().Play("Stuck");
				break;
			
			case State.Dead:
				rigidbody.Sleep();
				// The blood bursts from the collider's centre, read before it is disabled.
				GameManager.Instance.CreatePaintExplosion(40, 20, 50, PaintBullet.PaintType.Blood, gameObject, collider.bounds.center);
				collider.enabled = false;
				GetComponent<Animator>().enabled = false;
				
				// create the reward
				if (!rewardTrigger || !rewardTrigger.ActivateFrom(transform.position))
					Essence.AddExplosion(10, transform);
				
				renderer.enabled = false;

				GD.FeedbackData.BulbExplode.Play(transform.position, transform);
				
				GameManager.Instance.Music.VolFadeIn(mainMusicLayer, 2.0f);
				GameManager.Instance.Music.VolFadeOut(musicLayer, 1.0f);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Spawn grace timer: while it is below .1 seconds, collisions cannot kill and the layer stays
	/// Default.
	/// </summary>
	private float noDeathElapsed = 0;
	
	public bool PlayerOnSameGround
	{
		get
		{
			// The player must be grounded and within 1 unit of this enemy's recorded ground
			// height.
			if (PlayerController.Instance.State == PlayerController.PlayerState.Grounded && 
			    Mathf.Abs(PlayerController.Instance.transform.position.y - ground) < 1)
			{
				RaycastHit result;
				float sphereRadius = GetComponent<SphereCollider>().radius;
				
				// Casts toward the current direction and stops one radius short of the player.
				// With the enemy at x 4, the player at x 10 and radius .5, the cast covers 5.5
				// units. Any non-crossable collision in between blocks the line.
				if (!Physics.SphereCast(transform.position + Vector3.up * (sphereRadius + 0.2f), sphereRadius, Vector3.right * direction,
				                    out result, Mathf.Abs(PlayerController.Instance.transform.position.x - transform.position.x) - sphereRadius, 
				             		GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE
				                    ))
				{
					return true;
				}
			}
			return false;
		}
	}

	RigidbodyConstraints initConstraints;
	Vector3 initialPosition;
	Quaternion initialRotation;
	public override void Reset()
	{
		if (NoReset)
			return;

		// Setting Sleeping also hides the aim indicator if the enemy was Aiming.
		CurrentState = State.Sleeping;
		collider.enabled = true;
		// Undoes what StuckOnWall and Dead changed: the wall parenting, frozen constraints,
		// disabled collider, renderer and animator.
		transform.parent = null;
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		transform.position = initialPosition;
		transform.rotation = initialRotation;
		onGround = true;
		onWall = 0;
		paintGround = PaintBullet.PaintType.None;
		paintWall = PaintBullet.PaintType.None;
		renderer.enabled = true;
		givenShakeRewards = 0;
		// Restarts the grace period, so the Enemies layer comes back .1 seconds later.
		noDeathElapsed = 0;
		gameObject.layer =  LayerMask.NameToLayer("Default");
		GetComponent<Animator>().enabled = true;
		rigidbody.constraints = initConstraints;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		CurrentState = State.Sleeping;

		// Backup initial pos
		initialPosition = transform.position;
		initialRotation = transform.rotation;

		// This subscription is the only path shown that wakes the enemy from Sleeping.
		if (zone)
			zone.PlayerGoes += this.OnPlayerGoes;

		gameObject.AddComponent<AudioSource>();

		// Recorded so Reset and UnStick can lift the FreezeAll set when sticking to a wall.
		initConstraints = rigidbody.constraints;

	}

	// Update is called once per frame
	void Update ()
	{
		if (CurrentState == State.Dead)
			return;

		if (noDeathElapsed < .1f)
		{
			noDeathElapsed = Mathf.Min(noDeathElapsed + Time.deltaTime, .1f);
			// Mathf.Min clamps the value to exactly .1, so this equality holds on the frame the
			// grace period ends.
			if (noDeathElapsed == .1f)
				gameObject.layer = LayerMask.NameToLayer("Enemies");
		}
		
		if (rigidbody.IsSleeping())
			rigidbody.WakeUp();
		
		// Check Ground
		if (CurrentState != State.Sleeping && currentState != State.StuckOnWall)
		{
			RaycastHit hit;
			// Starts .25 above the pivot and reaches .5, so ground up to .25 below the pivot
			// counts.
			onGround = Physics.Raycast(transform.position + Vector3.up * .25f, Vector3.down, out hit, .5f, GameManager.LAYERMASK_COLLISIONS);

			paintGround = onGround ? GameManager.Instance.GetPaintType(transform.position, 2, 1) : PaintBullet.PaintType.None;

			if (paintGround == PaintBullet.PaintType.BouncyPaint)
			{
				// Replaces vertical speed with bounceImpulse.y and clears onGround, so the charge
				// code below treats the enemy as airborne.
				rigidbody.velocity = new Vector3(rigidbody.velocity.x, bounceImpulse.y, 0);
				onGround = false;

				PlayPaintParticles(transform.position, paintGround);
				ground = hit.point.y;
			}

			if (onGround)
			{			
				if (CurrentState == State.Aiming)
				{
					GetComponent<Animator>().Play("Aim");
				}
				else if (CurrentState == State.Charging)
				{
					GetComponent<Animator>().Play("Charge");
				}
				
				ground = hit.point.y;
			}
			
			// Check walls
			bool left = false;

			// Right is cast first and left only when right misses, so hit keeps the wall that was
			// found for the paint lookup and snapping below.
			bool right = Physics.Raycast(collider.bounds.center, Vector3.right, out hit, collider.bounds.extents.x + .5f, GameManager.LAYERMASK_COLLISIONS);

			if (!right)
				left = Physics.Raycast(collider.bounds.center, Vector3.left, out hit, collider.bounds.extents.x + .5f, GameManager.LAYERMASK_COLLISIONS);

			
			onWall = left ? 1 : right ? -1 : 0;

			paintWall = onWall != 0 ? GameManager.Instance.GetPaintType(hit.point, 	.5f, .5f) : PaintBullet.PaintType.None;

			if (onWall != 0)
			{
				// An unpainted wall makes the enemy stick to it, unless it is shaking free of it:
				// then it is pushed off, as from a painted wall. A kinematic body is skipped,
				// which also stops it from sticking again.
				if (paintWall == PaintBullet.PaintType.None && currentState != State.Shaking)
				{
					if (!rigidbody.isKinematic)
					{
						// Snaps the enemy against the wall, offset away from it by half its width
						// and down by half its height.
						transform.position = hit.point + new Vector3(onWall * collider.bounds.extents.x, -collider.bounds.extents.y, 0);
						transform.parent = hit.collider.transform;

						PlayPaintParticles(hit.point, paintWall);

						CurrentState = State.StuckOnWall;
					}
				}

				else if (paintWall == PaintBullet.PaintType.BouncyPaint)
				{
					transform.position = hit.point + new Vector3(onWall * collider.bounds.extents.x, -collider.bounds.extents.y, 0);

					// Pushes away from the wall: on a right wall, onWall -1 gives
					// -bounceImpulse.x.
					rigidbody.velocity = new Vector3(bounceImpulse.x * onWall, rigidbody.velocity.y, 0);
					// Cleared, as for bouncy ground, so charging speed does not replace the bounce.
					onGround = false;
					
					PlayPaintParticles(hit.point, paintWall);
				}
				
				else if (currentState == State.StuckOnWall)
				{
					UnStick();
				}
				else
				{
					// A painted non-bouncy wall, or an unpainted one while Shaking, pushes the
					// enemy off at wallImpulse.
					rigidbody.velocity = new Vector3(wallImpulse * onWall, rigidbody.velocity.y, 0);
				}
			}
		}
			
		// Update its rotation regarding the position of the player
		if (CurrentState != State.Sleeping && CurrentState != State.Eating && CurrentState != State.StuckOnWall)
		{
			// Mathf.Sign returns 1 for 0, so a player straight above counts as being on the right.
			float signAxisX = Mathf.Sign(PlayerController.Instance.transform.position.x - transform.position.x);
			
			// If new direction of the player
			if (signAxisX != direction)
			{
				// A turn restarts the aim delay through the setter.
				CurrentState = State.Aiming;
				direction = signAxisX;
			}
			
			// if player is inside zone and if Aiming, don't move on Charging but on Aiming again
			if (zone.PlayerInside && CurrentState != State.Shaking && PlayerController.Instance.State == PlayerController.PlayerState.Grounded && !PlayerOnSameGround)
			{
				// Set every frame while this holds, so elapsedTime is zeroed each frame and the
				// enemy stays Aiming while the grounded player is in the zone but out of reach.
				CurrentState = State.Aiming;
			}			
		}
		
		switch (CurrentState)
		{
		case State.Charging:
				
			// update elapsedTime
			elapsedTime += Time.deltaTime;

			// if on ground
			if (onGround)
			{
				// go back to aiming if player is stuck or if he is not in the zone
				if (PlayerController.Instance.State == PlayerController.PlayerState.StuckToWall || !zone.PlayerInside)
				{
					// Only checked on the ground, so a charge already in mid-air goes on until it
					// lands.
					CurrentState = State.Aiming;
					break;
				}
			}
				
			// manage horizontal speed
			if (onGround)
			{
				if (paintGround == PaintBullet.PaintType.None)
				{
					// Vertical speed is zeroed on the ground; painted ground below gets the full
					// chargeSpeed.
					rigidbody.velocity = new Vector3(direction * chargeSpeed * stuckSpeedCoef, 0, 0);
				}
				else
				{
					rigidbody.velocity = new Vector3(direction * chargeSpeed, 0, 0);
				}
			}
			else if (Mathf.Abs(rigidbody.velocity.x) < inAirChargeSpeed)
			{
				// In the air, speed is only raised to inAirChargeSpeed, so faster motion from a
				// bounce is kept.
				rigidbody.velocity = new Vector3(direction * inAirChargeSpeed, rigidbody.velocity.y, 0);
			}
				
			break;
				
		case State.Aiming:
				
			// update elapsedTime
			if (!zone.PlayerInside || PlayerController.Instance.State != PlayerController.PlayerState.StuckToWall || PlayerOnSameGround)
			{
				// The timer runs unless the player is in the zone, stuck to a wall and not
				// reachable; in that case it is held at 0.
				elapsedTime += Time.deltaTime;
				
				if (elapsedTime >= aimDelay)
				{
					// After aimDelay it charges if the player is reachable. With the player gone,
					// it sleeps once elapsedTime reaches backToSleepDelay, for example 5 seconds
					// after entering Aiming.
					if (zone.PlayerInside  && PlayerOnSameGround)
					{	
						CurrentState = State.Charging;						
					}
					else if (!zone.PlayerInside && elapsedTime >= backToSleepDelay)
					{
						CurrentState = State.Sleeping;
					}
				}
			}
			else
			{
				elapsedTime = 0;
			}
			break;
				
		case State.Shaking:
							
			elapsedTime += Time.deltaTime;

			if (elapsedTime >= shakeDelay)
			{
				CurrentState = State.Aiming;
			}	
			
			break;
				
		default:
			break;
		}
		
		
		// Update Euler angle
		if (CurrentState != State.Sleeping && CurrentState != State.StuckOnWall)
		{
			// Facing left is the identity rotation; Sleeping and StuckOnWall keep the rotation
			// they already have.
			transform.rotation = direction < 0 ? Quaternion.identity : Quaternion.AngleAxis(180, Vector3.up);
		}
	}
	
	void OnPlayerGoes(string zoneTag)
	{
		// Stuck or dead enemies ignore the zone, music included.
		if (CurrentState != State.StuckOnWall && CurrentState != State.Dead)
		{
			if (zone.PlayerInside)
			{
				if (CurrentState == State.Sleeping)
				{
					// Shows the first child's sprite on waking; the setter hides it again once
					// Aiming ends.
					transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;

					GD.SoundData.GoomSurprise.ForceSetup(audio);
					CurrentState = State.Aiming;
				}
				
				GameManager.Instance.Music.SetMusic(musicLayer, GD.SoundData.GooomStressMusic, 1, true);
				GameManager.Instance.Music.VolFadeIn(musicLayer, 0.5f);
				GameManager.Instance.Music.VolFadeOut(mainMusicLayer, 1.0f);
			}
			else if (!zone.PlayerInside)
			{
				if (CurrentState == State.Charging)
				{
					CurrentState = State.Aiming;
				}

				GameManager.Instance.Music.VolFadeIn(mainMusicLayer, 2.0f);
				GameManager.Instance.Music.VolFadeOut(musicLayer, 1.0f);
			}
		}
	}
	
	public void CatchPlayer()
	{
		// A stuck enemy keeps its frozen body and its state.
		if (CurrentState != State.StuckOnWall)
		{
			rigidbody.velocity = Vector3.zero;
			CurrentState = State.Eating;
		}
	}
	
	public void GetPaintShot(PaintBullet.PaintType paintType)
	{
		if (CurrentState != State.StuckOnWall && onGround)
		{
			// Each shot on the ground drops a collectible until shakeRewardCount is reached; only
			// Reset clears the count.
			if (givenShakeRewards < shakeRewardCount)
			{
				GameObject go = Instantiate(GameManager.Instance.gameData.PrefabCollectabe, collider.bounds.center, Quaternion.identity) as GameObject;
				
				// The float overload of Random.Range gives a sideways factor in [-1, 1], so each
				// collectible flies up and to a random side.
				go.rigidbody.AddForce(new Vector3(Random.Range(-1, 1.0f), 1, 0) * 25, ForceMode.VelocityChange);
				givenShakeRewards++;
			}
			
			direction = Mathf.Sign(PlayerController.Instance.transform.position.x - transform.position.x);
			CurrentState = State.Shaking;
		}
		else if (CurrentState == State.StuckOnWall && paintType == PaintBullet.PaintType.Water)
		{
			// Only water frees a stuck enemy; other paint has no effect on it.
			UnStick();
		}
	}

	void UnStick()
	{
		direction = Mathf.Sign(PlayerController.Instance.transform.position.x - transform.position.x);
		// While Shaking, an unpainted wall pushes the enemy away instead of sticking it again.
		CurrentState = State.Shaking;
		rigidbody.constraints = initConstraints;
		// The point on the wall side of the collider: for a left wall (onWall 1), the half width
		// is subtracted from the centre.
		Vector3 facePosition = collider.bounds.center - Vector3.right * collider.bounds.extents.x * onWall;
		GameManager.Instance.PaintWaterRadius(facePosition, true);
		transform.parent = null;
		// Cleared last because the face position above needs the old value.
		onWall = 0;
	}

	void OnCollisionEnter(Collision c)
	{
		// Entering and staying in contact are handled the same way.
		OnCollisionStay(c);
	}

	void OnCollisionStay(Collision c)
	{
		// Nothing kills it during the spawn grace period.
		if (CurrentState == State.Dead || noDeathElapsed < .1f)
			return;

		if (c.collider.tag == "Laser" || c.collider.GetComponent<BuzzSaw>())
			CurrentState = State.Dead;
	}

	void Feedback_Gallop()
	{
		// Airborne steps make no dust.
		if (!onGround)
			return;

		if (paintGround != PaintBullet.PaintType.None)
		{
			ParticleSystem particles = GD.FeedbackData.GoomGallopPaint.Play(transform.position, transform.parent);
			// Painted ground tints the particles with that paint's colour.
			particles.startColor = GD.GetPaintColor(paintGround);
		}
		else
			GD.FeedbackData.GoomGallop.Play(transform.position, transform.parent);
	}

	void PlayPaintParticles(Vector3 position, PaintBullet.PaintType paintType)
	{
		ParticleSystem particles = (Instantiate(GD.ParticlesPlayerLandPaint, position, Quaternion.identity) as GameObject).particleSystem;
		particles.startColor = GD.GetPaintColor(paintType);
		particles.renderer.sortingLayerName = "ForegroundParticles";
		// Destroyed once emission and the longest particle lifetime have finished, with .1 seconds
		// to spare.
		Destroy(particles.gameObject, particles.duration + particles.startLifetime + .1f);
	}
}
