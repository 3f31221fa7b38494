using UnityEngine;

/// <summary>
/// Player detect zone that only reacts to the player's own collider
/// </summary>
public class PlayerDetectPlatform : PlayerDetectZone {

	/// <summary>
	/// Only the player's own collider is passed on, not any collider tagged Player.
	/// </summary>
	protected override void OnTriggerEnter ( Collider col ) {
	
		if(col == PlayerController.Instance.collider)
			base.OnTriggerEnter(col);
	}
	
	protected override void OnTriggerStay ( Collider col ) {
	
		if(col == PlayerController.Instance.collider)
			base.OnTriggerStay(col);
	}
	
	protected override void OnTriggerExit ( Collider col ) {
	
		if(col == PlayerController.Instance.collider)
			base.OnTriggerExit(col);
	}
}
