/*
 * Moves a game actor along the faces of colliders in the XY plane, so it can crawl over floors,
 * walls and ceilings. Each frame Update probes toward the current anchor side. On contact it
 * records the hit, and a side ray in the travel direction either turns the follower onto an inner
 * corner or reverses it, then calls a transition hook. Without contact it casts back under the
 * ledge it just left to wrap around an outer corner, and in every case it then advances by
 * direction times Speed. Start must run before Update and Reset, since it creates the hit marker
 * object and captures the starting position, direction and anchor.
 */
using UnityEngine;

public class SurfaceFollower : GameActor {

    #region Enums 
    /// <summary>
    /// Names the side of the follower on which its surface lies: Bottom means standing on a floor,
    /// Top means hanging from a ceiling, and Left and Right mean a wall on that side.
    /// </summary>
    public enum FollowerAnchor
    {
        Top,
        Bottom,
        Left,
        Right
    }
    #endregion

    #region Public variables

    /// <summary>
    /// Units per second along direction, read through Speed so subclasses can vary it.
    /// </summary>
    public float speed = 1f;

    #endregion
    #region Protected variables
    /// <summary>
    /// Unit travel vector; Update compares its components to exactly 1 and only assigns axis
    /// vectors or their negation, so any other value falls into the else branches.
    /// </summary>
    protected Vector3 direction;
    /// <summary>
    /// Defaults to Top, the first enum value, unless it is set before Start.
    /// </summary>
    protected FollowerAnchor anchor;
    protected Vector3 initialPosition;
    protected Vector3 initialDirection;
    protected FollowerAnchor initialAnchor;
    /// <summary>
    /// Set after an outer-corner wrap so the wrap is not retried each frame while airborne, and
    /// cleared when an anchor probe hits again.
    /// </summary>
    bool directionChanged = false;
    /// <summary>
    /// Last surface contact, assigned through HitInfos on hits; while airborne only its point is
    /// overwritten.
    /// </summary>
    protected RaycastHit hitInfos;
    /// <summary>
    /// Marker created in Start, moved to each hit point and parented to the hit collider so that it
    /// follows that collider.
    /// </summary>
    protected GameObject hitObject;
    protected bool onVoid = false;
    #endregion
    #region Properties
    public virtual float Speed
    {
        get { return speed; }
    }

    /// <summary>
    /// Dictates closeness to walls.
    /// </summary>

    public virtual float PositionOffset
    {
        // The base follower hugs surfaces at distance 0; subclasses override this to keep a gap.
        get { return 0f; }
    }

    /// <summary>
    /// Determines the range within which the follower checks for upcoming walls to follow.
    /// </summary>

    public virtual float SideRayLength
    {
        get
        {
            // With the base values both this and PositionOffset are 0, so side rays have zero
            // length unless a subclass overrides one of them.
            return PositionOffset; 
        }
    }

    /// <summary>
    /// Only consulted when a wall run reaches a floor; false makes the follower reverse instead of
    /// turning.
    /// </summary>
    public virtual bool MoveOnGround
    {
        get { return true; }
    }
    /// <summary>
    /// Consulted when a floor or ceiling run meets a wall ahead.
    /// </summary>
    public virtual bool MoveOnWalls
    {
        get { return true; }
    }

    /// <summary>
    /// Consulted when climbing a wall meets a ceiling.
    /// </summary>
    public virtual bool MoveOnCeiling
    {
        get { return true; }
    }

    public Vector3 Direction
    {
        get { return direction; }
        set { direction = value; }
    }

    public RaycastHit HitInfos
    {
        get { return hitInfos; }
        // Besides storing the hit, moves hitObject to the contact point and parents it to the hit
        // collider, so it needs Start to have created hitObject and a hit that has a collider.
        protected set
        {
            hitInfos = value;
            hitObject.transform.position = hitInfos.point;
            hitObject.transform.parent = hitInfos.collider.transform;
        }
    }

