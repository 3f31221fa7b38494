/*
 * Ends a level when a collider enters the zone. It stores the current scene index as PrevLevel and
 * has the victim and star managers save their scores. It then stores the scene to play next as
 * NextLevel and loads scene 1.
 */
using UnityEngine;

/// <summary>
/// This object allows change scene
/// </summary>
public class Exit : PlayerDetectZone {

	protected override void OnTriggerEnter ( Collider col ) {
	
		// Call the parent's OnTriggerEnter
		base.OnTriggerEnter(col);
	
		// Save the current levels
		PlayerPrefs.SetString("PrevLevel", Application.loadedLevel+"");
		GameManager.Instance.GetComponent<VictimeManager>().SaveScore();
		GameManager.Instance.GetComponent<StarManager>().SaveScore();
		
		// Set the next as the loaded level +1
		PlayerPrefs.SetString("NextLevel", (Application.loadedLevel < Application.levelCount-1?Application.loadedLevel+1:2)+"");
		
		// NextLevel wraps at the end. With 5 scenes and index 4 loaded, the test 4 < 4 fails, so 2
		// is stored; from index 3 it stores 4. Both keys and the scores are written before this
		// scene change.
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Outlines the collider bounds on the z = 0 plane in the order top, right, bottom, left.
	/// </summary>
	protected override void OnDrawGizmos() {
	
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), Color.cyan, 1, true);
		Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), Color.cyan, 1, true);
		
		Gizmos.DrawIcon(transform.position, "ExitIcon.png");
		
	}
}
