using UnityEngine;

/// <summary>
/// Zone detecting when the player goes in or out of it.
/// </summary>
public class PlayerDetectZone : GameActor {
	
	/// <summary>
	/// Zone delegate, called when player goes in or out of zone
	/// </summary>
	public delegate void OnPlayerGoes (string tag);
	/// <summary>
	/// On the player goes event
	/// </summary>
	public event OnPlayerGoes PlayerGoes;
	
	/// <summary>
	/// Is the player in the zone
	/// </summary>
	protected bool playerInside;

	/// <summary>
	/// Gets a value indicating whether [player inside].
	/// </summary>
	/// <value>
	/// <c>true</c> if [player inside]; otherwise, <c>false</c>.
	/// </value>
	public bool PlayerInside {
		get { return playerInside;}
	}

	public override void Reset() {
		
		playerInside = false;
		
	}

	/// <summary>
	/// Only colliders tagged Player count, and listeners get this zone's tag.
	/// </summary>
	protected virtual void OnTriggerEnter ( Collider col ) {
	
		if(col.tag != "Player")
			return;
		
		playerInside = true;
		
		if(PlayerGoes!=null)
			PlayerGoes(tag);
	}
	
	protected virtual void OnTriggerStay ( Collider col ) {
		
		if(col.tag != "Player")
			return;
		
		// Covers a player already inside when the zone starts or resets, which raises no enter
		// event.
		if(!playerInside)
			OnTriggerEnter(col);
	}
	
	protected virtual void OnTriggerExit ( Collider col ) {
		
		if(col.tag != "Player")
			return;
		
		playerInside = false;
		
		if(PlayerGoes!=null)
			PlayerGoes(tag);
	}
	
	/// <summary>
	/// A trigger can mark the player as inside without any physics contact.
	/// </summary>
	public override void OnGenericTriggerEnter ()
	{
		
		playerInside = true;
		
		if(PlayerGoes!=null)
			PlayerGoes(tag);
		
	}

	protected virtual void OnDrawGizmos() {
	
		if ( GetComponent<BoxCollider> ()) {	
			Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), Color.white, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), Color.white, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), Color.white, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), Color.white, 1, true);
		
			Gizmos.DrawIcon(transform.position, "PlayerZoneIcon.png");
		}
	}
}
