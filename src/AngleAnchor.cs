/*
 * Marks an angle setup with a reflex flag and a turning direction.
 */
using UnityEngine;

public class AngleAnchor : MonoBehaviour {
	public bool bigAngle; // bigAngle is > 180
	public bool clockWise = true;
}
