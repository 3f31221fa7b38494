/*
 * Fills its collider's box with a grid of blobs once at start and again on every reset, instead of
 * spawning over time, and registers each blob with the spawner chain.
 */
using UnityEngine;

public class MucusAreaSpawner : MucusSpawner {

	public override void Reset ()
	{
		base.Reset ();

		SpawnMucus ();

	}
	protected override void Start ()
	{
		base.Start ();
		SpawnMucus ();
	}
	/// <summary>
	/// Left empty so the base class's timed spawning never runs.
	/// </summary>
	protected override void Update ()
	{

	}

	void SpawnMucus ()
	{
		float radius = mucusPrefab.GetComponent<SphereCollider> ().radius;
		float diameter = radius * 2;
		// Only whole blobs fit: a box 5.5 wide with radius 0.5 gives 5 columns and leaves the
		// extra space at the right.
		int width = (int)(collider.bounds.size.x / diameter);
		int height = (int) (collider.bounds.size.y / diameter);

		Vector3 startPos = new Vector3 (collider.bounds.min.x, collider.bounds.max.y, 0);

		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				// Starting at the top-left corner, columns go right and rows go down, with each
				// centre offset by one radius inside its cell.
				RegisterMucus ((Instantiate (mucusPrefab, startPos + new Vector3 (x * diameter, -y * diameter, 0) + new Vector3 (radius, -radius, 0), Quaternion.identity) as GameObject).GetComponent<Mucus>());
			}
		}


	}

	protected virtual void OnDrawGizmos ()
	{
		if (GetComponent<BoxCollider> ()) {
			Debug.DrawLine (new Vector3 (collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3 (collider.bounds.max.x, collider.bounds.max.y, 0), Color.yellow, 1, true);
			Debug.DrawLine (new Vector3 (collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3 (collider.bounds.max.x, collider.bounds.min.y, 0), Color.yellow, 1, true);
			Debug.DrawLine (new Vector3 (collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3 (collider.bounds.min.x, collider.bounds.min.y, 0), Color.yellow, 1, true);
			Debug.DrawLine (new Vector3 (collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3 (collider.bounds.min.x, collider.bounds.max.y, 0), Color.yellow, 1, true);
		}
		Gizmos.DrawIcon (transform.position, "MucusZoneIcon.png", true);
	}
}
