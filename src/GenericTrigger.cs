using System.Collections.Generic;
using UnityEngine;

public class GenericTrigger : Trigger {

	public List<Collider> toCheck;
	/// <summary>
	/// One flag per entry of toCheck, by the same index, set while that collider counts as inside.
	/// </summary>
	protected bool[] objectIn;

	public bool ones = true;
	
	/// <summary>
	/// objectIn must exist before base.Awake, because base.Awake calls InitClients and the override
	/// here walks objectIn.
	/// </summary>
	protected override void Awake () {  // DO NOT REMOVE //
		
		// Instantiate the objectIn array
		objectIn = new bool[toCheck.Count];
		
		// Call the parent
		base.Awake ();
	
		if(toCheck.Count > 0)
		if(toCheck[0] == null || toCheck[0].GetComponent<CapsuleCollider>()) {
			Debug.LogError(name);
		}
	}

	/// <summary>
	/// Fires only on the first contact of a listed collider; repeat calls return false until
	/// OnTriggerExit clears its flag.
	/// </summary>
	protected override bool IsColliderValid ( Collider col ) {

		// If the list contains the collider and it is not already inside
		if ( toCheck.Contains (col) && !objectIn[toCheck.IndexOf(col)] ) {
		
			// This object is now inside
			objectIn[toCheck.IndexOf(col)] = true;
		
			// Return true
			return true;
		
		}
		// if the collider is not part of the zone or already inside
		else
			return false;
	
	}
	
	/// <summary>
	/// Stay is routed through enter so a listed collider that is already overlapping still
	/// triggers; the objectIn flag keeps it from firing every frame.
	/// </summary>
	protected void OnTriggerStay ( Collider col ) {
		
		// Sends the message generic trigger enter
		OnTriggerEnter(col);
		
	}
	
	/// <summary>
	/// With ones set, flags are never cleared, so each listed collider can trigger only once until
	/// a reset.
	/// </summary>
	protected void OnTriggerExit ( Collider col ) {

		// Detects whether it was a checked object that was inside
		if ( !ones && toCheck.Contains ( col ) && objectIn[toCheck.IndexOf(col)] ) {
		
			// Sets the detector as not triggered
			objectIn[toCheck.IndexOf(col)] = false;

		}
		
	}
	
	protected override void InitClients ()
	{
		// Call the parent
		base.InitClients();
		
		// Init the object in array
		if (!NoReset)
			for ( int i=0 ; i< objectIn.Length ; i++ ) {			

				// Sets the detector as not triggered
				objectIn[i] = false;

			}
		
	}
	
}
