/*
 * Runs a Unity 2D platformer player. It reads stick or keyboard input, moves the body by a
 * velocity vector, and finds ground, walls and ceilings with sphere casts. The paint found at each
 * contact point makes the player stick, bounce or die. FixedUpdate turns input and state into
 * velocity, Update advances state timers, and LateUpdate runs input, aiming, shooting, movement,
 * collision checks, particles, gravity, gun placement and animation in a fixed order. Every
 * transition goes through the State setter, the only writer of _state, which applies the entry and
 * exit effects. Fields such as onWall, groundCollider, the paint_ fields and canPressJump carry
 * results between the collision checks and the jump logic from one frame to the next.
 */
using UnityEngine;
using System.Linq;

public class PlayerController : GameActor
{
	/// <summary>
	/// Each value selects a branch in UpdateState, UpdateVelocity, UpdateAnimation and the State
	/// setter; Falling, Jumping, WallBouncing and GroundBouncing are the airborne states that
	/// ApplyGravity pulls down.
	/// </summary>
	public enum PlayerState
	{
		Grounded,
		Jumping,
		Falling,
		StuckToWall,
		StuckToCeiling,
		WallBouncing,
		GroundBouncing,
		Swimming,
		OnGeyser,
		Dead
	}
	
	/// <summary>
	/// Chooses which point of the collider box the two jump trails follow in UpdateParticles; set
	/// whenever a jump or bounce feedback is played.
	/// </summary>
	private enum TrailAnchor
	{
		Top,
		Left,
		Right,
		Bottom,
		Middle
	}
	
	#region Static singleton instance
	/// <summary>
	/// Assigned in Awake, so the most recently awakened player is the one other scripts reach.
	/// </summary>
	public static PlayerController Instance;
	#endregion
	
	#region Inspector
	/// <summary>
	/// Speed limit for the slow aim-assist strafe in UpdateVelocity, and the threshold between the
	/// Walk and Run animations.
	/// </summary>
	public float walkSpeed = 4;	
	/// <summary>
	/// Horizontal target speed that grounded, airborne and geyser movement lerp toward.
	/// </summary>
	public float runSpeed = 19;
	/// <summary>
	/// Speed on sticky ground, when crawling on a ceiling, when swimming toward mucus and when
	/// sliding off a ceiling onto a wall; also scales the swim particle rate.
	/// </summary>
	public float stuckSpeed = 12;
	public float wallStuckSpeed = 12;
	public float swimBorderSpeed = .5f;
	
	/// <summary>
	/// Units per second removed from horizontal speed while airborne, scaled by the bounce control
	/// factor and clamped so speed never crosses zero.
	/// </summary>
	public float airLossPerSecond = .1f;
	/// <summary>
	/// Vertical speed is clamped to this range each frame in ApplyGravity.
	/// </summary>
	public float maxDownSpeed = -40;
	public float maxUpSpeed = 15;
	
	/// <summary>
	/// Lerp weights applied once per FixedUpdate step, not scaled by time: 0.2 closes a fifth of
	/// the gap to the target speed on each step.
	/// </summary>
	public float groundControl = .2f;
	public float airControl = .5f;
	public float stuckControl = .06f;
	
	/// <summary>
	/// Held A adds jumpHoldImpulse per second to vertical speed for up to jumpHoldDelay after
	/// takeoff.
	/// </summary>
	public float jumpImpulse = 16;
	public float jumpHoldImpulse = 40;
	public float jumpImpulseX = 5;
	
	/// <summary>
	/// Wall jump launch speeds; the X part points away from the wall through the sign of onWall,
	/// and the hold part keeps pushing that way while A is held.
	/// </summary>
	public float wJumpImpulse = 20;
	public float wJumpImpulseX = 15;
	public float wJumpHoldImpulseX = 30;
	
	/// <summary>
	/// jumpHoldDelay is the hold window, jumpNoGroundDelay is the grace time after walking off a
	/// ledge during which a ground jump still works, and jumpAirControlDelay ramps air steering
	/// against the current motion back to full.
	/// </summary>
	public float jumpHoldDelay = .2f;
	public float jumpNoGroundDelay = .2f;
	public float jumpAirControlDelay = .2f;
	 
	/// <summary>
	/// geyserJumpImpulse is the launch speed from a geyser summit; geyserClimbSpeed is the rising
	/// speed the player lerps toward below the summit.
	/// </summary>
	public float geyserJumpImpulse = 20;
	public float geyserClimbSpeed = 60;
	
	/// <summary>
	/// Extra cast distance beyond the collider size, so a surface within this margin still counts
	/// as touched.
	/// </summary>
	public float groundMargin = .75f;
	public float wallMargin = 1.5f;
	
	/// <summary>
	/// Gap kept between the box top and a ceiling while stuck to it; ceiling feedback and trails
	/// are also placed this far above the box.
	/// </summary>
	public float ceilingOffset = 1.5f;
	
	/// <summary>
	/// Ground bounce launch; the X part is added only when the stick is held or the player already
	/// moves faster than 1 unit per second.
	/// </summary>
	public float bounceGroundImpulseX = 10;
	public float bounceGroundImpulseY = 35;
	
	public float bounceWallImpulseX = 25;
	public float bounceWallImpulseY = 30;
	
	/// <summary>
	/// Length of each bouncing state, and the denominator of the factor that fades player control
	/// back in during the bounce.
	/// </summary>
	public float bounceGroundCtrlDelay = 1;
	public float bounceWallCtrlDelay = 1;
	
	/// <summary>
	/// Camera lead distance in the direction of motion on each axis.
	/// </summary>
	public float cameraDefaultOffset = 5;
	
	/// <summary>
	/// Seconds a gamepad aim-assist target is kept after the aim ray stops hitting it.
	/// </summary>
	public float keepTargetDelay = 1;
	
	/// <summary>
	/// Multiplier applied to a moving parent's per-frame X displacement when the player detaches
	/// from it.
	/// </summary>
	public float movingParentImpulse = 40;

	/// <summary>
	/// After a wall-to-ceiling or ceiling-to-wall transfer, noStickElapsedTime restarts at zero;
	/// until it reaches this delay the other surface check is skipped, jumping is blocked and the
	/// slide speed is forced.
	/// </summary>
	public float noStickDelay = .5f;

	/// <summary>
	/// Seconds from death to ResetGame; the screen fade starts half a second before the end.
	/// </summary>
	public float deathDelay = 1f;
	#endregion
	
