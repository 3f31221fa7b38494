using UnityEngine;

/// <summary>
/// Camera zones are zone where the camera constraints are updated correspondingly
/// </summary>
public class CameraZone : PlayerDetectZone{
	
	public float distance= 20.0f;
	public bool leftConstraint;
	/// <summary>
	/// The kill flags only change the gizmo edge color here: red when the side kills, green when it
	/// only constrains.
	/// </summary>
	[HideInInspector] public bool leftKills;
	public bool rightConstraint;
	[HideInInspector] public bool rightKills;
	public bool topConstraint;
	[HideInInspector] public bool topKills;
	public bool bottomConstraint;
	[HideInInspector] public bool bottomKills;

	/// <summary>
	/// Offset in world units for canter of the screen
	/// </summary>
	public Vector2 offset;

	public float transitionStrength = 2;
	/// <summary>
	/// Represents the priority of the zone, a zone with a higher proprity value will cancel any overlapped zone with less priority
	/// </summary>
	public int priority;

	public bool startActive = true;
	public bool instantConstraints;
	public bool instantDistance;
	public bool instantOffset;

	private CameraZone previous;
	
	protected override void Start() {
		base.Start();
		
		// Deactivated only after base.Start has run, so the zone is initialized even when it
		// starts inactive.
		if(!startActive)
			gameObject.SetActive(false);
	}
	
	protected override void OnDrawGizmos() {
		// Each edge is drawn grey when unconstrained, green when constrained, and red when it also
		// kills.
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), topConstraint?(topKills?Color.red:Color.green):Color.grey, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), rightConstraint?(rightKills?Color.red:Color.green):Color.grey, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), bottomConstraint?(bottomKills?Color.red:Color.green):Color.grey, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), leftConstraint?(leftKills?Color.red:Color.green):Color.grey, 1, true);
		
		Gizmos.DrawIcon(transform.position, "CameraIcon.png");
	}
}
