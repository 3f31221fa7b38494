/*
 * Relays trigger enter, stay and exit events from this child's collider to its parent, or to its
 * grandparent when grandParent is set, so a script higher in the hierarchy can react to a collider
 * placed lower down.
 */
using UnityEngine;

public class ChildTrigger : MonoBehaviour {

	public bool grandParent;	
	
	/// <summary>
	/// DontRequireReceiver lets the message pass without error when the target has no matching
	/// method.
	/// </summary>
	void OnTriggerEnter ( Collider col ) {
	
		if(grandParent)
			transform.parent.parent.SendMessage ( "OnTriggerEnter" , col , SendMessageOptions.DontRequireReceiver ) ;
		else
			transform.parent.SendMessage ( "OnTriggerEnter" , col , SendMessageOptions.DontRequireReceiver ) ;
	}
	
	void OnTriggerStay ( Collider col ) {
	
		if(grandParent)
			transform.parent.parent.SendMessage ( "OnTriggerStay" , col , SendMessageOptions.DontRequireReceiver ) ;
		else
			transform.parent.SendMessage ( "OnTriggerStay" , col , SendMessageOptions.DontRequireReceiver ) ;
	}
	
	void OnTriggerExit ( Collider col ) {
	
		if(grandParent)
			transform.parent.parent.SendMessage ( "OnTriggerExit" , col , SendMessageOptions.DontRequireReceiver ) ;
		else
			transform.parent.SendMessage ( "OnTriggerExit" , col , SendMessageOptions.DontRequireReceiver ) ;
	}

}
