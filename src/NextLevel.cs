/*
 * Moves to the next scene in build order. Entering the trigger starts a GUI fade-out, and a later
 * stay callback loads the scene one index higher.
 */
using UnityEngine;

/// <summary>
/// This object allows change scene
/// </summary>
public class NextLevel : MonoBehaviour {

	void OnTriggerEnter ( Collider col ){
		
		// Fades out
		GameManager.Instance.GameGUI.FadeOut(0);
	}
	
	/// <summary>
	/// Stay callbacks run on physics steps while the collider remains inside, so the load is issued
	/// after the fade has been started.
	/// </summary>
	void OnTriggerStay ( Collider col ){
			
		Application.LoadLevel(Application.loadedLevel+1);
		
	}
	
	/// <summary>
	/// Uses the same cyan outline and exit icon as the Exit zone's gizmo.
	/// </summary>
	void OnDrawGizmos() {
	
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), Color.cyan, 1, true);
		
		Gizmos.DrawIcon(transform.position, "ExitIcon.png");
		
	}
}
