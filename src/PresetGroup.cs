using UnityEngine;

public class PresetGroup : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// This object only exists in the editor as a preset and is removed as soon as the scene
		// starts.
		Destroy(gameObject);
	}
}