	#region Properties
	/// <summary>
	/// Corner points come from the collider's world bounds with z forced to 0, so every cast starts
	/// on the gameplay plane.
	/// </summary>
	public Vector3 BoxTopLeft { get { return new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0); } }
	public Vector3 BoxTopRight { get { return new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0); } }
	public Vector3 BoxBottomRight { get { return new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0); } }
	public Vector3 BoxBottomLeft { get { return new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0); } }
	
	/// <summary>
	/// Midpoints add half the box size to the minimum corner; for bounds from (0,0) to (2,4),
	/// BoxMiddleLeft is (0,2) and BoxMiddleTop is (1,4).
	/// </summary>
	public Vector3 BoxMiddleLeft { get { return new Vector3(collider.bounds.min.x, collider.bounds.min.y + collider.bounds.extents.y, 0); } }
	public Vector3 BoxMiddleTop { get { return new Vector3(collider.bounds.min.x + collider.bounds.extents.x, collider.bounds.max.y, 0); } }
	public Vector3 BoxMiddleRight { get { return new Vector3(collider.bounds.max.x, collider.bounds.min.y + collider.bounds.extents.y, 0); } }
	public Vector3 BoxMiddleBottom { get { return new Vector3(collider.bounds.min.x + collider.bounds.extents.x, collider.bounds.min.y, 0); } }
	
	public Vector3 BoxCenter { get { return collider.bounds.center; } }
	
	/// <summary>
	/// Starts as Grounded, so a first assignment of Grounded returns early in the setter without
	/// running entry code.
	/// </summary>
	private PlayerState _state = PlayerState.Grounded;
	public PlayerState State
	{
		get { return _state; }
		set
		{
			// Assigning the current state is ignored, except for the two bouncing states: setting
			// WallBouncing again re-applies the push and restarts the control timer. Exit code
			// runs first, then entry code, and _state changes only at the end, so entry code still
			// reads the old state through State and _state.
			if(value == _state && State != PlayerState.WallBouncing && State != PlayerState.GroundBouncing)
				return;
			
			// Leaving a stuck state clears its stick flags so the next stick starts from fresh
			// samples; leaving a geyser plays one splash.
			switch(_state)
			{
				case PlayerState.StuckToWall:
					wallTopStick = false;
					wallBottomStick = false;
				break;
					
				case PlayerState.StuckToCeiling:
					ceilingLeftStick = false;
					ceilingRightStick = false;
				break;
					
				case PlayerState.OnGeyser:
					PlayWaterGeyserParticles();
				break;
			}
			
			// Entry effects for the new state; every branch except Dead also swaps the active
			// sprite through CurrentSprite.
			switch(value)
			{
				case PlayerState.Grounded:
					CurrentSprite = baseSprite;		
					noGroundElapsedTime = 0;
				break;
				
				case PlayerState.Jumping:
					CurrentSprite = baseSprite;
					CurrentSprite.GetComponent<Animator>().Play("Jump");
					noGroundElapsedTime = jumpNoGroundDelay;
				break;
					
				case PlayerState.Falling:
					CurrentSprite = baseSprite;
				break;
					
				case PlayerState.StuckToWall:
					CurrentSprite = wallSprite;
					// Blocks jumping on entry; HandleJump sets canPressJump again only on a frame
					// where A is not held, so a jump held from before sticking can't fire off the
					// wall.
					canPressJump = false;	
					// Coming from a ceiling, the player slides down the wall at stuckSpeed and the
					// no-stick window restarts; otherwise vertical stick input sets the first
					// slide direction, and with no input the player is set to face up.
					if(_state == PlayerState.StuckToCeiling)
					{
						_velocity.y = -stuckSpeed;
						noStickElapsedTime = 0f;
					}
					else if(leftJoystickAxis.y != 0)
					{
						_velocity.y = Mathf.Sign(leftJoystickAxis.y) * stuckSpeed;
					}
					else
					{
						lastDirection.y = 1;
					}
				break;
					
				case PlayerState.StuckToCeiling:	
					CurrentSprite = ceilingSprite;
					canPressJump = false;	
					// Coming from a wall, onWall points away from the wall, so the player crawls
					// along the ceiling away from it; for example onWall = 1 gives a speed of
					// +stuckSpeed.
					if(_state == PlayerState.StuckToWall)
					{
						_velocity.x = onWall * stuckSpeed;
						noStickElapsedTime = 0f;
					}
					else if(leftJoystickAxis.x != 0)
					{
						// Momentum is kept only when the stick agrees with the current motion: a
						// speed of 10 with the stick right and stuckSpeed 12 gives 10 * 0.3 + 12 =
						// 15.
						if(Mathf.Sign(leftJoystickAxis.x) == Mathf.Sign(Velocity.x))
							_velocity.x  = _velocity.x * .3f + Mathf.Sign(leftJoystickAxis.x) * stuckSpeed;
					}
				break;
					
				case PlayerState.WallBouncing:
					CurrentSprite = baseSprite;
					CurrentSprite.GetComponent<Animator>().Play("Jump");
					// Pushes away from the wall. Because State still returns the old state here,
					// the vertical boost is skipped when the bounce starts from the ground. onWall
					// and the parent are cleared so the next CheckWall starts fresh.
					_velocity.x = onWall * bounceWallImpulseX;
					if(State != PlayerState.Grounded)
					{
						_velocity.y = bounceWallImpulseY;
					}
					bounceCtrlElpasedTime = bounceWallCtrlDelay;
					noGroundElapsedTime = jumpNoGroundDelay;
					lastDirection.x = onWall;
					transform.parent = null;
					onWall = 0;
				break;
					
				case PlayerState.GroundBouncing:
					CurrentSprite = baseSprite;
					CurrentSprite.GetComponent<Animator>().Play("Jump");
					// The horizontal boost follows the stick, or else the current motion when
					// faster than 1 unit per second, so a standing player bounces straight up; a
					// speed of 5 with no stick becomes 5 + 10 = 15.
					_velocity.y = bounceGroundImpulseY;
					if(leftJoystickAxis.x != 0)
					{
						_velocity.x += Mathf.Sign(leftJoystickAxis.x) * bounceGroundImpulseX;
					}
					else if(Mathf.Abs(Velocity.x) > 1)
					{
						_velocity.x += Mathf.Sign(Velocity.x) * bounceGroundImpulseX;
					}
					bounceCtrlElpasedTime = bounceGroundCtrlDelay;
					noGroundElapsedTime = jumpNoGroundDelay;
					transform.parent = null;
				break;
				
				case PlayerState.Swimming:
					CurrentSprite = baseSprite;	
				break;
					
				case PlayerState.OnGeyser:
					CurrentSprite = baseSprite;
					onGeyserElapsedTime = 0;
					onGeyserSummit = false;
					canPressJump = true;	
				break;
				
				// Hides the sprite, gun and reticule and stops camera follow. It shakes the camera
				// with a two-loop yoyo tween of 0.1 s, spawns blood paint at the head, fades the
				// music pitch over deathDelay and turns collision off so no further triggers fire.
				// UpdateState then counts to deathDelay.
				case PlayerState.Dead:
					deathElapsedTime = 0;
					transform.parent = null;
					CurrentSprite.SetActive(false);
					GunObject.GetComponent<SpriteRenderer>().enabled = false;
					PlayerCamera.Instance.UpdatePosition = false;
					Holoville.HOTween.TweenParms tp = new Holoville.HOTween.TweenParms();
					tp.Prop("position", new Vector3(0, .5f, 1), true);
					tp.Loops(2, Holoville.HOTween.LoopType.Yoyo);
					tp.UpdateType(Holoville.HOTween.UpdateType.Update);
					tp.Ease(Holoville.HOTween.EaseType.EaseInOutElastic);
					Holoville.HOTween.HOTween.To(PlayerCamera.Instance.transform, .1f, tp);
					GameManager.Instance.CreatePaintExplosion(40, 20, 50, PaintBullet.PaintType.Blood, gameObject, BoxMiddleTop);
					GD.FeedbackData.BulbExplode.Play(transform.position, transform);
					GameManager.Instance.Music.PitchFadeOut(deathDelay);
					reticule.GetComponent<SpriteRenderer>().enabled = false;
					EnableCollision(false);
				break;				
			}
		
			_state = value;
		}
	}
	private GameObject _currentSprite;
	/// <summary>
	/// Keeps exactly one sprite object active. Assigning the current sprite again reactivates it;
	/// this matters after death hid the base sprite, since Reset's Grounded entry assigns that same
	/// sprite.
	/// </summary>
	public GameObject CurrentSprite
	{
		get { return _currentSprite; }
		set
		{
			if(_currentSprite == value)
			{
				if(_currentSprite)
					_currentSprite.SetActive(true);
				return;
			}
			
			if(_currentSprite)
				_currentSprite.SetActive(false);
			
			_currentSprite = value;
			_currentSprite.SetActive(true);
		}
	}
	
	/// <summary>
	/// World units per second; the state code writes its components directly and UpdateTransform
	/// applies it each frame.
	/// </summary>
	private Vector3 _velocity = Vector3.zero;
	public Vector3 Velocity { get { return _velocity; } set { _velocity = value; } }
	
	/// <summary>
	/// Last paint sampled under the feet, at the touched wall side and at the ceiling; each is
	/// reset to None when contact with that surface ends.
	/// </summary>
	private PaintBullet.PaintType paint_Ground = PaintBullet.PaintType.None;
	private PaintBullet.PaintType paint_Wall = PaintBullet.PaintType.None;
	private PaintBullet.PaintType paint_Plafond = PaintBullet.PaintType.None;
	
	/// <summary>
	/// True while onWall is -1 (wall on the right) or 1 (wall on the left).
	/// </summary>
	public bool TouchesWall { get { return onWall != 0; } }
	
	public GameObject GunObject { get { return gunObject; } }
	/// <summary>
	/// Searched on the active sprite each time, so the pivot follows whichever of the three sprites
	/// is shown.
	/// </summary>
	public Vector3 GunPivot { get { return CurrentSprite.transform.FindChild("GunPivot").position; } }
	public SauceMachine TheSauceMachine { get { return GetComponent<SauceMachine>(); } }
	public Vector3 GunProjectileAnchor { get { return gunProjectileAnchor; } }
	public Collider AimingAssistCollider { get { return aimingAssistCollider; } set { aimingAssistCollider = value; } }
	#endregion
	
	#region Private members
	/// <summary>
	/// Counts up after death until deathDelay.
	/// </summary>
	private float deathElapsedTime;
	/// <summary>
	/// Time spent outside the GameManager's collider bounds; reset to zero while inside.
	/// </summary>
	private float offScreenElapsedTime;
	
	private Vector3 initialPosition;
	private Vector3 initialDirection;
	/// <summary>
	/// Sign of the last non-zero stick input on each axis; used for facing, for the gamepad aim
	/// fallback and for the wall animations.
	/// </summary>
	private Vector2 lastDirection = Vector2.zero;
	
	private GameObject baseSprite;
	private GameObject wallSprite;
	private GameObject ceilingSprite;
	
	/// <summary>
	/// Two trails swapped by trailLayer, so back-to-back painted jumps can each keep their own
	/// color.
	/// </summary>
	private TrailRenderer trail1, trail2;
	private Vector3 trailOffset;
	private TrailAnchor trailAnchor;
	private int trailLayer = 0;
	
	/// <summary>
	/// Surfaces found by the last ground, wall and ceiling checks; the land, jump and drift
	/// feedback parents its particles to ceilingCollider when one is set.
	/// </summary>
	private Collider groundCollider;
	private Collider wallCollider;
	private Collider ceilingCollider;
	/// <summary>
	/// Grace timer for jumping after leaving ground: zero when grounded, counts up while falling,
	/// and is set to jumpNoGroundDelay on every jump or bounce so no grace jump follows them.
	/// </summary>
	private float noGroundElapsedTime;
	private float noStickElapsedTime;
	/// <summary>
	/// Player y from the last frame spent rising off the ground, used so a crossable platform is
	/// landed on only when coming down onto it from above.
	/// </summary>
	private float lastNoGroundY = 0;
	
	/// <summary>
	/// Parent object and its XY from the previous frame, giving CheckUnparent the parent's
	/// per-frame displacement.
	/// </summary>
	private GameObject lastParent = null;
	private Vector2 lastParentXY = Vector2.zero;
	
	/// <summary>
	/// Direction of the last wall jump (same sign as onWall then); reset to 0 when the player gets
	/// a new parent. It steers the hold push and the detach rule in CheckUnparent.
	/// </summary>
	private int wallJumpOrientation;
	private bool canPressJump = false;
	/// <summary>
	/// 0 after A is released. When a held jump runs out it becomes 2 if the player touches a wall
	/// but no ground, otherwise 1; 2 blocks the ground jump until A is released.
	/// </summary>
	private int pressForWallJump;
	
	private float jumpElapsedTime;
	/// <summary>
	/// -1 when the wall is on the right, 1 when on the left, 0 with no wall; the sign also points
	/// away from the wall, which is why jumps and bounces multiply by it.
	/// </summary>
	private short onWall;
	private bool wallTopStick;
	private bool wallBottomStick;
	private Vector3 prevWallObjPos;
	private bool ceilingLeftStick;
	private bool ceilingRightStick;
	
	/// <summary>
	/// Mucus trigger the player is inside, set in OnTriggerEnter; the four flags record which sides
	/// have mucus within one unit while swimming.
	/// </summary>
	private GameObject currentMucus = null;
	private bool mucusLeft;
	private bool mucusRight;
	private bool mucusTop;
	private bool mucusBottom;
	
	/// <summary>
	/// Each axis holds the analog stick value, or ±1 from the keyboard buttons when the stick reads
	/// zero.
	/// </summary>
	private Vector2 leftJoystickAxis;
	private Vector2 oldLeftJoyDir;
	/// <summary>
	/// "X", "Y", "B" or null; when several are held, X wins over Y and Y over B.
	/// </summary>
	private string shootButtonPressed;
	
	/// <summary>
	/// Counts down from the bounce control delay; reaching zero ends the bouncing state.
	/// </summary>
	private float bounceCtrlElpasedTime;
	
	/// <summary>
	/// True until the first checkpoint, which also moves the player there.
	/// </summary>
	private bool initCheckpoint = true;
	
	private GameObject gunObject;
	private bool continuousShot = false;
	private Vector3 gunProjectileAnchor = Vector3.zero;
	private Vector3 aimDirection;
	private Collider aimingAssistCollider;
	/// <summary>
	/// Time since the current aim-assist target was last hit by the aim ray.
	/// </summary>
	private float keepTargetElapsedTime = 0;
	
	/// <summary>
	/// Phase of the summit bob in seconds; the bob repeats once per second.
	/// </summary>
	private float onGeyserElapsedTime;
	private Collider currentGeyser;
	private bool onGeyserSummit;
	
	private bool cheatFly = false;
	
	private GameObject reticule;
	
	private float scratchElapsedTime;
	
	private GameObject mucusSwim_particles;
	
	private GameObject audioListener;
	#endregion
	
	/// <summary>
	/// Respawns at the last checkpoint position and direction with zero velocity, clears mucus,
	/// paint and timers, turns collision back on and snaps the camera. The Grounded entry
	/// reactivates the base sprite hidden at death.
	/// </summary>
	public override void Reset()
	{
		transform.position = initialPosition;
		lastDirection = initialDirection;
		transform.localScale = new Vector3(initialDirection.x, 1, 1);
		Velocity = Vector3.zero;
		State = PlayerState.Grounded;
		
		// The gun sprite was hidden at death and is shown again only when the water power is
		// owned.
		if(TheSauceMachine.water)
			GunObject.GetComponent<SpriteRenderer>().enabled = true;
		
		currentMucus = null;
		mucusLeft = false;
		mucusRight = false;
		mucusTop = false;
		mucusBottom = false;
		canPressJump = false;
		onGeyserSummit = false;
		
		paint_Ground = PaintBullet.PaintType.None;
		paint_Wall = PaintBullet.PaintType.None;
		paint_Plafond = PaintBullet.PaintType.None;
		
		mucusSwim_particles.particleSystem.enableEmission = false;
		
		keepTargetElapsedTime = 0f;
		offScreenElapsedTime = 0f;
		// Starts with the no-stick window already over, so wall and ceiling sticking work at once.
		noStickElapsedTime = noStickDelay;
		lastNoGroundY = 0f;
		
		EnableCollision(true);
		PlayerCamera.Instance.InstantFocusTarget();
	}
	
	/// <summary>
	/// All death effects run in the Dead entry of the State setter.
	/// </summary>
	public void Die()
	{
		State = PlayerState.Dead;
	}
	
    /// <summary>
    /// The added AudioSource is the one Feedback_PlayJump sets up through the component's audio
    /// property.
    /// </summary>
    private void Awake()
    {	
		gameObject.AddComponent<AudioSource>();
        Instance = this;
    }
	
    /// <summary>
    /// Captures the spawn position and sets the timers to their end values so no hold, air-control
    /// or no-stick window is active at spawn. It then creates the reticule, the swim particles
    /// parented to the player, the gun, a separate audio listener and the trails, and finds the
    /// three sprite children.
    /// </summary>
    protected override void Start()
    {
		base.Start();
		
		initialPosition = transform.position;
		Screen.showCursor = GD.KeyboardMode && TheSauceMachine.water;
				
		jumpElapsedTime = jumpAirControlDelay;
		deathElapsedTime = deathDelay;
		noStickElapsedTime = noStickDelay;
		
		GameManager.Instance.Reset -= this.Reset;
		
		reticule = Instantiate(GD.PrefabReticule) as GameObject;
		
		// Emission stays off until a sticky mucus is entered; UpdateParticles turns it off again
		// when the mucus is gone.
		mucusSwim_particles = Instantiate(GD.ParticlesMucusSwim, BoxCenter, Quaternion.identity) as GameObject;
		mucusSwim_particles.transform.parent = transform;
		mucusSwim_particles.particleSystem.enableEmission = false;
		mucusSwim_particles.renderer.sortingLayerName = "ForegroundParticles2";
		
		paint_Ground = PaintBullet.PaintType.None;
		paint_Wall = PaintBullet.PaintType.None;
		lastDirection = Vector2.right;
		
		gunObject = Instantiate(TheSauceMachine.gunObject) as GameObject;
		if(!TheSauceMachine.water) gunObject.GetComponent<SpriteRenderer>().enabled = false;
		
		// A separate object that UpdateTransform moves to BoxCenter each frame.
		audioListener = new GameObject("PlayerAudioListener", typeof(AudioListener));
		
		baseSprite = transform.FindChild("BaseSprite").gameObject;
		// Assigned to the field, not the property, so no sprite is toggled; the wall and ceiling
		// sprites are hidden just below.
		_currentSprite = baseSprite;
		
		wallSprite = transform.FindChild("WallSprite").gameObject;
		wallSprite.GetComponent<SpriteRenderer>().enabled = true;
		wallSprite.SetActive(false);
		
		ceilingSprite = transform.FindChild("CeilingSprite").gameObject;
		ceilingSprite.GetComponent<SpriteRenderer>().enabled = true;
		ceilingSprite.SetActive(false);
		
		State = PlayerState.Grounded;
		
		trail1 = ((GameObject)Instantiate(GD.PlayerTrail)).GetComponent<TrailRenderer>();
		trail2 = ((GameObject)Instantiate(GD.PlayerTrail)).GetComponent<TrailRenderer>();
    }

	/// <summary>
	/// Covers both the player's own collider and the child named PlayerSphere.
	/// </summary>
	private void EnableCollision(bool val)
	{
		collider.enabled = val;
		transform.FindChild("PlayerSphere").collider.enabled = val;
	}
	
	/// <summary>
	/// Velocity comes from input in the fixed step; UpdateTransform applies it in LateUpdate.
	/// </summary>
	private void FixedUpdate()
	{
		UpdateVelocity();
	}
	
    private void Update()
    {
		UpdateState();		
	}
	
	/// <summary>
	/// Order matters: input is read before aiming and shooting use it, the move happens before the
	/// collision checks snap the player to surfaces, and gravity comes after landing has set
	/// vertical speed to zero. A paused game, a dead player or a death from leaving the level skips
	/// the whole frame.
	/// </summary>
	private void LateUpdate()
	{
		if(GameManager.Instance.Paused || State == PlayerState.Dead || CheckAndHandleOutOfBounds())
			return;
		
		CheckAndHandleDebugInputs();
		
		UpdateInputParameters();
		UpdateAiming();
		UpdateSauceMachine();
		UpdateTransform();
		CheckCollisions();
		UpdateParticles();		
		ApplyGravity();		
		UpdateGunTransform();		
		UpdateAnimation();
	}
	
	#region State machine
	/// <summary>
	/// Only timers advance here; the collision and input code does the other transitions.
	/// </summary>
	private void UpdateState()
	{
		switch(State)
        {
            case PlayerState.Grounded:
                //NOOP
            break;
				
			case PlayerState.Jumping:
				//NOOP
			break;
				
			// Grace time for a late ground jump runs only while falling.
			case PlayerState.Falling:
				noGroundElapsedTime += Time.deltaTime;
			break;
				
			// While the no-stick window is open, jumping stays blocked even if A was released.
			case PlayerState.StuckToWall:
				noStickElapsedTime += Time.deltaTime;
				if(canPressJump && noStickElapsedTime < noStickDelay)
					canPressJump = false;
			break;
				
			case PlayerState.StuckToCeiling:
				noStickElapsedTime += Time.deltaTime;
				if(canPressJump && noStickElapsedTime < noStickDelay)
					canPressJump = false;
			break;
				
			// With bounceGroundCtrlDelay 1 the bounce lasts one second, unless ApplyGravity
			// switches to Falling first once the player moves down.
			case PlayerState.GroundBouncing:
				bounceCtrlElpasedTime = Mathf.Max(bounceCtrlElpasedTime - Time.deltaTime, 0);
				if(bounceCtrlElpasedTime == 0)
				{
					State = PlayerState.Falling;
				}
			break;
				
			case PlayerState.WallBouncing:
				bounceCtrlElpasedTime = Mathf.Max(bounceCtrlElpasedTime - Time.deltaTime, 0);
				if(bounceCtrlElpasedTime == 0)
				{
					State = PlayerState.Falling;
				}
			break;
				
			case PlayerState.Swimming:
				//NOOP
			break;
				
			case PlayerState.OnGeyser:
				//NOOP
			break;
			
			// Mathf.Min lets the timer reach deathDelay exactly, so the equality test fires. With
			// deathDelay 1 the fade starts at 0.5 s and the reset happens at 1 s.
			case PlayerState.Dead:
				deathElapsedTime = Mathf.Min(deathElapsedTime + Time.deltaTime, deathDelay);
				if(deathElapsedTime == deathDelay)
				{
					GameManager.Instance.ResetGame();
				}
				else if(deathElapsedTime >= (deathDelay - .5f) && !GameManager.Instance.GameGUI.FadingOut)
				{
					GameManager.Instance.GameGUI.FadeOut(.5f);
				}
			break;
        }
	}
	#endregion
	
	#region Update parts
	
	/// <summary>
	/// Moves in local space, so a player parented to a platform also moves with that platform.
	/// </summary>
	private void UpdateTransform()
	{
		if(!cheatFly) transform.localPosition += Velocity * Time.deltaTime;
		
		// Faces into the wall when stuck (-onWall); otherwise faces the stick direction; with no
		// stick a gamepad player faces lastDirection, and keyboard mode keeps the current facing.
		if(State == PlayerState.StuckToWall)
		{
			transform.localScale = new Vector3(-onWall, 1, 1);
		}
		else if(leftJoystickAxis.x != 0)
		{
			transform.localScale = new Vector3(Mathf.Sign(leftJoystickAxis.x), 1, 1);
		}
		else if(!GD.KeyboardMode)
		{
			transform.localScale = new Vector3(Mathf.Sign(lastDirection.x), 1, 1);
		}
		
		audioListener.transform.position = BoxCenter;
	}
	
	/// <summary>
	/// The wall check runs first, and its onWall result limits which corner casts the ceiling and
	/// ground checks try. The ceiling is skipped while grounded. The ground is skipped while stuck
	/// to a ceiling or on a geyser.
	/// </summary>
	private void CheckCollisions()
	{	
		if(cheatFly) return;
		
		CheckWall();
		if(State != PlayerState.Grounded)
			CheckCeiling();
		if(State != PlayerState.StuckToCeiling && State != PlayerState.OnGeyser)
			CheckGround();
		
		// CheckUnparent may clear the parent, so the parent is tested again before tracking it.
		if(transform.parent)
			CheckUnparent();
		
		if(transform.parent)
		{
			if(transform.parent.gameObject != lastParent)
			{
				lastParent = transform.parent.gameObject;			
				wallJumpOrientation = 0;
			}
			
			// Stored every frame so the next frame's CheckUnparent can compute the parent's
			// displacement.
			lastParentXY = new Vector2(transform.parent.position.x, transform.parent.position.y);
		}		
		
		// A mucus whose collider was turned off is forgotten. Sticky mucus is left only when no
		// sticky mucus overlaps a sphere of half the box height around the center; OnTriggerExit
		// never clears sticky mucus.
		if(currentMucus)
		{
			if(!currentMucus.collider.enabled)
				currentMucus = null;
			else if(currentMucus.tag == "Sticky")
			{
				if(Physics.OverlapSphere(BoxCenter, collider.bounds.extents.y, GameManager.LAYERMASK_MUCUS).Where(col => col.tag == "Sticky").Count() == 0)
				{
					PlayMucusParticles();
					currentMucus = null;
					// Swimming ends here too when the player leaves other than by a jump.
					if(State == PlayerState.Swimming)
						State = PlayerState.Falling;
				}
			}
		}
	}
	
	/// <summary>
	/// Frames of half a second or longer are not counted, so one long hitch cannot kill; otherwise
	/// more than 0.5 s outside the GameManager's collider bounds kills the player.
	/// </summary>
	private bool CheckAndHandleOutOfBounds()
	{
		if(Time.deltaTime >= .5f)
			return false;
		
		if(cheatFly) return false;
		
		offScreenElapsedTime = GameManager.Instance.collider.bounds.Intersects(collider.bounds) ? 0f :
			offScreenElapsedTime + Time.deltaTime;

		if(offScreenElapsedTime > .5f)
		{
			Die();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Releasing the Back button kills the player, which leads to a full reset.
	/// </summary>
	private void CheckAndHandleDebugInputs()
	{
		if(Input.GetButtonUp("Back"))
			Die();
	}
	
	/// <summary>
	/// Saves the previous frame's input signs first, for the direction-reversal drift effects in
	/// UpdateParticles.
	/// </summary>
	private void UpdateInputParameters()
	{
		oldLeftJoyDir = new Vector2(leftJoystickAxis.x != 0 ? Mathf.Sign(leftJoystickAxis.x) : 0,
			leftJoystickAxis.y != 0 ? Mathf.Sign(leftJoystickAxis.y) : 0);
		
		// The analog axis wins over the keyboard; if both keyboard directions are held, right and
		// up win.
		leftJoystickAxis.x = 
			(Input.GetAxis("LeftStick_Horizontal") != 0 ? Input.GetAxis("LeftStick_Horizontal") :
				(Input.GetButton("KeyboardRight") ? 1 :
					(Input.GetButton("KeyboardLeft") ? -1 : 0)));
		
		leftJoystickAxis.y = 			
			(Input.GetAxis("LeftStick_Vertical") != 0 ? Input.GetAxis("LeftStick_Vertical") :
				(Input.GetButton("KeyboardUp") ? 1 :
					(Input.GetButton("KeyboardDown") ? -1 : 0)));
		
		shootButtonPressed =
            (Input.GetButton("X") ? "X" : 
                (Input.GetButton("Y") ? "Y" : 
                    (Input.GetButton("B") ? "B" : null)));
		
		if(leftJoystickAxis.x != 0)
		{
			lastDirection.x = Mathf.Sign(leftJoystickAxis.x);
		}
		
		if(leftJoystickAxis.y != 0)
		{
			lastDirection.y = Mathf.Sign(leftJoystickAxis.y);
		}
		
		// Fly mode follows the RB button or Left Shift each frame, but only when cheats are
		// enabled.
		if(GD.Cheats)
		{
			cheatFly = Input.GetButton("RB") || Input.GetKey(KeyCode.LeftShift);
		}
	}
	
	/// <summary>
	/// In keyboard mode the aim is the screen-space vector from the gun pivot to the mouse. On a
	/// gamepad it is the stick, or when the stick is idle the wall direction while stuck to a wall
	/// and the facing direction otherwise. Stuck on a wall and last facing down, it aims (0,-1).
	/// </summary>
	private void UpdateAiming()
	{
		Vector2 dir;
		
		if(GD.KeyboardMode)
			dir = Input.mousePosition - Camera.main.WorldToScreenPoint(GunPivot);
		else
			dir = (leftJoystickAxis != Vector2.zero ? leftJoystickAxis.normalized :
			(State == PlayerState.StuckToWall ? new Vector2(0, lastDirection.y) :
				new Vector2(lastDirection.x, 0)));		
		
		aimDirection = dir;
		aimDirection.Normalize();
		
		// Any held fire button means continuous fire for TheSauceMachine.CanShoot.
		continuousShot = shootButtonPressed != null;
	}
	
	/// <summary>
	/// Cheat flight moves the transform directly by one unit per axis per step and skips the jump
	/// and state logic.
	/// </summary>
	private void UpdateVelocity()
	{
		if(cheatFly)
		{
			transform.position += new Vector3(Mathf.Abs(leftJoystickAxis.x) > 0.1f ? leftJoystickAxis.x : 0, Mathf.Abs(leftJoystickAxis.y) > 0.1f ? leftJoystickAxis.y : 0 , 0);
			return;
		}
		
		HandleJump();
		
		// Fades player control in over a bounce: with bounceWallCtrlDelay 1 and 0.25 s left,
		// control is 1 - 0.25 = 0.75; outside bounces it is 1.
		float dirCommandsFactor = State == PlayerState.WallBouncing ? 
				(1 - (bounceCtrlElpasedTime / bounceWallCtrlDelay)) :
			(State == PlayerState.GroundBouncing ? (1 - (bounceCtrlElpasedTime / bounceGroundCtrlDelay)) : 1);
		
		float joyDir = leftJoystickAxis.x != 0 ? Mathf.Sign(leftJoystickAxis.x) : 0;
		
		switch(State)
        {
            // Holding either trigger freezes the player on ground, on a wall, on a ceiling or
            // while swimming.
            case PlayerState.Grounded:
				if(Input.GetAxis("Triggers") != 0)
				{
					_velocity = Vector2.zero;
				}
				else
				{
					// While aim assist has a target, the stick is mostly vertical (|x| under 0.3)
					// and an owned weapon is firing, the player walks at walkSpeed instead of
					// running.
					if(aimingAssistCollider && joyDir != 0 && leftJoystickAxis.y != 0 && Mathf.Abs(leftJoystickAxis.x) < 0.3f &&
						((shootButtonPressed == "X" && TheSauceMachine.water) ||
							(shootButtonPressed == "Y" && TheSauceMachine.bouncyPaint) ||
								(shootButtonPressed == "B" && TheSauceMachine.stickyPaint)))
					{						
						_velocity.x = joyDir * walkSpeed;
					}
					else
					{
						// With groundControl 0.2 a standing player gets 0.2 × 19 = 3.8 on the
						// first step; sticky ground lowers the target to stuckSpeed, and with no
						// stick the speed drops by a quarter each step.
						if(joyDir != 0)
							_velocity.x = Mathf.Lerp(Velocity.x, joyDir * (paint_Ground == PaintBullet.PaintType.StickyPaint ? stuckSpeed : runSpeed), groundControl * dirCommandsFactor);
						else
							_velocity.x = Mathf.Lerp(Velocity.x, 0, .25f * dirCommandsFactor);
					}
				}
            break;
				
			case PlayerState.Jumping:
			case PlayerState.Falling:
			case PlayerState.WallBouncing:
			case PlayerState.GroundBouncing:
				// Air drag moves speed toward zero and is cut to zero when it would cross.
				// Mathf.Sign returns 1 for zero, so a stopped player counts as moving right.
				float refX = Velocity.x - Mathf.Sign(Velocity.x) * airLossPerSecond * Time.deltaTime * dirCommandsFactor;
				if(Mathf.Sign(refX) != Mathf.Sign(Velocity.x))
					refX = 0;
				// Steering toward the current motion gets full airControl; steering against it
				// ramps in with jumpElapsedTime, so 0.1 s into a jump with a 0.2 s delay gives 0.5
				// × 0.5 = 0.25. This stops a wall jump from being steered straight back into the
				// wall.
				_velocity.x = joyDir != 0 ? Mathf.Lerp(refX, 
					(runSpeed * joyDir), 
					((joyDir == Mathf.Sign(Velocity.x) ? 1 : Mathf.Min(jumpElapsedTime/jumpAirControlDelay, 1))
						* airControl * dirCommandsFactor)) :
							refX;
			break;
				
			case PlayerState.StuckToWall: 
				if(Input.GetAxis("Triggers") != 0)
				{
					_velocity = Vector2.zero;
				}
				else if(noStickElapsedTime < noStickDelay)
				{
					// Inside the no-stick window the player slides down only when the lower stick
					// flag is set, and otherwise holds still.
					if(!wallBottomStick)
						_velocity.y = 0f;
					else
					{
						_velocity.y = -wallStuckSpeed;
					}
				}
				else if(leftJoystickAxis.y != 0)
				{
					// After the window, climbing up needs wallTopStick and going down needs
					// wallBottomStick; without it the player stops.
					bool stuck = leftJoystickAxis.y > 0 ? wallTopStick : wallBottomStick;
					if(stuck)
						_velocity.y = Mathf.Lerp(Velocity.y, Mathf.Sign(leftJoystickAxis.y) * wallStuckSpeed, stuckControl);
					else _velocity.y = 0;
				}
				else
				{
					_velocity.y = 0;
				}
            break;
				
            case PlayerState.StuckToCeiling:
				if(Input.GetAxis("Triggers") != 0)
				{
					_velocity = Vector2.zero;
				}
				else if(noStickElapsedTime < noStickDelay)
				{
					// Inside the window the player keeps crawling in the direction of travel only
					// if that end of the ceiling is sticky.
					bool stuck = (Mathf.Sign(Velocity.x) < 0 ? ceilingLeftStick : ceilingRightStick);
					if(!stuck)
						_velocity.x = 0f;
					else
						_velocity.x = Mathf.Sign(Velocity.x) * stuckSpeed;
				}
				else if(joyDir != 0)
				{
					// The end checked follows lastDirection, which matches the current stick.
					bool stuck = (lastDirection.x < 0 ? ceilingLeftStick : ceilingRightStick);
					if(!stuck)
						_velocity.x = 0f;
					else
						_velocity.x = Mathf.Lerp(Velocity.x, joyDir * stuckSpeed, stuckControl);
				}
				else
				{
					_velocity.x = 0;
				}
            break;
				
			case PlayerState.Swimming:
				if(Input.GetAxis("Triggers") != 0)
				{
					_velocity = Vector2.zero;
				}
				else
				{
					// Probes for mucus one unit from the center in each direction, with a sphere
					// of radius 1.
					mucusLeft = Physics.OverlapSphere(BoxCenter + Vector3.left, 1, GameManager.LAYERMASK_MUCUS).Length != 0;
					mucusRight = Physics.OverlapSphere(BoxCenter + Vector3.right, 1, GameManager.LAYERMASK_MUCUS).Length != 0;
					mucusTop = Physics.OverlapSphere(BoxCenter + Vector3.up, 1, GameManager.LAYERMASK_MUCUS).Length != 0;
					mucusBottom = Physics.OverlapSphere(BoxCenter + Vector3.down, 1, GameManager.LAYERMASK_MUCUS).Length != 0;
					
					// Toward mucus the player swims at full stickSpeed; toward an edge only at
					// swimBorderSpeed. Upward motion with no mucus above gets 0, so the top of the
					// pool is left by a jump.
					_velocity.x = Mathf.Lerp(_velocity.x, joyDir < 0 ? (mucusLeft ? leftJoystickAxis.x * stuckSpeed : leftJoystickAxis.x * swimBorderSpeed) :
					(mucusRight ? leftJoystickAxis.x * stuckSpeed : leftJoystickAxis.x * swimBorderSpeed), .3f);		
						
					
					_velocity.y = Mathf.Lerp(_velocity.y, leftJoystickAxis.y < 0 ? (mucusBottom ? leftJoystickAxis.y * stuckSpeed : leftJoystickAxis.y * swimBorderSpeed) :
					(mucusTop ? leftJoystickAxis.y * stuckSpeed : 0), .3f);
				}
            break;
				
			case PlayerState.OnGeyser:			
				// Below the summit band the player climbs at geyserClimbSpeed. Passing
				// GD.GeyserYLimitTop above the geyser top starts the summit bob, whose phase
				// starts at a peak (0.25) when rising or a trough (0.75) when falling. Dropping
				// under GD.GeyserYLimitBottom starts the climb again.
				if(onGeyserSummit || (BoxMiddleBottom.y > currentGeyser.bounds.max.y + GD.GeyserYLimitTop))
				{
					if(!onGeyserSummit)
					{
						onGeyserSummit = true;
						onGeyserElapsedTime = Velocity.y > 0 ? 0.25f : 0.75f;
					}
					
					if(onGeyserSummit)
					{
						if((BoxMiddleBottom.y < currentGeyser.bounds.max.y + GD.GeyserYLimitBottom))
						{
							onGeyserSummit = false;
						}
						else
						{
							onGeyserElapsedTime += Time.deltaTime;
							// Lerps toward a sine of amplitude 2 with a one-second period.
							_velocity.y = Mathf.Lerp(_velocity.y, Mathf.Sin(onGeyserElapsedTime * 2 * Mathf.PI) * 2, 0.5f);
						}
					}
				}
				else
				{								
					_velocity.y = Mathf.Lerp(_velocity.y, geyserClimbSpeed, 0.5f);
				}
				_velocity.x = Mathf.Lerp(_velocity.x, joyDir * runSpeed, groundControl);
            break;
        }
		
		// The camera lead lerps toward ±cameraDefaultOffset on each axis that has motion, and
		// toward 0 on a still axis.
		PlayerCamera.Instance.AdditionnalOffset = Vector2.Lerp(PlayerCamera.Instance.AdditionnalOffset, new Vector2(Velocity.x != 0 ? Mathf.Sign(Velocity.x) * cameraDefaultOffset : 0, Velocity.y != 0 ? Mathf.Sign(Velocity.y) * cameraDefaultOffset : 0), Time.deltaTime);
	}
	
	/// <summary>
	/// Runs from UpdateVelocity each fixed step. The branches are tried in order: swimming, geyser
	/// summit, wall, ground or ledge grace, ceiling, then holding an ongoing jump. Releasing A
	/// recomputes canPressJump.
	/// </summary>
	private void HandleJump()
	{
		jumpElapsedTime += Time.deltaTime;
		
		if(Input.GetButton("A") && canPressJump)
		{	
			// Nothing happens when mucus surrounds all four sides. With no mucus below the player
			// is pushed down; otherwise the player leaves the pool with a normal upward jump.
			if(State == PlayerState.Swimming)
			{	
				if(!mucusTop || !mucusRight || !mucusLeft || !mucusBottom)
				{
					if(!mucusBottom)
					{
						_velocity.y = -jumpImpulse;
					}
					else
					{
						_velocity.y = jumpImpulse;
						jumpElapsedTime = 0;
						State = PlayerState.Jumping;
					}
				}
			}
			else if(State == PlayerState.OnGeyser && onGeyserSummit)
			{
				// Leaves the geyser from the summit; the Jumping entry also runs the OnGeyser exit
				// splash, so two splashes play.
				_velocity.y = geyserJumpImpulse;
				jumpElapsedTime = 0;
				State = PlayerState.Jumping;
				PlayWaterGeyserParticles();
			}
			else if(State == PlayerState.StuckToWall)
			{
				// Launches away from the wall and remembers that direction for the hold push and
				// the detach rule.
				_velocity.y = wJumpImpulse;
				_velocity.x = onWall * wJumpImpulseX;
				Feedback_PlayJump(PaintBullet.PaintType.StickyPaint, onWall == 1 ? BoxMiddleLeft : BoxMiddleRight);
				trailAnchor = TrailAnchor.Middle;
				wallJumpOrientation = onWall;
				lastDirection.x = wallJumpOrientation;
				jumpElapsedTime = 0;
				State = PlayerState.Jumping;
			}
			else if(pressForWallJump != 2 && (State == PlayerState.Grounded || (State == PlayerState.Falling && noGroundElapsedTime < jumpNoGroundDelay)))
			{
				// Ground jumps also work during the ledge grace time, but are blocked when
				// pressForWallJump is 2 or when standing on bouncy paint; CheckGround handles
				// bouncy ground as a bounce.
				if(paint_Ground != PaintBullet.PaintType.BouncyPaint)
				{
					_velocity.y = jumpImpulse;
					if(leftJoystickAxis.x != 0)
					{
						// The extra horizontal kick is given only when the stick agrees with the
						// current motion.
						if(Mathf.Sign(leftJoystickAxis.x) == Mathf.Sign(Velocity.x))
						_velocity.x += Mathf.Sign(leftJoystickAxis.x) * jumpImpulseX;
					}
					jumpElapsedTime = 0;
					State = PlayerState.Jumping;
					Feedback_PlayJump(paint_Ground, transform.position);
					trailAnchor = TrailAnchor.Bottom;
				}
			}
			else if(State == PlayerState.StuckToCeiling)
			{
				// Letting go of a ceiling only drops the player, with an optional sideways push
				// from the stick. Clearing the ceiling paint and blocking the jump keeps the
				// player from re-sticking at once.
				if(leftJoystickAxis.x != 0)
				{
					_velocity.x = Mathf.Sign(leftJoystickAxis.x) * stuckSpeed;
				}
				_velocity.y = - 0.5f;
				Feedback_PlayJump(paint_Plafond, BoxMiddleTop + Vector3.up * ceilingOffset);
				trailAnchor = TrailAnchor.Top;
				paint_Plafond = PaintBullet.PaintType.None;
				canPressJump = false;
				State = PlayerState.Falling;
			}
			else if(State == PlayerState.Jumping || State == PlayerState.OnGeyser)
			{					
				// On a geyser below the summit the hold timer restarts every step, so holding A
				// keeps adding lift for as long as it is held.
				if(State == PlayerState.OnGeyser)
				{
					jumpElapsedTime = 0;
				}
				
				if(jumpElapsedTime <= jumpHoldDelay)
				{
					// At a 0.02 s fixed step a jumpHoldImpulse of 40 adds 0.8 to vertical speed
					// per step. After a wall jump the sideways push keeps going unless the stick
					// points the other way.
					_velocity.y += jumpHoldImpulse * Time.deltaTime;
					if(wallJumpOrientation != 0 && (leftJoystickAxis.x == 0 || Mathf.Sign(leftJoystickAxis.x) == wallJumpOrientation))
					{
						_velocity.x += wallJumpOrientation * wJumpHoldImpulseX * Time.deltaTime;
					}
				}
				else
				{
					canPressJump = false;
					// Set once per press, at the moment the held jump runs out.
					if(pressForWallJump == 0)
						pressForWallJump = wallCollider && !groundCollider ? 2 : 1;
				}
			}
		}
		else if(!Input.GetButton("A"))
		{
			// A jump is possible again only after A is released while touching ground, a wall or a
			// ceiling, inside the ledge grace time, in sticky mucus, or on a geyser.
			canPressJump = groundCollider || wallCollider ||
				noGroundElapsedTime < jumpNoGroundDelay || State == PlayerState.StuckToCeiling ||
					(currentMucus && currentMucus.tag == "Sticky") || State == PlayerState.OnGeyser;
			pressForWallJump = 0;
		}
	}
	
	/// <summary>
	/// Uses the frame's deltaTime because it runs in LateUpdate.
	/// </summary>
	private void ApplyGravity()
	{
		if(cheatFly) return;
		
		if(State == PlayerState.Falling || State == PlayerState.GroundBouncing 
			|| State == PlayerState.Jumping || State == PlayerState.WallBouncing)
		{
			_velocity.y = Mathf.Clamp(Velocity.y + Physics.gravity.y * Time.deltaTime, maxDownSpeed, maxUpSpeed);
			
			// Any downward speed turns an airborne state into Falling, so a bounce ends early once
			// the player starts moving down.
			if(Velocity.y < 0)
				State = PlayerState.Falling;
		}
	}
	
	/// <summary>
	/// Casts three 0.25-radius spheres down from the top middle and the two top corners, over the
	/// box height plus groundMargin; trigger hits don't count. A corner cast is skipped on the side
	/// where a wall was found. It is also rejected when an upward probe starting half a unit under
	/// its hit point finds non-crossable geometry. Because of short-circuiting, hit holds the first
	/// cast that passes.
	/// </summary>
	private void CheckGround()
	{
		// A ground collider that was turned off no longer gives paint.
		bool disabledGroundCol = groundCollider && !groundCollider.enabled;
		if(disabledGroundCol)
			paint_Ground = PaintBullet.PaintType.None;
		
		RaycastHit hit = new RaycastHit();
		RaycastHit hit2;
		if((Physics.SphereCast(BoxMiddleTop, 
			0.25f, Vector3.down, out hit, groundMargin + collider.bounds.size.y, 
				GameManager.LAYERMASK_COLLISIONS) && !hit.collider.isTrigger) ||
			(onWall != -1 && (Physics.SphereCast(BoxTopRight + Vector3.left * 0.25f, 
			0.25f, Vector3.down, out hit, groundMargin + collider.bounds.size.y, 
				GameManager.LAYERMASK_COLLISIONS) && !hit.collider.isTrigger &&
					!Physics.SphereCast(new Vector3(BoxBottomRight.x, hit.point.y - 0.5f, 0), 0.5f, Vector3.up, out hit2,
							1, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE))) ||
			(onWall != 1 && Physics.SphereCast(BoxTopLeft + Vector3.right * 0.25f, 
			0.25f, Vector3.down, out hit, groundMargin + collider.bounds.size.y, 
				GameManager.LAYERMASK_COLLISIONS) && !hit.collider.isTrigger &&
					!Physics.SphereCast(new Vector3(BoxBottomLeft.x, hit.point.y - 0.5f, 0), 0.5f, Vector3.up, out hit2,
							1, GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE)))
		{
			if(groundCollider != hit.collider)
			{
				groundCollider = hit.collider;
			}
			
			// Landing is handled only once the box bottom has reached or passed the surface.
			if(collider.bounds.min.y <= hit.point.y)
			{
				// Operator precedence makes this (surface test && not moving up) || already
				// grounded. On a crossable surface the player lands only without a recorded rise,
				// when the last rising y was at or above the surface, or when the platform's
				// FastMovingObject moves up.
				if((groundCollider.gameObject.layer != LayerMask.NameToLayer("CrossableCols")
					|| lastNoGroundY == 0f || lastNoGroundY >= hit.point.y 
						|| (groundCollider.GetComponent<FastMovingObject>() && groundCollider.GetComponent<FastMovingObject>().Delta.y > 0)) &&
					Velocity.y <= 0 || State == PlayerState.Grounded)
				{
					if(groundCollider.tag == "Deadly")
					{
						Die();
						return;
					}
					// Snaps the feet to the surface, samples paint in a strip 0.5 wider than the
					// box and 0.25 tall, and parents to the surface so it carries the player.
					transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
					paint_Ground = GameManager.Instance.GetPaintType(transform.position, collider.bounds.size.x + 0.5f, .25f);
					transform.parent = groundCollider.transform;
					
					// Bouncy paint turns the landing into a GroundBouncing launch instead of a
					// landing.
					if(paint_Ground == PaintBullet.PaintType.BouncyPaint)
					{
						Feedback_PlayJump(paint_Ground, transform.position);
						trailAnchor = TrailAnchor.Bottom;
						State = PlayerState.GroundBouncing;
					}
					else
					{
						// The landing effect plays only on the frame of touchdown; anti-water
						// paint under the feet kills.
						if(State != PlayerState.Grounded)
							Feedback_PlayLand(paint_Ground, transform.position);
						if(paint_Ground == PaintBullet.PaintType.AntiWater)
						{
							Die();
							return;
						}
						// Swimming and geyser players touch ground without becoming Grounded.
						if(State != PlayerState.Swimming && State != PlayerState.OnGeyser)
						{
							State = PlayerState.Grounded;
							_velocity.y = 0;
						}
						else if(State == PlayerState.Grounded)
						{
							State = PlayerState.Falling;
						}
					}
				}
				else
				{
					// A surface reached while moving up, or a crossable platform approached from
					// below, is not landed on.
					if(State == PlayerState.Grounded)
						State = PlayerState.Falling;
					paint_Ground = PaintBullet.PaintType.None;
				}
			}
			else if(transform.parent != groundCollider.transform)
			{
				// The box hasn't reached this surface and the player isn't riding it, so ground
				// contact is lost.
				if(State == PlayerState.Grounded)
					State = PlayerState.Falling;
				paint_Ground = PaintBullet.PaintType.None;
			}
		}
		else
		{
			if(State == PlayerState.Grounded)
				State = PlayerState.Falling;
			paint_Ground = PaintBullet.PaintType.None;
			groundCollider = null;
		}		
		
		// Records the height on each frame spent rising off the ground, for the crossable-platform
		// rule above.
		if(State != PlayerState.Grounded)
		{
			if(Velocity.y > 0)
			{
				lastNoGroundY = transform.position.y;
			}
		}
	}
	
	private void CheckWall()
	{	
		// Skipped during the no-stick window after moving onto a ceiling, so the player doesn't
		// re-grab the wall it just left.
		if(State == PlayerState.StuckToCeiling && noStickElapsedTime < noStickDelay)
			return;
		
		bool wallPaintGone = false;
		
		// A stuck player whose wall paint is gone falls at once; wallPaintGone then keeps the
		// contact test below from releasing the wall.
		if(State == PlayerState.StuckToWall)
		{
			// A stuck player whose wall paint is gone drops at once; wallPaintGone then lets the
			// release test below let go.
			PaintBullet.PaintType ptWall = GameManager.Instance.GetPaintType(onWall == 1 ? BoxMiddleLeft : BoxMiddleRight, 0.25f, collider.bounds.size.y);
			if(ptWall == PaintBullet.PaintType.None)
			{
				State = PlayerState.Falling;
				wallPaintGone = true;
				paint_Wall = ptWall;
			}
		}
		
		// The previous frame's contact, so the landing effect plays only on first touch.
		bool onWallCachedState = TouchesWall;
		
		RaycastHit raycastHit = new RaycastHit();
		
		RaycastHit hit;
		RaycastHit hitTop;
		RaycastHit hitBottom;
		
		// First looks for a wall on the right, casting rightward from the left side at the middle,
		// just under the top and just above the bottom. Colliders that GameManager.Crossable
		// accepts, and triggers, are ignored. A top or bottom hit is rejected when a short
		// leftward probe from just past the hit, at the box's top or bottom edge, finds geometry.
		bool colRaycastMiddle = Physics.SphereCast(
				BoxMiddleLeft, 0.25f, Vector3.right, out hit,
				wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
			&& !GameManager.Crossable(hit.collider) && !hit.collider.isTrigger;
		
		bool colRaycastTop = Physics.SphereCast(
				BoxTopLeft + Vector3.down * 0.5f, 0.25f, Vector3.right, out hitTop,
				wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
			&& !GameManager.Crossable(hitTop.collider)&& !hitTop.collider.isTrigger
				&& !Physics.SphereCast(new Vector3(hitTop.point.x + .5f, BoxTopRight.y, 0), .5f, Vector3.left, out raycastHit,
						 1f, GameManager.LAYERMASK_COLLISIONS);
		
		bool colRaycastBottom = Physics.SphereCast(
				BoxBottomLeft + Vector3.up * 0.5f, 0.25f, Vector3.right, out hitBottom,
				wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
			&& !GameManager.Crossable(hitBottom.collider)&& !hitBottom.collider.isTrigger
				&& !Physics.SphereCast(new Vector3(hitBottom.point.x + .5f, BoxBottomRight.y, 0), .5f, Vector3.left, out raycastHit,
						 1f, GameManager.LAYERMASK_COLLISIONS);

		// The hit used later is picked in the order middle, top, bottom.
		if(colRaycastMiddle)
			raycastHit = hit;
		else if(colRaycastTop)
			raycastHit = hitTop;
		else raycastHit = hitBottom;
		
		bool onWallCheck = colRaycastMiddle || colRaycastTop || colRaycastBottom;
		bool onLeftWallCheck = false;
		
		// The mirrored casts look for a wall on the left only when none was found on the right, so
		// a right wall wins.
		if(!onWallCheck)
		{
			colRaycastMiddle = Physics.SphereCast(
					BoxMiddleRight, 0.25f, Vector3.left, out hit,
					wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
				&& !GameManager.Crossable(hit.collider) && !hit.collider.isTrigger;
	
			colRaycastTop = Physics.SphereCast(
					BoxTopRight + Vector3.down * 0.5f, 0.25f, Vector3.left, out hitTop,
					wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
				&& !GameManager.Crossable(hitTop.collider) && !hitTop.collider.isTrigger
					&& !Physics.SphereCast(new Vector3(hitTop.point.x - .5f, BoxTopLeft.y, 0), .5f, Vector3.right, out raycastHit,
							 1f, GameManager.LAYERMASK_COLLISIONS);

			colRaycastBottom = Physics.SphereCast(
					BoxBottomRight + Vector3.up * 0.5f, 0.25f, Vector3.left, out hitBottom,
					wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
				&& !GameManager.Crossable(hitBottom.collider) && !hitBottom.collider.isTrigger
					&& !Physics.SphereCast(new Vector3(hitBottom.point.x - .5f, BoxBottomLeft.y, 0), .5f, Vector3.right, out raycastHit,
							 1f, GameManager.LAYERMASK_COLLISIONS);

			if(colRaycastMiddle)
				raycastHit = hit;
			else if(colRaycastTop)
				raycastHit = hitTop;
			else raycastHit = hitBottom;
			
			onLeftWallCheck = colRaycastMiddle || colRaycastTop || colRaycastBottom;
		}
		
		// A wall collider that was turned off drops its paint and releases a stuck player.
		bool disabledWallColState = wallCollider && !wallCollider.enabled;
		if(disabledWallColState)
		{
			paint_Wall = PaintBullet.PaintType.None;
			if(State == PlayerState.StuckToWall)
				State = PlayerState.Falling;
		}
		
		if(State != PlayerState.StuckToWall)
		{
			if(onWallCheck || onLeftWallCheck)
			{
				// How far the known wall moved since last frame, used to tell a wall moving toward
				// or away from the player.
				float deltaX = wallCollider ? wallCollider.transform.position.x - prevWallObjPos.x : 0f;
				if(wallCollider != raycastHit.collider)
				{
					wallCollider = raycastHit.collider;
				}
				// Contact needs the box edge to have reached the hit point; otherwise the wall is
				// only within the margin.
				if((onWallCheck ? collider.bounds.max.x >= raycastHit.point.x :
					collider.bounds.min.x <= raycastHit.point.x))
				{
					// Contact is dropped only if the stick doesn't push into the wall, the stick
					// isn't idle against a still or approaching wall, the player isn't moving
					// toward the wall and wall paint didn't just vanish. With a wall on the right,
					// stick left and speed -3, contact is dropped.
					if(!(onWallCheck && leftJoystickAxis.x > 0) && 
						!(!onWallCheck && leftJoystickAxis.x < 0) && 
							!(onWallCheck && deltaX <= 0 && leftJoystickAxis.x == 0) && 
								!(!onWallCheck && deltaX >= 0 && leftJoystickAxis.x == 0) && 
									((onWallCheck && Velocity.x <= 0) || (!onWallCheck && Velocity.x >= 0)) &&
										!(wallPaintGone))
					{
						onWall = 0;
						return;
					}
					else
					{
						// A kept contact parents the player to the wall; horizontal speed is
						// zeroed only when the wall did not move.
						transform.parent = wallCollider.transform;
						if(deltaX == 0f)
							_velocity.x = 0f;
					}
					// -1 for a wall on the right, 1 for a wall on the left.
					onWall = (short)(onWallCheck ? -1 : 1);
				}
				else { onWall = 0; paint_Wall = PaintBullet.PaintType.None; return; }
			}
			else
			{
				onWall = 0;
				paint_Wall = PaintBullet.PaintType.None;
				wallCollider = null;
				return;
			}
			
			// Stores the wall's position for next frame's deltaX.
			prevWallObjPos = wallCollider ? wallCollider.transform.position : Vector3.zero;
		}
		
		// Runs for a new contact and also for a player already stuck, whose contact was set on
		// earlier frames.
		if(TouchesWall)
		{	
			if(wallCollider.tag == "Deadly")
			{
				Die();
				return;
			}
			
			bool wasNone = paint_Wall == PaintBullet.PaintType.None;
			
            bool shootButtonActive = shootButtonPressed == "B" && TheSauceMachine.stickyPaint;
					
			if(raycastHit.collider)
			{
				// Puts the player half a box width from the hit point, on the side away from the
				// wall.
				transform.position = new Vector3(raycastHit.point.x + onWall * collider.bounds.extents.x, transform.position.y, transform.position.z);
				float delta = collider.bounds.size.y + ceilingOffset;
				
            	// Holding B with the sticky power makes the wall count as sticky; only an airborne
            	// player also paints a spot, placed half of (box height + ceilingOffset) above the
            	// bottom corner.
            	if(shootButtonActive && raycastHit.collider.tag != "NoPaint")
            	{
					if(State == PlayerState.Falling || State == PlayerState.GroundBouncing 
						|| State == PlayerState.Jumping || State == PlayerState.WallBouncing)
					{
                		GameManager.Instance.PaintSpot((onWall == 1 ? BoxBottomLeft : BoxBottomRight) + Vector3.up * .5f * delta, PaintBullet.PaintType.StickyPaint);
					}
                    paint_Wall = PaintBullet.PaintType.StickyPaint;
            	}
				else if(currentMucus)
				{
					// Inside mucus a wall gives no paint, so no sticking or bouncing.
					paint_Wall = PaintBullet.PaintType.None;
				}
				else if(State != PlayerState.StuckToWall)
				{
					// Paint is sampled here only before sticking; a stuck player's paint was
					// checked at the top of this method.
					paint_Wall = GameManager.Instance.GetPaintType(onWall == 1 ? BoxMiddleLeft : BoxMiddleRight, 0.25f, collider.bounds.size.y);
					if(paint_Wall == PaintBullet.PaintType.AntiWater)
					{
						Die();
						return;
					}
				}
			}
			
			// A bouncy-paint or Bouncy-tagged wall launches a WallBouncing jump away from it.
			if(paint_Wall == PaintBullet.PaintType.BouncyPaint || wallCollider.tag == "Bouncy")
			{
				Feedback_PlayJump(PaintBullet.PaintType.BouncyPaint, raycastHit.point);
				trailAnchor = onWall == 1 ? TrailAnchor.Left : TrailAnchor.Right;
				State = PlayerState.WallBouncing;
			}
			else
			{
				_velocity.x = 0;
				
				// The landing effect plays on first contact, or when paint appears on a wall
				// already touched.
				if(paint_Wall != PaintBullet.PaintType.None)
				{
					if(wasNone || !onWallCachedState)
					{
						Feedback_PlayLand(paint_Wall, raycastHit.point);
					}
				}
				
				// Probes toward the wall from above the box top, where a stuck head would be, so
				// sticking needs the wall to reach above the player.
				colRaycastTop = Physics.SphereCast(
						(onWall == 1 ? BoxTopRight : BoxTopLeft) + Vector3.up * (ceilingOffset - .25f), .25f, Vector3.left * onWall, out hitTop,
						wallMargin + collider.bounds.size.x, GameManager.LAYERMASK_COLLISIONS)
					&& !GameManager.Crossable(hitTop.collider) && !hitTop.collider.isTrigger;
				
				// By precedence this is (not grounded && middle and bottom hits are paintable &&
				// the high probe hit) || already stuck; hit and hitBottom come from the side casts
				// last run.
				if(State != PlayerState.Grounded && (colRaycastMiddle && hit.collider.tag != "NoPaint"
					&& colRaycastBottom && hitBottom.collider.tag != "NoPaint" && 
					colRaycastTop) || State == PlayerState.StuckToWall)
				{
					if(paint_Wall == PaintBullet.PaintType.StickyPaint)
					{					
						if(State != PlayerState.StuckToWall)
						{
							transform.parent = wallCollider.transform;
							State = PlayerState.StuckToWall;
						}
						
						// While climbing, shooting paints ahead only when the stick is vertical
						// and the aim doesn't point away from the wall.
						shootButtonActive = shootButtonActive && leftJoystickAxis.y != 0 && 
							(onWall < 0 ? aimDirection.x >= 0 : aimDirection.x <= 0);
						
						PaintBullet.PaintType pt;
						Vector3 pos;
						
						// Each end's climb flag comes from sampling a 0.5 × 0.5 area a quarter
						// unit inside the box. If it isn't sticky and the player is shooting at a
						// paintable surface, a spot is painted and sampled again.
						if(colRaycastTop)
						{
							pos = new Vector3(hitTop.point.x, BoxMiddleTop.y - .25f, 0);
							pt = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f);					
							wallTopStick = pt == PaintBullet.PaintType.StickyPaint;
							if(!wallTopStick && shootButtonActive && hitTop.collider.tag != "NoPaint")
							{
								GameManager.Instance.PaintSpot(pos, PaintBullet.PaintType.StickyPaint);
								wallTopStick = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f) == PaintBullet.PaintType.StickyPaint;
							}
						}
						else wallTopStick = false;
						
						if(colRaycastBottom)
						{
							pos = new Vector3(hitBottom.point.x, BoxMiddleBottom.y + .25f, 0);
							pt = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f);
							wallBottomStick = pt == PaintBullet.PaintType.StickyPaint;
							if(!wallBottomStick && shootButtonActive && hitBottom.collider.tag != "NoPaint")
							{
								GameManager.Instance.PaintSpot(pos, PaintBullet.PaintType.StickyPaint);
								wallBottomStick = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f) == PaintBullet.PaintType.StickyPaint;
							}
						}
						else wallBottomStick = false;
					}
					else if(State == PlayerState.StuckToWall)
					{
						// A stuck player on a surface that is no longer sticky falls.
						State = PlayerState.Falling;
					}
					
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Casts three spheres up from the bottom middle and bottom corners, over the box height plus
	/// ceilingOffset plus 1, with the same wall-side skip and corner rejection as CheckGround. It
	/// is skipped during the no-stick window after moving onto a wall.
	/// </summary>
	private void CheckCeiling()
	{	
		if(State == PlayerState.StuckToWall && noStickElapsedTime < noStickDelay)
			return;
		
		RaycastHit hitL = new RaycastHit();
		RaycastHit hitCheck = new RaycastHit();
		RaycastHit hit = new RaycastHit();
		RaycastHit hitR = new RaycastHit();
		
		bool onCeilMl =  Physics.SphereCast(
					BoxMiddleBottom, 0.25f, Vector3.up, out hit,
					ceilingOffset + 1 + collider.bounds.size.y, GameManager.LAYERMASK_COLLISIONS)
						&& !GameManager.Crossable(hit.collider) && !hit.collider.isTrigger;

		bool onCeilR = onWall != -1 && Physics.SphereCast(
					BoxBottomRight + Vector3.left * 0.25f, 0.25f, Vector3.up, out hitR,
					ceilingOffset + 1 + collider.bounds.size.y, GameManager.LAYERMASK_COLLISIONS)
						&& !GameManager.Crossable(hitR.collider) && !hitR.collider.isTrigger
						&& !Physics.SphereCast(new Vector3(BoxTopRight.x, hitR.point.y + 0.5f, 0), 0.5f, Vector3.down, out hitCheck,
							 1f, GameManager.LAYERMASK_COLLISIONS);

		bool onCeilL = onWall != 1 && Physics.SphereCast(
					BoxBottomLeft + Vector3.right * 0.25f, 0.25f, Vector3.up, out hitL,
					ceilingOffset + 1 + collider.bounds.size.y, GameManager.LAYERMASK_COLLISIONS)
						&& !GameManager.Crossable(hitL.collider) && !hitL.collider.isTrigger
						&& !Physics.SphereCast(new Vector3(BoxTopLeft.x, hitL.point.y + 0.5f, 0), 0.5f, Vector3.down, out hitCheck,
							 1f, GameManager.LAYERMASK_COLLISIONS);
		
		bool onCeil = onCeilMl || onCeilL || onCeilR;
		// The hit used later is picked in the order middle, left, right.
		hit = onCeilMl ? hit : (onCeilL ? hitL : hitR);
		
		bool disabledCeilCol = ceilingCollider && !ceilingCollider.enabled;
		if(disabledCeilCol)
			paint_Plafond = PaintBullet.PaintType.None;
		
		bool resetVelocity = false;
		bool stick = false;
		bool paintChecked = false;
		bool shootButtonActive = false;
		
		if(onCeil)
		{
			if(ceilingCollider != hit.collider)
			{
				ceilingCollider = hit.collider;
			}
			
			// Painting or sticking is considered only when the box top is within ceilingOffset of
			// the surface and all three casts hit. Shooting B paints the spot and sticks;
			// otherwise sticky paint sticks unless the player is on a wall.
			if(collider.bounds.max.y >= hit.point.y - ceilingOffset && onCeilMl && onCeilL && onCeilR)
			{
	            shootButtonActive = shootButtonPressed == "B" && TheSauceMachine.stickyPaint;
				if(ceilingCollider.tag != "NoPaint" && State != PlayerState.StuckToCeiling && shootButtonActive)
				{
					GameManager.Instance.PaintSpot(new Vector3(transform.position.x, hit.point.y, 0), PaintBullet.PaintType.StickyPaint);
					stick = true;
					paint_Plafond = PaintBullet.PaintType.StickyPaint;
				}
				else
				{
					paint_Plafond = GameManager.Instance.GetPaintType(new Vector3(transform.position.x, hit.point.y, 0),
						collider.bounds.size.x, .5f);
					paintChecked = true;
					stick = State != PlayerState.StuckToWall && paint_Plafond == PaintBullet.PaintType.StickyPaint;
				}
			}
			
			// Contact counts when rising into the surface, when sticking, or when already stuck;
			// otherwise the ceiling is forgotten.
			if((Velocity.y >= 0 && collider.bounds.max.y >= hit.point.y)
				|| stick
					|| paint_Plafond == PaintBullet.PaintType.StickyPaint
						|| State == PlayerState.StuckToCeiling)
			{
				resetVelocity = true;
				if(State == PlayerState.StuckToWall)
				{
					stick = true;
				}
			}
			else
			{
				paint_Plafond = PaintBullet.PaintType.None;
				ceilingCollider = null;
				return;
			}
		}
		else
		{
			paint_Plafond = PaintBullet.PaintType.None;
			ceilingCollider = null;
			return;
		}
			
		// A Deadly ceiling kills. Otherwise a stuck or sticking player is placed ceilingOffset
		// below the surface, and a plain head bump puts the box top against it.
		if(resetVelocity)
		{
			if(ceilingCollider.tag == "Deadly")
			{
				Die();
				return;
			}
			
			//If player stucked to ceiling or stuck of ceiling and the sticky will stick
			transform.position = (State == PlayerState.StuckToCeiling || stick) ? 
				new Vector3(transform.position.x, hit.point.y - collider.bounds.size.y - ceilingOffset, transform.position.z) :
				new Vector3(transform.position.x, hit.point.y - collider.bounds.size.y, transform.position.z);
			
            // When paint wasn't sampled above, it is sampled here over a strip 0.5 wider than the
            // box.
            shootButtonActive = shootButtonPressed == "B" && TheSauceMachine.stickyPaint;
			if(shootButtonActive && ceilingCollider.tag != "NoPaint")
			{
				paint_Plafond = PaintBullet.PaintType.StickyPaint;
			}
			else if(!paintChecked)
				paint_Plafond = GameManager.Instance.GetPaintType(new Vector3(transform.position.x, hit.point.y, 0),
					collider.bounds.size.x + 0.5f, .5f);
			
			// A bouncy ceiling throws the player down at the ground bounce speed.
			if(paint_Plafond == PaintBullet.PaintType.BouncyPaint || ceilingCollider.tag == "Bouncy")
			{
				Feedback_PlayJump(paint_Plafond, hit.point);
				trailAnchor = TrailAnchor.Top;
				_velocity.y = -bounceGroundImpulseY;
				transform.parent = null;
				State = PlayerState.Falling;
			}
			else
			{
				if(paint_Plafond == PaintBullet.PaintType.AntiWater)
				{
					Die();
					return;
				}
				else if(paint_Plafond == PaintBullet.PaintType.StickyPaint && (stick || State == PlayerState.StuckToCeiling))
				{
					// The move to StuckToCeiling waits for the no-stick window to end after
					// leaving a wall.
					if(noStickElapsedTime >= noStickDelay)
					{
						if(State != PlayerState.StuckToCeiling)
						{
							_velocity.y = 0;
							Feedback_PlayLand(paint_Plafond, hit.point);
							State = PlayerState.StuckToCeiling;
							transform.parent = ceilingCollider.transform;
						}
					}
					
					// Each end's crawl flag comes from sampling a 0.5 square a quarter unit inside
					// that corner. Shooting with a sideways stick while aiming level or up paints
					// a missing end; a side whose cast missed has no collider and is never
					// painted.
					if(onCeilMl)
					{
						shootButtonActive = shootButtonActive && leftJoystickAxis.x != 0 && aimDirection.y >= 0;
						
						PaintBullet.PaintType pt;
						Vector3 pos;
						
						pos = new Vector3((BoxTopLeft.x + 0.25f), hitL.point.y, 0);
						pt = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f);					
						ceilingLeftStick = pt == PaintBullet.PaintType.StickyPaint;
						
						if(!ceilingLeftStick && shootButtonActive && hitL.collider && hitL.collider.tag != "NoPaint")
						{
							GameManager.Instance.PaintSpot(pos, PaintBullet.PaintType.StickyPaint);
							ceilingLeftStick = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f) == PaintBullet.PaintType.StickyPaint;
						}
						
						pos = new Vector3(BoxTopRight.x - 0.25f, hitR.point.y, 0);
						pt = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f);
						ceilingRightStick = pt == PaintBullet.PaintType.StickyPaint;
						
						if(!ceilingRightStick && shootButtonActive && hitR.collider && hitR.collider.tag != "NoPaint")
						{
							GameManager.Instance.PaintSpot(pos, PaintBullet.PaintType.StickyPaint);
							ceilingRightStick = GameManager.Instance.GetPaintType(pos, 0.5f, 0.5f) == PaintBullet.PaintType.StickyPaint;
						}
					}
					else
					{
						ceilingLeftStick = false; ceilingRightStick = false;
					}
				}
				else
				{
					// A plain ceiling ends the rise with a small downward speed and blocks the
					// jump; a wall-stuck player only stops vertically.
					if(State != PlayerState.StuckToWall)
					{
						if(Velocity.y > 0)
							Feedback_PlayLand(paint_Plafond, hit.point);
						_velocity.y = -2;
						canPressJump = false;
						State = PlayerState.Falling;
					}
					else
						_velocity.y = 0;
					
					paint_Plafond = PaintBullet.PaintType.None;
				}
			}
		}
	}
	
	/// <summary>
	/// An airborne player leaves its parent once the parent stops rising. Leftover parent motion
	/// becomes momentum when the stick is idle or points the same way; a 0.1 shift with
	/// movingParentImpulse 40 adds 4. After a wall jump, steering against the jump keeps the parent
	/// while it moves.
	/// </summary>
	private void CheckUnparent()
	{
		if(State == PlayerState.Falling || State == PlayerState.Jumping)
		{
			if(transform.parent.gameObject == lastParent)
			{
				if(transform.parent.position.y <= lastParentXY.y)
				{
					float diff = transform.parent.position.x - lastParentXY.x;
					float left = Mathf.Sign(leftJoystickAxis.x);
					if((wallJumpOrientation == 0 || diff == 0 || leftJoystickAxis.x == 0) || left == wallJumpOrientation)
					{
						if(diff != 0)
						{
							if(leftJoystickAxis.x == 0 || 
								Mathf.Sign(diff) == Mathf.Sign(leftJoystickAxis.x))
							{
								_velocity.x += diff * movingParentImpulse;
							}
						}
						
						transform.parent = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the gun and, in keyboard mode, the mouse cursor used for aiming.
	/// </summary>
	public void GetWaterPower()
	{
		TheSauceMachine.water = true;
		gunObject.GetComponent<SpriteRenderer>().enabled = true;
		Screen.showCursor = GD.KeyboardMode;
	}
	
	public void GetStickyPower()
	{
		TheSauceMachine.stickyPaint = true;
	}
	
	public void GetBouncyPower()
	{
		TheSauceMachine.bouncyPaint = true;
	}
	
	/// <summary>
	/// Without the water power there is no gun to place.
	/// </summary>
	private void UpdateGunTransform()
	{
		if(!TheSauceMachine.water)
			return;
		
		Vector3 theAimDirection = aimingAssistCollider ? (aimingAssistCollider.transform.position - GunPivot).normalized : aimDirection;
		// The angle from up (0–180°) is mirrored by aim side and offset by 90°: aiming right gives
		// 0°, left 180°, straight up 90°.
		float angle = Vector3.Angle(Vector3.up, theAimDirection);
		gunObject.transform.rotation = theAimDirection.x <= 0 ? Quaternion.AngleAxis(angle + 90, Vector3.forward) :
			Quaternion.AngleAxis(-angle + 90, Vector3.forward);
		
		gunObject.transform.position = GunPivot;
		
		// Projectiles start projectileAnchor units from the gun along the aim, which leans toward
		// the aim-assist target when there is one.
		gunProjectileAnchor = gunObject.transform.position + theAimDirection * TheSauceMachine.projectileAnchor;
	}

    private void UpdateSauceMachine()
    {
		if(!TheSauceMachine.water)
			return;
		
        RaycastHit RC_Hit;
		// Width of the camera view in world units at the plane z = 0, used as the aim-assist ray
		// length.
		float xRangeTest = PlayerCamera.Instance.camera.ViewportToWorldPoint(new Vector3(1, 0, - PlayerCamera.Instance.transform.position.z)).x - 
			PlayerCamera.Instance.camera.ViewportToWorldPoint(new Vector3(0, 0, - PlayerCamera.Instance.transform.position.z)).x;
		
		Collider newAC = null;
		bool autoAimDone = false;
		
		// A target hit by the aim ray counts only if the GameManager says it is on screen and
		// takes aim assist.
		if(xRangeTest > 0 && Physics.Raycast(GunProjectileAnchor, aimDirection, out RC_Hit, xRangeTest, GameManager.LAYERMASK_AIM_ASSIST) && RC_Hit.collider.enabled)
		{
			if(GameManager.Instance.IsSphereOnScreen(RC_Hit.collider.transform.position, RC_Hit.collider.bounds.extents.x) && GameManager.IsAimingAssisted(RC_Hit.collider.gameObject))
			{
				newAC = RC_Hit.collider;
				autoAimDone = true;
			}
		}
		
		// Without a new hit, keyboard mode drops the target at once. A gamepad keeps it until its
		// collider is turned off, keepTargetDelay passes, or it is more than 60° off the aim.
		if(!autoAimDone && aimingAssistCollider)
		{
			if(GD.KeyboardMode)
			{
				aimingAssistCollider = null;
			}
			else
			{
				keepTargetElapsedTime += Time.deltaTime;
				float degAngle = Vector3.Angle(aimDirection, aimingAssistCollider.transform.position - transform.position);
				if(!aimingAssistCollider.enabled || keepTargetElapsedTime > keepTargetDelay || degAngle > 60)
					aimingAssistCollider = null;
			}
		}
		
		if(!newAC && aimingAssistCollider)
			newAC = aimingAssistCollider;
		
		if(newAC)
		{
			Vector3 aimToCenterColinear = (GunProjectileAnchor - newAC.bounds.center).normalized;
			// Line-of-sight test: a sphere cast from the target toward the gun, starting outside a
			// parent's sphere collider when there is one; anything solid in between drops the
			// target.
			if(Physics.SphereCast(newAC.transform.parent && newAC.transform.parent.GetComponent<SphereCollider>() ? newAC.bounds.center + aimToCenterColinear * newAC.transform.parent.GetComponent<SphereCollider>().radius : newAC.bounds.center, .25f, aimToCenterColinear, out RC_Hit,
				newAC.transform.parent && newAC.transform.parent.GetComponent<SphereCollider>() ? 
					(Vector3.Distance(GunProjectileAnchor, newAC.bounds.center) - newAC.transform.parent.GetComponent<SphereCollider>().radius) 
					: Vector3.Distance(GunProjectileAnchor, newAC.bounds.center),
				GameManager.LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID))
			{
				aimingAssistCollider = null;
			}
			else
			{
				// A newly chosen target plays the reticule's TargetOn animation and restarts the
				// keep timer.
				if(aimingAssistCollider != newAC)
				{				
					reticule.GetComponent<Animator>().Play("TargetOn");
					aimingAssistCollider = newAC;
					keepTargetElapsedTime = 0f;
				}
			}
		}
		
		if(aimingAssistCollider)
		{
			reticule.transform.position = aimingAssistCollider.bounds.center;
		}
		reticule.GetComponent<SpriteRenderer>().enabled = aimingAssistCollider != null;
		
		float joyDir = Mathf.Sign(leftJoystickAxis.x);
		// Bouncy shots can also launch the player. Running on the ground and aiming down paints
		// under the leading foot and bounces if the paint took. On a wall, the wall is painted and
		// a wall bounce starts, with the fire timer reset.
		if(TheSauceMachine.bouncyPaint && TheSauceMachine.CanShoot(continuousShot) && shootButtonPressed == "Y")
		{
			if(leftJoystickAxis.x != 0 && State == PlayerState.Grounded && Mathf.Abs(Velocity.x) > 1 && aimDirection.y < 0)
			{
				GameManager.Instance.PaintSpot(joyDir < 0 ? BoxBottomLeft : BoxBottomRight, PaintBullet.PaintType.BouncyPaint);
				if(GameManager.Instance.GetPaintType(transform.position, collider.bounds.size.x, .5f) == PaintBullet.PaintType.BouncyPaint)
				{
					State = PlayerState.GroundBouncing;
					Feedback_PlayJump(PaintBullet.PaintType.BouncyPaint, joyDir < 0 ? BoxBottomLeft : BoxBottomRight);
					trailAnchor = TrailAnchor.Bottom;
				}
			}
			else if(TouchesWall)
			{
				Vector3 hitPosition = onWall < 0 ? BoxMiddleRight : BoxMiddleLeft;
				GameManager.Instance.PaintSpot(hitPosition, PaintBullet.PaintType.BouncyPaint);
				if(GameManager.Instance.GetPaintType(hitPosition, 0.5f, collider.bounds.size.y) == PaintBullet.PaintType.BouncyPaint)
				{
					State = PlayerState.WallBouncing;
					Feedback_PlayJump(PaintBullet.PaintType.BouncyPaint, hitPosition);
					trailAnchor = onWall == 1 ? TrailAnchor.Left : TrailAnchor.Right;
					TheSauceMachine.ResetFireElapsedTime();
				}
			}
		}
		
		// Fired bullets home on the aim-assist target and skip the player's capsule; on a geyser
		// they also skip the geyser collider.
		if(TheSauceMachine.CanShoot(continuousShot))
		{
			GameObject bullet = TheSauceMachine.Fire(aimDirection, shootButtonPressed);
			
			if(bullet)
			{
				PaintBullet pb = bullet.GetComponent<PaintBullet>();
				
				if(aimingAssistCollider)
				{
					pb.Target = aimingAssistCollider.gameObject;
				}
				
				pb.Excluded = GetComponentInChildren<CapsuleCollider>();
				pb.Sender = gameObject;
				
				if(State == PlayerState.OnGeyser)
				{
					Physics.IgnoreCollision(pb.collider, currentGeyser);
				}
				
				pb.offScreenCollider = false;
				
				PlayGunParticles(pb.BulletPaintType);
			}
		}
    }
	
	/// <summary>
	/// Both trails follow the anchor set by the last jump feedback, so the color trail starts from
	/// the surface that was pushed off.
	/// </summary>
	private void UpdateParticles()
	{		
		trail1.transform.position = trailAnchor == TrailAnchor.Top ? BoxMiddleTop + Vector3.up * ceilingOffset :
			(trailAnchor == TrailAnchor.Left ? BoxMiddleLeft :
				(trailAnchor == TrailAnchor.Right ? BoxMiddleRight :
					(trailAnchor == TrailAnchor.Middle ? BoxCenter : BoxMiddleBottom)));
		
		trail2.transform.position = trail1.transform.position;
				
		if(mucusSwim_particles.particleSystem.enableEmission)
		{
			if(!currentMucus)
			{
				mucusSwim_particles.particleSystem.enableEmission = false;
			}
			else
			{
				// The swim emission rate follows speed: at 6 units per second with stuckSpeed 12,
				// it is 20 + 100 × 0.5 = 70.
				mucusSwim_particles.particleSystem.emissionRate = 20 + 100 * (Velocity.magnitude / stuckSpeed);
			}
		}
		
		// A drift effect plays on the frame the stick changes direction while moving fast enough:
		// grounded or on a ceiling above 2 units per second, on a wall above 1.
		if(State == PlayerState.Grounded && leftJoystickAxis.x != 0 && Mathf.Sign(leftJoystickAxis.x) != oldLeftJoyDir.x)
		{
			if(Mathf.Abs(Velocity.x) > 2)
			{
				Feedback_PlayDrift(paint_Ground, transform.position - Vector3.right * Mathf.Sign(leftJoystickAxis.x) * 1.5f);
			}
		}
		else if(State == PlayerState.StuckToWall && leftJoystickAxis.y != 0 && Mathf.Sign(leftJoystickAxis.y) != oldLeftJoyDir.y)
		{
			if(Mathf.Abs(Velocity.y) > 1)
			{
				Feedback_PlayDrift(paint_Wall, onWall > 0 ? (leftJoystickAxis.y > 0 ? BoxBottomLeft : BoxTopLeft) :
					 (leftJoystickAxis.y > 0 ? BoxBottomRight : BoxTopRight));
			}
		}
		else if(State == PlayerState.StuckToCeiling && leftJoystickAxis.x != 0 && Mathf.Sign(leftJoystickAxis.x) != oldLeftJoyDir.x)
		{
			if(Mathf.Abs(Velocity.x) > 2)
			{
				Feedback_PlayDrift(paint_Plafond, transform.position + Vector3.up * (collider.bounds.size.y + ceilingOffset) - Vector3.right * Mathf.Sign(leftJoystickAxis.x) * 1.5f);
			}
		}
		else if(State == PlayerState.OnGeyser)
		{
			// scratchElapsedTime is shared by geyser splashes every 0.2 s and wall scratches every
			// 0.1 s.
			scratchElapsedTime += Time.deltaTime;
			if(scratchElapsedTime > 0.2f)
			{
				PlayWaterGeyserParticles();
				scratchElapsedTime = 0;
			}
		}
		else if(State == PlayerState.Falling || State == PlayerState.GroundBouncing 
			|| State == PlayerState.Jumping || State == PlayerState.WallBouncing)
		{
			// Airborne players brushing a wall leave scratch particles on the wall side of the
			// box.
			if(TouchesWall)
			{
				scratchElapsedTime += Time.deltaTime;
				if(scratchElapsedTime > 0.1f)
				{
					PlayScratchOnPaintParticles(paint_Wall, BoxCenter - onWall * collider.bounds.extents.x * Vector3.right);
					scratchElapsedTime = 0;
				}
			}
		}
	}
	
	private void UpdateAnimation()
	{		
		Animator anim = CurrentSprite.GetComponent<Animator>();
		
		if(cheatFly)
		{
			anim.Play("Stand");
			return;
		}
		
		switch(State)
		{    	
			case PlayerState.Falling:
				anim.Play(Velocity.y < 0 ? "Fall" : "Jump");
			break;
				
			case PlayerState.OnGeyser:
				anim.Play("Fall");
			break;
				
			case PlayerState.Grounded:
				// 1 unit per second or less shows Stand, sticky ground shows Paddle, up to
				// walkSpeed shows Walk, faster shows Run; at 3 with walkSpeed 4 it shows Walk.
				anim.Play(Mathf.Abs(Velocity.x) <= 1 ? "Stand" : (paint_Ground == PaintBullet.PaintType.StickyPaint ? "Paddle" :
					(Mathf.Abs(Velocity.x) <= walkSpeed ? "Walk" : "Run")));
			break;
				
			case PlayerState.StuckToWall:
				// The wall animation runs above 1 unit per second and faces up or down according
				// to lastDirection.
				anim.Play(Mathf.Abs(Velocity.y) > 1 ? (lastDirection.y > 0 ? "WallRun" : "WallRun_FacingDown") : (lastDirection.y > 0 ? "WallStand" : "WallStand_FacingDown"));
			break;
			
			case PlayerState.StuckToCeiling:
				anim.Play(Mathf.Abs(Velocity.x) < 1 ? "CeilingStand" : "CeilingRun");
			break;
		}
	}
	
	private void OnGUI()
	{
		
	}
	#endregion
	
	#region Colliding
	/// <summary>
	/// Entering mucus records it and acts on its tag: Sticky starts swimming, Bouncy bounces only
	/// below GD.MucusBounceMaxSpeed, Deadly kills. Enemies are passed to OnTriggerStay, geysers
	/// start OnGeyser and victims are collected.
	/// </summary>
	public void OnTriggerEnter(Collider col)
	{
		if(cheatFly)
		{
			return;
		}
		
		if(col.GetComponent<Mucus>())
		{
			currentMucus = col.gameObject;
			
			switch(currentMucus.tag)
			{
				case "Sticky":
					mucusSwim_particles.particleSystem.enableEmission = true;
					State = PlayerState.Swimming; break;
				
				case "Bouncy":
					if(_velocity.y < GD.MucusBounceMaxSpeed)
					{
						State = PlayerState.GroundBouncing;
					}
				break;
			
				case "Deadly":
					Die();
				break;
			}
		}
		else if(col.gameObject.layer == LayerMask.NameToLayer("Enemies"))
		{
			OnTriggerStay(col);
		}
		else if(col.gameObject.layer == LayerMask.NameToLayer("Geyser"))
		{
			State = PlayerState.OnGeyser;
			currentGeyser = col;
		}
		else if(col.GetComponent<Victim>())
		{
			col.GetComponent<Victim>().Collect();
		}
	}
	
	public void OnTriggerStay(Collider col)
	{	
		if(cheatFly)
		{
			return;
		}
		
		// Essences are collected only when aimed at this player; touching an enemy kills, and a
		// Goombase enemy is also told it caught the player.
		if(col.GetComponent<Essence>() && col.GetComponent<Essence>().Target == gameObject)
		{
			col.GetComponent<Essence>().Collect();
		}
		else if(col.gameObject.layer == LayerMask.NameToLayer("Enemies"))
		{
			Die();
			Goombase goomb = col.GetComponent<Goombase>();
			if(goomb)
			{
				goomb.CatchPlayer();
			}
		}
	}
	
	public void OnTriggerExit(Collider col)
	{
		if(cheatFly)
		{
			return;
		}
		
		// Only non-sticky mucus is cleared here; sticky mucus is cleared in CheckCollisions by its
		// overlap test.
		if(col.gameObject == currentMucus && col.tag != "Sticky")
		{
			PlayMucusParticles();
			currentMucus = null;
		}
		else if(col.gameObject.layer == LayerMask.NameToLayer("Geyser") && State == PlayerState.OnGeyser)
		{
			State = PlayerState.Falling;
		}
	}
	
	/// <summary>
	/// Every checkpoint updates the respawn point and direction, but only the first one also moves
	/// the player there.
	/// </summary>
	public void OnCheckpoint(Checkpoint checkpoint)
	{
		initialPosition = checkpoint.PlayerPosition;
		initialDirection = checkpoint.transform.right;
		if(initCheckpoint)
		{
			transform.position = initialPosition;
			initialDirection = checkpoint.transform.right;
			lastDirection = initialDirection;
			State = PlayerState.Grounded;
			PlayerCamera.Instance.InstantFocusTarget();
			initCheckpoint = false;
		}
	}
	#endregion
	
	#region Feedback
	public void Feedback_PlayFootStep()
	{
		if(paint_Ground != PaintBullet.PaintType.None)
		{
			ParticleSystem particle = GD.FeedbackData.PlayerFootStep_Paint.Play(
				transform.position, transform.parent);
			particle.startColor = GD.GetPaintColor(paint_Ground);
		}
		else
		{
			// Unpainted footsteps sound metallic on Grid-tagged or CrossableCols surfaces.
			if(groundCollider && (groundCollider.tag == "Grid" ||
				groundCollider.gameObject.layer == LayerMask.NameToLayer("CrossableCols")))
				GD.FeedbackData.PlayerFootStep_Metal.Play(transform.position, transform.parent);
			else GD.FeedbackData.PlayerFootStep.Play(transform.position, transform.parent);
		}
	}
	
	/// <summary>
	/// No landing effect inside mucus. Effects attach to the ceiling collider when one is known, or
	/// else to the player's parent, so they ride moving surfaces.
	/// </summary>
	public void Feedback_PlayLand(PaintBullet.PaintType paintType, Vector3 position)
	{
		if(currentMucus)
			return;
		
		if(paintType != PaintBullet.PaintType.None)
		{
			ParticleSystem particle = GD.FeedbackData.PlayerLand_Paint.Play(
				position, ceilingCollider ? ceilingCollider.transform :
				transform.parent);
			particle.startColor = GD.GetPaintColor(paintType);
		}					
		else
		{
			if(groundCollider && (groundCollider.tag == "Grid" ||
				groundCollider.gameObject.layer == LayerMask.NameToLayer("CrossableCols")))
				GD.FeedbackData.PlayerLand_Metal.Play(position, ceilingCollider ? ceilingCollider.transform :
					transform.parent);
			else GD.FeedbackData.PlayerLand.Play(position, ceilingCollider ? ceilingCollider.transform :
				transform.parent);
		}
	}
	
	public void Feedback_PlayJump(PaintBullet.PaintType paintType, Vector3 position)
	{		
		if(paintType != PaintBullet.PaintType.None)
		{
			ParticleSystem particle = GD.FeedbackData.PlayerJump_FromPaint.Play(
				position, ceilingCollider ? ceilingCollider.transform :
					transform.parent);
			particle.startColor = GD.GetPaintColor(paintType);
			
			// Flips between the two trails each painted jump; sticky and bouncy paint play the
			// large trail animation, other paint the small one.
			trailLayer = trailLayer == 0 ? 1 : 0;
			
			Animator anim;
			if(trailLayer == 0)
			{
				trail1.renderer.materials[0].color = particle.startColor;
				anim = trail1.GetComponent<Animator>();
			}
			else
			{
				trail2.renderer.materials[0].color = particle.startColor;
				anim = trail2.GetComponent<Animator>();
			}
			
			if(paintType == PaintBullet.PaintType.StickyPaint || paintType == PaintBullet.PaintType.BouncyPaint)
				anim.Play("Jump");
			else anim.Play("JumpSmall");
		}
		else
		{
			GD.FeedbackData.PlayerJump_NoPaint.Play(position, ceilingCollider ? ceilingCollider.transform :
				transform.parent);
		}
		
		// The jump sound plays on every jump, painted or not.
		GD.SoundData.PlayerJump.ForceSetup(audio);
	}
	
	public void Feedback_PlayDrift(PaintBullet.PaintType paintType, Vector3 position)
	{
		if(paintType != PaintBullet.PaintType.None)
		{
			ParticleSystem particle = GD.FeedbackData.PlayerDrift_Paint.Play(
				position, ceilingCollider ? ceilingCollider.transform :
				transform.parent);
			particle.startColor = GD.GetPaintColor(paintType);
		}
		else
		{
			GD.FeedbackData.PlayerDrift.Play(position, ceilingCollider ? ceilingCollider.transform :
				transform.parent);
		}
	}
	
	public void Feedback_PlayPaddle()
	{		
		// The paint and position used are those of the surface the player is on: wall, ground, or
		// ceiling in any other state.
		PaintBullet.PaintType paint = (State == PlayerState.StuckToWall ? paint_Wall :
			(State == PlayerState.Grounded ? paint_Ground : paint_Plafond));
		if(paint != PaintBullet.PaintType.None)
		{
			ParticleSystem particle = GD.FeedbackData.PlayerPaddle.Play(State == PlayerState.StuckToWall ? BoxCenter - onWall * collider.bounds.extents.x * Vector3.right :
				(State == PlayerState.Grounded ? transform.position :
				BoxMiddleTop + Vector3.up * ceilingOffset), transform.parent);
			particle.startColor = GD.GetPaintColor(paint);
		}
	}	
	
	public void PlayScratchParticles(Vector3 position)
	{
		if(currentMucus)
			return; //No scratch on mucus
		
		ParticleSystem particle = ((GameObject)Instantiate(GD.ParticlesPlayerScratch, position, Quaternion.identity)).particleSystem;		
		// An unparented player touching a wall attaches the scratch to the wall so it moves with
		// it.
		particle.transform.parent = transform.parent == null && TouchesWall ? wallCollider.transform : transform.parent;
		particle.renderer.sortingLayerName = "ForegroundParticles";
		
		// Each spawned effect is destroyed 0.1 s after its emission time plus particle lifetime.
		Destroy(particle.gameObject, particle.duration + particle.startLifetime + .1f);
	}
	public void PlayScratchOnPaintParticles(PaintBullet.PaintType paintType, Vector3 position)
	{
		if(currentMucus)
			return; //No scratch on mucus
		
		if(paintType == PaintBullet.PaintType.None)
		{
			PlayScratchParticles(position);
			return;
		}
		
		ParticleSystem particle = ((GameObject)Instantiate(GD.ParticlesPlayerScratchPaint, position, Quaternion.identity)).particleSystem;
		particle.startColor = GD.GetPaintColor(paintType);
		particle.transform.parent = transform.parent == null && TouchesWall ? wallCollider.transform : transform.parent;
		particle.renderer.sortingLayerName = "ForegroundParticles";
		Destroy(particle.gameObject, particle.duration + particle.startLifetime + .1f);
	}
	
	/// <summary>
	/// Tinted with the current mucus's own particle color when the player is in one.
	/// </summary>
	public ParticleSystem PlayMucusParticles()
	{
		ParticleSystem particle = ((GameObject)Instantiate(GD.ParticlesPlayerMucus, transform.position, Quaternion.identity)).particleSystem;
		particle.transform.parent = transform;
		particle.renderer.sortingLayerName = "ForegroundParticles2";
	
		if(currentMucus)
			particle.startColor = currentMucus.particleSystem.startColor;
	
		Destroy(particle.gameObject, particle.duration + particle.startLifetime + .1f);
		
		return particle;
	}
	
	public ParticleSystem PlayWaterGeyserParticles()
	{
		ParticleSystem particle = ((GameObject)Instantiate(GD.ParticlesWaterGeyser, transform.position, Quaternion.identity)).particleSystem;
		particle.transform.parent = transform;
		particle.renderer.sortingLayerName = "ForegroundParticles2";
	
		Destroy(particle.gameObject, particle.duration + particle.startLifetime + .1f);
		
		return particle;
	}
	
	public void PlayGunParticles(PaintBullet.PaintType paintType)
	{
		ParticleSystem particle = GD.FeedbackData.PaintGunShot.Play(gunProjectileAnchor, gunObject.transform);
		particle.startColor = GD.GetPaintColor(paintType);
	}
	#endregion
}
