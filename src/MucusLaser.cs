/*
 * A vertical beam that stretches from floor to ceiling at start and fades any blob that passes
 * through it.
 */
using UnityEngine;

public class MucusLaser : GameActor
{

	public override void Reset ()
	{
	}


	protected override void Start ()
	{
		base.Start ();
		RaycastHit ceilingHit;
		Physics.Raycast (transform.position, Vector3.up, out ceilingHit, 500, GameManager.LAYERMASK_COLLISIONS);
		RaycastHit floorHit;
		Physics.Raycast (transform.position, Vector3.down, out floorHit, 500, GameManager.LAYERMASK_COLLISIONS);
		// If either ray misses within 500 units, the beam keeps its authored size.
		if (ceilingHit.collider && floorHit.collider) {
			transform.position = floorHit.point;
			GetComponent<BoxCollider>().size = new Vector3 (collider.bounds.size.x, ceilingHit.point.y - floorHit.point.y, 1);
			// The beam now sits on the floor, so the collider is centred half its height above and
			// the line ends at its top.
			GetComponent<BoxCollider>().center = Vector3.up * collider.bounds.size.y / 2;
			GetComponent<LineRenderer>().SetPosition (1, Vector3.up * collider.bounds.size.y);
		}
	}

	void OnTriggerEnter (Collider col)
	{
		if (col.GetComponent<Mucus>()) {
			col.GetComponent<Mucus>().Desapear ();
		}
	}

	protected virtual void OnDrawGizmos ()
	{
		Gizmos.DrawIcon (transform.position, "ManagerIcon.png");
	}
}
