/*
 * Applies the inspector-set sorting layer and order to this object's renderer on wake, and starts
 * a named Animator state if one is given.
 */
using UnityEngine;

public class SortingLayerAndOrder : MonoBehaviour {

	public int sortingOrder;
	public string sortingLayer = "Default";
	public string animState;
	// Use this for initialization
	void Awake () {
		renderer.sortingLayerName = sortingLayer;
		renderer.sortingOrder = sortingOrder;
		
		if(animState != string.Empty)
		{
			Animator am = GetComponent<Animator>();
			if(am)
				am.Play(animState);
		}
	}
}
