using UnityEngine;

/// <summary>
/// Basic component base to create a trigger that has clients
/// </summary>
public abstract class Trigger : GameActor {

	public GameObject[] toTrigger;

	/// <summary>
	/// Abstract methods that must be implemented in all children: determines wheter a given collider trigger the zone
	/// </summary>
	/// <returns>
	/// True if the collider can triggered it, false either
	/// </returns>
	/// <param name='col'>
	/// Collider to test
	/// </param>
	protected abstract bool IsColliderValid(Collider col);

	protected virtual void Awake() {
	
		InitClients();
	}

	public override void Reset () {
		
		// Reintilize the client to their origial state
		InitClients();

		// Reinit every ability the clients have
		foreach(GameObject go in toTrigger) {
			HOTweenComponent com = go.GetComponent<HOTweenComponent>();
			if(com) {
				// Only the first generated tweener of a client is handled.
				Holoville.HOTween.Tweener tween = com.generatedTweeners[0];
				// A client kept as is jumps to the end of its tween, using one cycle's duration
				// when it loops forever; any other client is paused.
				if(NoReset)
					tween.GoTo(tween.loops == -1?tween.duration:tween.fullDuration);
				else
					tween.Pause();
			}
		}
		
	}
	
	protected virtual void InitClients() {
	
		// For each client
		for(int i = 0 ; i<toTrigger.Length ; i++) {
			InitClient(i);
		}
		
	}
	
	protected virtual void InitClient(int clientIndex) {
		
		GameActor ga = toTrigger[clientIndex].GetComponent<GameActor>();
		if(ga)
			ga.OnGenericTriggerInit();

	}
	
	/// <summary>
	/// Client tweens are paused at start so they only run when the trigger fires.
	/// </summary>
	protected override void Start () {
		base.Start ();
		
		foreach(GameObject go in toTrigger) {
			if(go && go.GetComponent<HOTweenComponent>())
				go.GetComponent<HOTweenComponent>().generatedTweeners[0].Pause();
		}
		
	}
	
	protected void OnTriggerEnter( Collider col ) {
	
		// If the collider is valid
		if(IsColliderValid(col))
			// Then triger elements
			NotifyClients();
	}
	
	protected virtual void NotifyClients() {
		
		// For each client
		for(int i = 0 ; i<toTrigger.Length ; i++) {
			NotifyClient(i);
		}
		
	}
	/// <summary>
	/// Restart plays the client's first tween from the beginning each time the trigger fires.
	/// </summary>
	protected virtual void NotifyClient(int clientIndex) {
		
		GameActor ga = toTrigger[clientIndex].GetComponent<GameActor>();
		if(ga)
			ga.OnGenericTriggerEnter();
		
		if(toTrigger[clientIndex].GetComponent<HOTweenComponent>())
			toTrigger[clientIndex].GetComponent<HOTweenComponent>().generatedTweeners[0].Restart();
	}
	
	/// <summary>
	/// The NoReset value is copied to every client that has a GameActor, so clients follow their
	/// trigger.
	/// </summary>
	protected override void OnSetNoReset() {
			
		// For each client
		foreach(GameObject go in toTrigger) {
			
			// Then propagates the no reset value to all his clients
			GameActor ga = go.GetComponent<GameActor>();
			if(ga)
				ga.NoReset = NoReset;
		}
	}
	
	/// <summary>
	/// A trigger can be the client of another trigger, so init and enter pass down the chain.
	/// </summary>
	public override void OnGenericTriggerInit ()
	{
		// Call the subfunction
		InitClients();
	}
	
	public override void OnGenericTriggerEnter ()
	{
		// Call the subfunction
		NotifyClients();
	}
	
}
