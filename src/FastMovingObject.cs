using UnityEngine;

/// <summary>
/// Marks an object that moves fast, such as a tweened platform, and records how far it moved, so
/// the player can tell a platform rising through them from one they jump onto.
/// </summary>
public class FastMovingObject : MonoBehaviour
{
	private Vector3 lastPosition;

	private Vector3 delta;
	/// <summary>
	/// The object's movement over the last frame.
	/// </summary>
	public Vector3 Delta {
		get { return delta; }
	}

	void Start()
	{
		lastPosition = transform.position;
	}

	/// <summary>
	/// Measured after the tweens have moved the object, so Delta holds the whole frame's movement.
	/// </summary>
	void LateUpdate()
	{
		delta = transform.position - lastPosition;
		lastPosition = transform.position;
	}
}
