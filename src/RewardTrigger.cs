using UnityEngine;

public class RewardTrigger : Trigger {

	public int activations = 1;

	/// <summary>
	/// Counts calls to ActivateFrom since the last reset.
	/// </summary>
	private int count;
	public Essence Collectable {
		get { return collectable;} 
		set { collectable = value;}
	}
	private Essence collectable;


	public override void Reset () {

		base.Reset();

		// Does nothing if no reset asked
		if(NoReset)
			return;

		count = 0;

	}
	
	public bool ActivateFrom(Vector3 position) {
	
		count++;

		// Spawns on the exact activation only; with activations 3 the third call spawns, and the
		// fourth and later calls return false.
		if(count == activations) {

			// Instanciate a collectable at that position and moves it to me
			Essence essence = ((GameObject) Instantiate(GD.PrefabCollectabeFat, position, Quaternion.identity)).GetComponent<Essence>();
			essence.Target = gameObject;
			Collectable = essence;
	
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Only the essence this trigger spawned can fire it, and only while it is still referenced.
	/// </summary>
	protected override bool IsColliderValid(Collider col) {
	
		// See if the current essence is reached
		return (collectable) && col.GetComponent<Essence>() == collectable;
	}
	
	protected override void NotifyClients() {
	
		// Call the parent
		base.NotifyClients();

		// Explode the essence and unreference it
		collectable.Explode();
		// Clearing the reference stops the same essence from firing the trigger again.
		Collectable = null;
	}
}
