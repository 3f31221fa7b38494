/*
 * Moves a Unity camera after each frame to follow the player with easing, then limits how far it
 * can move using world-space bounds taken from the scene's CameraZone objects. Every LateUpdate
 * eases the offset, distance and current bounds toward their targets, moves toward the player,
 * clamps depth and position, and calls UpdateConstraints. UpdateConstraints picks the
 * highest-priority zone holding the player and builds the next frame's target bounds. The deadly
 * fields keep a bound from a zone with a kills flag in place while the target stays within that
 * zone's span along that edge. Start needs PlayerController.Instance and GameManager.Instance to
 * exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCamera : GameActor {

	public static PlayerCamera Instance;
	
	/// <summary>
	/// Each frame the position moves Time.deltaTime * responsivness of the way to its goal, e.g. 4
	/// at 60 fps is about 6.7% per frame.
	/// </summary>
	public float responsivness = 4;
	/// <summary>
	/// Used as the easing strength only while no zone is current.
	/// </summary>
	public float transitionStrength = 0.01f;

	private Transform target;
	
	private Vector2 posClampMin;
	private Vector2 posClampMax;

	private float topScreen;
	private float leftScreen;
	private float rightScreen;
	private float bottomScreen;

	/// <summary>
	/// Each edge keeps a span (Y1 high, Y2 low, or X1 low, X2 high) and the bound that holds inside
	/// it; ResetDeadlines sets the whole level as the span and the level edge as the bound.
	/// </summary>
	private float deadlyLeftY1;
	private float deadlyLeftY2;
	private float deadlyLeftX;

	private float deadlyRightY1;
	private float deadlyRightY2;
	private float deadlyRightX;

	private float deadlyBottomX1;
	private float deadlyBottomX2;
	private float deadlyBottomY;

	private float deadlyTopX1;
	private float deadlyTopX2;
	private float deadlyTopY;

	private List<CameraZone> sceneCamZones;

	private float _defaultDistance;
	
	private float _distance;
	private Vector2 _offset;
	private Vector2 _addOffset;

	private bool _updatePos = true;

	/// <summary>
	/// Eased bounds used by the clamps; the target bounds are rebuilt by UpdateConstraints and
	/// approached over time.
	/// </summary>
	private Vector2 constraintMin;
	private Vector2 constraintMax;
	
	private float targetDistance;
	private Vector2 targetOffset;

	private Vector2 targetConstraintMin;
	private Vector2 targetConstraintMax;

	public bool UpdatePosition { get { return _updatePos; } set { _updatePos = value; } }

	public float DefaultDistance {
		get { return _defaultDistance; }
		set { _defaultDistance = value; }
	}

	public float Distance {
		get { return _distance; }
		set { _distance = value; }
	}

	public Vector2 Offset {
		get { return _offset; }
		set { _offset = value; }
	}
	
	public Vector2 AdditionnalOffset {
		get { return _addOffset; }
		set { _addOffset = value; }
	}
	
	public float TargetDistance {
		// A stored 0 means no zone, so the camera falls back to its starting z.
		get { return targetDistance != 0 ? targetDistance : DefaultDistance; }
		private set { targetDistance = value; }
	}

	public Vector2 TargetOffset {
		get { return targetOffset; }
		private set { targetOffset = value; }
	}

	/// <summary>
	/// LateUpdate multiplies this by elapsedTime, which is capped at 1, so the lerp factor grows
	/// over the first second of a transition.
	/// </summary>
	public float ZoneTransitionStrength {
		get { return CurrentZone ? CurrentZone.transitionStrength : transitionStrength; }
	}

	private CameraZone _currentZone;
	
	public CameraZone CurrentZone {
		get { return _currentZone; }
		set {
			if(value) {
				TargetOffset = value.offset;
				// The distance is always stored as negative, so a zone value of 12 or -12 both put
				// the camera at z = -12.
				TargetDistance = -Mathf.Abs(value.distance);
			} else {
				TargetDistance = 0;
				TargetOffset = Vector2.zero;
			}
			_currentZone = value;
		}
	}
	
	public override void Reset ()
	{
		UpdatePosition = true;
		ResetDeadlines();
		// Restarts the easing ramp from zero.
		elapsedTime = 0;
	}
	
	
	void ResetDeadlines() {
		deadlyLeftY1 = GameManager.Instance.Height;
		deadlyLeftY2 = 0;
		deadlyLeftX = 0;
		
		deadlyRightY1 = GameManager.Instance.Height;
		deadlyRightY2 = 0;
		deadlyRightX = GameManager.Instance.Width;
		
		deadlyBottomX1 = 0;
		deadlyBottomX2 = GameManager.Instance.Width;
		deadlyBottomY = 0;
		
		deadlyTopX1 = 0;
		deadlyTopX2 = GameManager.Instance.Width;
		deadlyTopY = GameManager.Instance.Height;
	}

	void Awake() {
		camera.transparencySortMode = TransparencySortMode.Orthographic;
		Instance = this;
		// Zones are collected once, and UpdateConstraints scans only this list.
		sceneCamZones = new List<CameraZone>(FindObjectsOfType<CameraZone>());
	}

	protected override void Start() {
		base.Start();
		target = PlayerController.Instance.transform;
		// The camera's scene z becomes the fallback distance used when no zone is current.
		DefaultDistance = transform.position.z;
		ResetDeadlines();
	}
	
	private float elapsedTime = 0;

	void LateUpdate() {

		// While paused or disabled, neither the position nor the bounds are updated.
		if(GameManager.Instance.Paused || !UpdatePosition)
			return;

		// For example, after 0.5 s with strength 0.01, f is 0.005 for this frame's lerps.
		elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, 1);
		float f = elapsedTime * ZoneTransitionStrength;

		
		if(CurrentZone && CurrentZone.instantConstraints) {
			constraintMin.x = targetConstraintMin.x;
			constraintMin.y = targetConstraintMin.y;
			constraintMax.x = targetConstraintMax.x;
			constraintMax.y = targetConstraintMax.y;
		} else {
			constraintMin.x = Mathf.Lerp(constraintMin.x, targetConstraintMin.x, f);
			constraintMin.y = Mathf.Lerp(constraintMin.y, targetConstraintMin.y, f);
			constraintMax.x = Mathf.Lerp(constraintMax.x, targetConstraintMax.x, f);
			constraintMax.y = Mathf.Lerp(constraintMax.y, targetConstraintMax.y, f);
		}

		Offset = CurrentZone && CurrentZone.instantOffset ? TargetOffset : Vector2.Lerp(Offset, TargetOffset, f);
		Distance = CurrentZone && CurrentZone.instantDistance ? TargetDistance : Mathf.Lerp(Distance, TargetDistance, f);

		// The z goal is Distance, so depth eases at the same rate as x and y.
		transform.position = Vector3.Lerp(transform.position, new Vector3(target.position.x + Offset.x + AdditionnalOffset.x, 
		                             target.position.y + Offset.y + AdditionnalOffset.y, 
		                             Distance), Time.deltaTime * responsivness);

		// The depth is clamped first because ClampPosition derives the visible half-size from the
		// current z; the bounds are updated last, for the next frame.
		ClampDistance();
		ClampPosition();
		UpdateConstraints(false);
	}

	/// <summary>
	/// Snaps the camera straight into its final framing with no easing.
	/// </summary>
	public void InstantFocusTarget() {
		// With no current zone, the scan chooses a zone again, and the setter loads that zone's
		// targets before they are copied below.
		CurrentZone = null;
		UpdateConstraints(true);

		constraintMin = targetConstraintMin;
		constraintMax = targetConstraintMax;
		Distance = TargetDistance;
		Offset = TargetOffset;

		AdditionnalOffset = Vector2.zero;
		transform.position = new Vector3(target.position.x + Offset.x,
		                                 target.position.y + Offset.y,
		                                 Distance);

		ClampDistance();
		ClampPosition();

	}
	
	/// <summary>
	/// For each span of the bounds, the projection scales it so that half its length is the depth
	/// at which that span fills the view; the smaller of the two is used, so the camera never moves
	/// back far enough to see past the narrower side.
	/// </summary>
	void ClampDistance() {
		float min = Mathf.Min(camera.projectionMatrix.MultiplyVector(new Vector3(0, constraintMax.y - constraintMin.y, 0)).magnitude / 2,
		                      camera.projectionMatrix.MultiplyVector(new Vector3(constraintMax.x - constraintMin.x, 0, 0)).magnitude / 2);
		transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Max(transform.position.z, -min));
	}
	
	void ClampPosition() {

		// The inverse projection of the depth gives the half-size of the view, so the centre is
		// kept between constraintMin plus that half-size and constraintMax minus it, e.g. bounds
		// 0..100 with a half width of 8 give x in [8, 92].
		Vector3 min = camera.projectionMatrix.inverse.MultiplyVector(new Vector3(-transform.position.z, -transform.position.z, 0));
		if(constraintMin.x != 0)
			min.x += constraintMin.x;
		if(constraintMin.y != 0)
			min.y += constraintMin.y;
		Vector3 max = camera.projectionMatrix.inverse.MultiplyVector(new Vector3(transform.position.z, transform.position.z, 0));
		max.x += constraintMax.x;
		max.y += constraintMax.y;
		posClampMin = new Vector2(min.x, min.y);
		posClampMax = new Vector2(max.x, max.y);

		transform.position = new Vector3(Mathf.Clamp(transform.position.x, posClampMin.x, posClampMax.x),
		                                 Mathf.Clamp(transform.position.y , posClampMin.y, posClampMax.y),
		                                 transform.position.z);
	}


	/// <summary>
	/// When the flag is true, only zones marked startActive are considered.
	/// </summary>
	void UpdateConstraints(bool checkStartActiveCams) {
		// The previous targets are kept so changes can be detected at the end.
		float lastLeft		= targetConstraintMin.x;
		float lastRight		= targetConstraintMax.x;
		float lastTop		= targetConstraintMax.y;
		float lastBottom	= targetConstraintMin.y;

		// Once the target leaves the span of a remembered left bound, that bound falls back to the
		// level edge; the three checks below do the same for the other edges.
		if(target.position.y > deadlyLeftY1 || target.position.y < deadlyLeftY2)
			deadlyLeftX = 0;

		if(target.position.x > deadlyBottomX2 || target.position.x < deadlyBottomX1)
			deadlyBottomY = 0;

		if(target.position.y > deadlyRightY1 || target.position.y < deadlyRightY2)
			deadlyRightX = GameManager.Instance.Width;

		if(target.position.x > deadlyTopX2 || target.position.x < deadlyTopX1)
			deadlyTopY = GameManager.Instance.Height;

		// The bounds start from the remembered or default values, and the zone loop can only
		// tighten them.
		targetConstraintMin.x = deadlyLeftX;
		targetConstraintMin.y = deadlyBottomY;
		targetConstraintMax.x = deadlyRightX;
		targetConstraintMax.y = deadlyTopY;



		// The current zone holds only while it is active, allowed by the flag, and still contains
		// the player.
		bool onZone = CurrentZone && CurrentZone.gameObject.activeSelf && (!checkStartActiveCams || CurrentZone.startActive)
				   && CurrentZone.collider.bounds.Contains(PlayerController.Instance.transform.position);
		CameraZone foundZone = onZone ? CurrentZone : null;

		foreach (var zone in sceneCamZones) {
			if(zone.gameObject.activeSelf && (!checkStartActiveCams || zone.startActive)) {
				if(zone != CurrentZone && zone.collider.bounds.Contains(PlayerController.Instance.transform.position)) {
					// A zone replaces the current one only with equal or higher priority; on ties,
					// the later zone in the list wins.
					if(!onZone || zone.priority >= CurrentZone.priority) {
						if(!foundZone || zone.priority >= foundZone.priority) {
							foundZone = zone;
						}
					}
				}
				// The left edge applies when it is tighter and the target is to its right and
				// within its height; if the zone also has a right constraint, the target must be
				// inside it as well.
				if(zone.leftConstraint && zone.collider.bounds.min.x > targetConstraintMin.x) {
					if(target.position.x > zone.collider.bounds.min.x) {
						if(target.position.y < zone.collider.bounds.max.y) {
							if(target.position.y > zone.collider.bounds.min.y) {
								if(target.position.x < zone.collider.bounds.max.x || !zone.rightConstraint) {
									targetConstraintMin.x = zone.collider.bounds.min.x;
									if(zone.leftKills) {
										deadlyLeftY1 = zone.collider.bounds.max.y;
										deadlyLeftY2 = zone.collider.bounds.min.y;
										deadlyLeftX = targetConstraintMin.x;
									}
								}
							}
						}
					}
				}
				// This mirrors the left case for the bottom edge and the zone's width.
				if(zone.bottomConstraint && zone.collider.bounds.min.y > targetConstraintMin.y) {
					if(target.position.y > zone.collider.bounds.min.y) {
						if(target.position.x < zone.collider.bounds.max.x) {
							if(target.position.x > zone.collider.bounds.min.x) {
								if(target.position.y < zone.collider.bounds.max.y || !zone.topConstraint) {
									targetConstraintMin.y = zone.collider.bounds.min.y;
									if(zone.bottomKills) {
										deadlyBottomX1 = zone.collider.bounds.min.x;
										deadlyBottomX2 = zone.collider.bounds.max.x;
										deadlyBottomY = targetConstraintMin.y;
									}
								}
							}
						}
					}
				}
				
				// This mirrors the left case for the right edge, with the target to its left.
				if(zone.rightConstraint && zone.collider.bounds.max.x < targetConstraintMax.x) {
					if(target.position.x < zone.collider.bounds.max.x) {
						if(target.position.y < zone.collider.bounds.max.y) {
							if(target.position.y > zone.collider.bounds.min.y) {
								if(target.position.x > zone.collider.bounds.min.x || !zone.leftConstraint) {
									targetConstraintMax.x = zone.collider.bounds.max.x;
									if(zone.rightKills) {
										deadlyRightY1 = zone.collider.bounds.max.y;
										deadlyRightY2 = zone.collider.bounds.min.y;
										deadlyRightX = targetConstraintMax.x;
									}
								}
							}
						}
					}
				}
				// This mirrors the bottom case for the top edge, with the target below it.
				if(zone.topConstraint && zone.collider.bounds.max.y < targetConstraintMax.y) {
					if(target.position.y < zone.collider.bounds.max.y) {
						if(target.position.x < zone.collider.bounds.max.x) {
							if(target.position.x > zone.collider.bounds.min.x) {
								if(target.position.y > zone.collider.bounds.min.y || !zone.bottomConstraint) {
									targetConstraintMax.y = zone.collider.bounds.max.y;
									if(zone.topKills) {
										deadlyTopX1 = zone.collider.bounds.min.x;
										deadlyTopX2 = zone.collider.bounds.max.x;
										deadlyTopY = targetConstraintMax.y;
									}
								}
							}
						}
					}
				}
			}
		}

		// The setter overwrites the target offset and distance, so it runs only when the zone
		// changes or the current zone no longer holds.
		if(foundZone != CurrentZone || !onZone)
			CurrentZone = foundZone;

		// The depth passed to ViewportToWorldPoint is the camera's distance to the z = 0 plane, so
		// the screen edges are measured on that plane.
		Vector3 limitsZFix = Vector3.back * transform.position.z;

		// If a bound moves inward while the screen edge is still outside it, the eased bound
		// starts at the screen edge and slides in, e.g. target bottom rises 0→5 with the screen
		// bottom at 2 gives 2 first; otherwise it snaps. If it moves outward, only the easing
		// restarts.
		if(lastBottom != targetConstraintMin.y) {
			bottomScreen =	camera.ViewportToWorldPoint(Vector3.zero + limitsZFix).y;
			if(constraintMin.y < targetConstraintMin.y) {
				if(bottomScreen < targetConstraintMin.y) {
					constraintMin.y = bottomScreen;
					elapsedTime = 0;
				} else
					constraintMin.y = targetConstraintMin.y;
			} else
				elapsedTime = 0;
		}
		if(lastTop != targetConstraintMax.y) {
			topScreen =	camera.ViewportToWorldPoint(Vector3.up + limitsZFix).y;
			if(constraintMax.y > targetConstraintMax.y) {
                if(topScreen > targetConstraintMax.y) {
					constraintMax.y = topScreen;
                    elapsedTime = 0;
				} else
					constraintMax.y = targetConstraintMax.y;
			} else
				elapsedTime = 0;
		}
		
		// The horizontal screen edges are read on every call, unlike the vertical ones.
		leftScreen =	camera.ViewportToWorldPoint(Vector3.zero + limitsZFix).x;
		if(lastLeft != targetConstraintMin.x) {
			if(constraintMin.x < targetConstraintMin.x) {
				if(leftScreen < targetConstraintMin.x) {
					constraintMin.x = leftScreen;
					elapsedTime = 0;
				} else
					constraintMin.x = targetConstraintMin.x;
			} else
				elapsedTime = 0;
		}
		rightScreen =	camera.ViewportToWorldPoint(Vector3.right + limitsZFix).x;
		if(lastRight != targetConstraintMax.x) {
			if(constraintMax.x > targetConstraintMax.x) {
				if(rightScreen > targetConstraintMax.x) {
					constraintMax.x = rightScreen;
					elapsedTime = 0;
				} else
					constraintMax.x = targetConstraintMax.x;
			} else
				elapsedTime = 0;
		}
	}
}