    public GameObject HitObject
    {
        get 
        {
            return hitObject;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Restores the position, direction and anchor captured in Start; directionChanged and the
    /// recorded hit keep their current values.
    /// </summary>
    public override void Reset()
    {
        transform.position = initialPosition;
        direction = initialDirection;
        anchor = initialAnchor;
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// The marker is a separate object parented to colliders rather than to this follower, so it is
    /// destroyed explicitly here.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(hitObject);
    }

    /// <summary>
    /// Captures the state Reset returns to, so direction and anchor must be set before Start if
    /// Reset is to restore them.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        hitObject = new GameObject("FollowerHit");
        initialPosition = transform.position;
        initialDirection = direction;
        initialAnchor = anchor;

    }

    /// <summary>
    /// Handles the four anchors with one pattern mirrored per axis: probe the anchor side, handle
    /// inner corners on a hit and outer corners on a miss, then move.
    /// </summary>
    protected virtual void Update()
    {
        // probeLength reaches half a unit past the offset distance, and secondOffset places the
        // ledge-cast origin one unit past it. Example: PositionOffset 0.5 gives probeLength 1 and
        // secondOffset 1.5.
        float probeLength = PositionOffset + .5f, secondOffset = PositionOffset + 1;
        RaycastHit hit;
        switch (anchor)
        {
            case FollowerAnchor.Bottom:
                if (Physics.Raycast(transform.position, Vector3.down, out hit, probeLength, GameManager.LAYERMASK_COLLISIONS))
                {
                    // Recording the floor hit before the side test keeps the marker on the floor
                    // when no wall is found.
                    HitInfos = hit;
                    directionChanged = false;
                    // Exactly +1 means moving right; any other direction, including left or zero,
                    // takes the left-wall test below.
                    if (direction.x == 1f)
                    {
                        if (Physics.Raycast(transform.position, Vector3.right, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                        {

                            if (MoveOnWalls)
                            {
                                HitInfos = hit;
                                // Stands the follower PositionOffset away from the wall and starts
                                // it climbing, with the wall on its right.
                                transform.position = new Vector3(HitInfos.point.x - PositionOffset,
                                    transform.position.y, transform.position.z);
                                direction = Vector3.up;
                                anchor = FollowerAnchor.Right;
                            }
                            else
                            {
                                // Without wall movement the follower is pushed back to
                                // SideRayLength from the wall and turned around; the hook below
                                // runs in both cases.
                                transform.position = new Vector3(hit.point.x - SideRayLength,
                                    transform.position.y, transform.position.z);
                                direction = -direction;
                            }

                            HandleWallTransition();
                        }
                    }
                    else if (Physics.Raycast(transform.position, Vector3.left, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                    {
                        if (MoveOnWalls)
                        {
                            HitInfos = hit;
                            transform.position = new Vector3(HitInfos.point.x + PositionOffset,
                                transform.position.y, transform.position.z);
                            direction = Vector3.up;
                            anchor = FollowerAnchor.Left;
                        }
                        else
                        {
                            transform.position = new Vector3(hit.point.x + SideRayLength,
                                transform.position.y, transform.position.z);
                            direction = -direction;
                        }

                        HandleWallTransition();
                    }
                }
                else
                {
                    if (!directionChanged)
                    {
                        // No floor below. This cast starts below and ahead of the follower and
                        // points back against the travel direction, so it can hit the outer face
                        // of the ledge just left; a ledge too thin for it to reach is not wrapped.
                        bool ledge = Physics.Raycast(transform.position + (Vector3.down + direction) * secondOffset,
                            Vector3.left * direction.x, out hit, secondOffset + probeLength, GameManager.LAYERMASK_COLLISIONS);
                        // Wraps only when the snapped x lies behind the current x. Example: moving
                        // right from x 0 with PositionOffset 0.5, a face hit at x -0.8 gives a
                        // target of -0.3. Its sign, -1, differs from 1, so the follower snaps to
                        // -0.3 and heads down with the wall on its left. A hit at 0.2 gives 0.7,
                        // which is ahead, so there is no wrap. Mathf.Sign returns 1 for zero.
                        if (ledge && (Mathf.Sign(hit.point.x + PositionOffset * direction.x - transform.position.x) != direction.x))
                        {
                            transform.position = new Vector3(hit.point.x + PositionOffset * direction.x, 
                                transform.position.y, transform.position.z);
                            // Moving right off a ledge leaves the ledge's face on the follower's
                            // left, and moving left leaves it on the right.
                            anchor = direction.x == 1f ? FollowerAnchor.Left : FollowerAnchor.Right;
                            direction = Vector3.down;
                            directionChanged = true;
                        }

                    }

                    // Assigns the field directly rather than the property, so the marker is not
                    // moved or reparented; the point tracks the marker, which moves with the
                    // collider it was last parented to.
                    hitInfos.point = HitObject.transform.position;
                }
                break;
            case FollowerAnchor.Top:
                // Mirror of the Bottom case with the probe pointing up; inner corners turn the
                // follower down the wall instead of up.
                if (Physics.Raycast(transform.position, Vector3.up, out hit, probeLength, GameManager.LAYERMASK_COLLISIONS))
                {
                    HitInfos = hit;
                    directionChanged = false;
                    if (direction.x == 1f)
                    {
                        if (Physics.Raycast(transform.position, Vector3.right, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                        {

                            if (MoveOnWalls)
                            {
                                HitInfos = hit;
                                transform.position = new Vector3(HitInfos.point.x - PositionOffset,
                                    transform.position.y, transform.position.z);
                                direction = Vector3.down;
                                anchor = FollowerAnchor.Right;
                            }
                            else
                            {
                                transform.position = new Vector3(hit.point.x - SideRayLength,
                                    transform.position.y, transform.position.z);
                                direction = -direction;
                            }

                            HandleWallTransition();
                        }
                    }
                    else if (Physics.Raycast(transform.position, Vector3.left, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                    {
                        if (MoveOnWalls)
                        {
                            HitInfos = hit;
                            transform.position = new Vector3(HitInfos.point.x + PositionOffset,
                                transform.position.y, transform.position.z);
                            direction = Vector3.down;
                            anchor = FollowerAnchor.Left;
                        }
                        else
                        {
                            transform.position = new Vector3(hit.point.x + SideRayLength,
                                transform.position.y, transform.position.z);
                            direction = -direction;
                        }

                        HandleWallTransition();
                    }
                }
                else
                {
                    if (!directionChanged)
                    {
                        // Same ledge cast as under Bottom, with the origin above and ahead of the
                        // follower instead of below.
                        bool ledge = Physics.Raycast(transform.position + (Vector3.up + direction) * secondOffset,
                            Vector3.left * direction.x, out hit, secondOffset + probeLength, GameManager.LAYERMASK_COLLISIONS);
                        if (ledge && (Mathf.Sign(hit.point.x + PositionOffset * direction.x - transform.position.x) != direction.x))
                        {
                            transform.position = new Vector3(hit.point.x + PositionOffset * direction.x,
                                transform.position.y, transform.position.z);
                            anchor = direction.x == 1f ? FollowerAnchor.Left : FollowerAnchor.Right;
                            direction = Vector3.up;
                            directionChanged = true;
                        }

                    }

                    hitInfos.point = HitObject.transform.position;
                }
                break;
            case FollowerAnchor.Left:
                // Wall on the left means vertical travel, with the ceiling and the floor as the
                // corners ahead.
                if (Physics.Raycast(transform.position, Vector3.left, out hit, probeLength, GameManager.LAYERMASK_COLLISIONS))
                {
                    HitInfos = hit;
                    directionChanged = false;
                    // Exactly +1 means climbing; any other direction takes the floor test.
                    if (direction.y == 1f)
                    {
                        if (Physics.Raycast(transform.position, Vector3.up, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                        {

                            if (MoveOnCeiling)
                            {
                                HitInfos = hit;
                                transform.position = new Vector3(transform.position.x,
                                    HitInfos.point.y - PositionOffset, transform.position.z); 
                                direction = Vector3.right;
                                anchor = FollowerAnchor.Top;
                            }
                            else
                            {
                                // Unlike the floor and ceiling cases, a refused turn here only
                                // reverses, with no positional snap.
                                direction = -direction;
                            }
                            HandleCeilingTransition();
                        }
                    }
                    else if (Physics.Raycast(transform.position, Vector3.down, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                    {
                        if (MoveOnGround)
                        {
                            HitInfos = hit;
                            transform.position = new Vector3(transform.position.x,
                                HitInfos.point.y + PositionOffset, transform.position.z); 
                            direction = Vector3.right;
                            anchor = FollowerAnchor.Bottom;
                        }
                        else
                        {
                            direction = -direction;
                        }
                        HandleGroundTransition();
                    }
                }
                else
                {
                    if (!directionChanged)
                    {
                        // The cast starts beside and ahead of the follower and points back along
                        // y, so it can find the top or bottom face at the end of the wall.
                        bool ledge = Physics.Raycast(transform.position + (Vector3.left + direction) * secondOffset,
                            Vector3.down * direction.y, out hit, secondOffset + probeLength, GameManager.LAYERMASK_COLLISIONS);
                        if (ledge && (Mathf.Sign(hit.point.y + PositionOffset * direction.y - transform.position.y) != direction.y))
                        {
                            transform.position = new Vector3(transform.position.x,
                                hit.point.y + PositionOffset * direction.y, transform.position.z);
                            // Climbing past the top of a wall lands the follower on that top face,
                            // so the anchor becomes Bottom; descending past the bottom leaves it
                            // hanging underneath, so the anchor becomes Top.
                            anchor = direction.y == 1f ? FollowerAnchor.Bottom : FollowerAnchor.Top;
                            // Heads left, back over the wall that was on the follower's left.
                            direction = Vector3.left;
                            directionChanged = true;
                        }

                    }

                    hitInfos.point = HitObject.transform.position;
                }
                break;
            case FollowerAnchor.Right:
                // Mirror of the Left case with the wall on the right; corner turns send the
                // follower left instead of right.
                if (Physics.Raycast(transform.position, Vector3.right, out hit, probeLength, GameManager.LAYERMASK_COLLISIONS))
                {
                    HitInfos = hit;
                    directionChanged = false;
                    if (direction.y == 1f)
                    {
                        if (Physics.Raycast(transform.position, Vector3.up, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                        {

                            if (MoveOnCeiling)
                            {
                                HitInfos = hit;
                                transform.position = new Vector3(transform.position.x,
                                    HitInfos.point.y - PositionOffset, transform.position.z); 
                                direction = Vector3.left;
                                anchor = FollowerAnchor.Top;
                            }
                            else
                            {
                                direction = -direction;
                            }
                            HandleCeilingTransition();
                        }
                    }
                    else if (Physics.Raycast(transform.position, Vector3.down, out hit, SideRayLength, GameManager.LAYERMASK_COLLISIONS))
                    {
                        if (MoveOnGround)
                        {
                            HitInfos = hit;
                            transform.position = new Vector3(transform.position.x,
                                HitInfos.point.y + PositionOffset, transform.position.z); 
                            direction = Vector3.left;
                            anchor = FollowerAnchor.Bottom;
                        }
                        else
                        {
                            direction = -direction;
                        }
                        HandleGroundTransition();
                    }

                }
                else
                {
                    if (!directionChanged)
                    {
                        bool ledge = Physics.Raycast(transform.position + (Vector3.right + direction) * secondOffset,
                            Vector3.down * direction.y, out hit, secondOffset + probeLength, GameManager.LAYERMASK_COLLISIONS);
                        if (ledge && (Mathf.Sign(hit.point.y + PositionOffset * direction.y - transform.position.y) != direction.y))
                        {
                            transform.position = new Vector3(transform.position.x,
                                hit.point.y + PositionOffset * direction.y, transform.position.z);
                            anchor = direction.y == 1f ? FollowerAnchor.Bottom : FollowerAnchor.Top;
                            // Heads right, back over the wall that was on the follower's right.
                            direction = Vector3.right;
                            directionChanged = true;
                        }
                    }

                    hitInfos.point = HitObject.transform.position;
                }
                break;
        }

        // Runs every frame whatever branch was taken, so an airborne follower keeps moving
        // straight along direction; each step is Speed units per second scaled by the frame time.
        transform.localPosition += direction * Speed * Time.deltaTime;
    }
    #endregion

	#region Virtual methods
	/// <summary>
	/// These hooks run after the turn or reversal, so overrides see the new direction and anchor;
	/// they are empty here.
	/// </summary>
	protected virtual void HandleWallTransition() {}
	protected virtual void HandleCeilingTransition() {}
	protected virtual void HandleGroundTransition() {}
	#endregion

    #region Public Methods

    public float GetPathLength(Vector3 destination, Vector3 dir, float checkRadius, float step)
    {
        return 0f;
    }
    #endregion

}
