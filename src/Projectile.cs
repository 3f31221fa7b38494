/*
 * A base projectile that moves by its own velocity vector each frame, with optional gravity. It is
 * destroyed when it leaves the game manager's bounds or when a swept sphere along its last step
 * meets the collision layers. Launch must run first to set the velocity and starting point.
 */
using UnityEngine;

public class Projectile : GameActor
{
	protected Vector3 velocityVector;
	protected Vector3 prevPosition;
	public float gravity = 10;
	public float speedAddFactor = 0.5f;
	public bool useGravity = true;

	protected float velocity;

	protected bool destroyOffScreen = true;

	public override void Reset()
	{
		Destroy (gameObject);
	}

	public virtual void Launch (Vector3 direction, float vel)
	{
		velocity = vel;
		velocityVector = direction * velocity;
		prevPosition = transform.position;
	}

	public void AddVelocity (Vector3 add)
	{
		velocityVector += add;
	}

	protected virtual void Update ()
	{
		// Leaving the game manager's bounds destroys the projectile unless destroyOffScreen is off;
		// returning stops later steps from touching a destroyed object.
		if (destroyOffScreen && !GameManager.Instance.collider.bounds.Intersects(collider.bounds)) {
			Destroy (gameObject);
			return;
		}
		UpdatePosition ();
		CheckCollisions ();
	}

	protected virtual void UpdatePosition ()
	{
		if (useGravity)
			velocityVector.y -= gravity * Time.deltaTime;
		prevPosition = transform.position;
		transform.position += velocityVector * Time.deltaTime;
	}

	protected virtual void UpdateAngle ()
	{
		float a = Vector3.Angle(Vector3.up, velocityVector.normalized);
		// Vector3.Angle has no sign, so the horizontal direction picks the rotation that faces the
		// velocity around the z axis.
		transform.rotation = velocityVector.x <= 0 ? Quaternion.AngleAxis(a + 90, Vector3.forward) : Quaternion.AngleAxis(-a + 90, Vector3.forward);
	}
	
	protected virtual void CheckCollisions ()
	{
		RaycastHit hit;
		Vector3 dir = transform.position - prevPosition;
		// The sweep starts 0.5 behind the previous position and covers at least 1 unit, so slow
		// steps still test ahead.
		if (Physics.SphereCast (prevPosition - dir.normalized * 0.5f, 0.25f, dir.normalized, out hit, Mathf.Max(1, dir.magnitude + 0.5f), GameManager.LAYERMASK_COLLISIONS))
			Destroy (gameObject);
	}
}
