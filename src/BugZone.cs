using UnityEngine;

/// <summary>
/// This zone automatic spawn bug when the player enter it until the max has been reached
/// </summary>
public class BugZone : PlayerDetectZone
{
	public delegate void OnBugDies ();
	public event OnBugDies BugDies;
	
	public PlayerDetectZone insideZone; // This is the zone where you have to stay to sleep the bug
	
	private int bugCount;
	public int BugCount {
		get {return bugCount;}
		// Clamped so the count never goes below zero.
		set { bugCount = Mathf.Max(value, 0);}
	}
	/// <summary>
	/// True once the number of spawned bugs reaches maxBugCount.
	/// </summary>
	public bool Full {
		get { return bugCount >= maxBugCount;}
	}
	public bool continuousSpawn = false;
	
	public int maxBugCount = 50;
	
	public override void Reset ()
	{
		// Call the parent reset
		base.Reset();
		
		// Renitialize the bug count
		BugCount = 0;
	}
	
	protected override void OnDrawGizmos() {
	
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), Color.red, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), Color.red, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), Color.red, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), Color.red, 1, true);
	
		Gizmos.DrawIcon(transform.position, "BugZoneIcon.png", true);
	}
	
	public void RegisterBug(MutantBug bug) {
		
		// Keeps track of the bug created
		BugCount ++;
	}

	/// <summary>
	/// Only continuous spawn zones free a slot when a bug dies, so other zones stop spawning at the
	/// max for good.
	/// </summary>
	public void RemoveBug (MutantBug bug) {
		
		// If the zone is continuous spawn, remove the bug count
		if(continuousSpawn)
			BugCount --;
		
		// If any macro has subscribed to this event
		if(BugDies != null)
			BugDies();
	}
}
