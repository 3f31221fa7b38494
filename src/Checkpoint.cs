using UnityEngine;

public class Checkpoint : PlayerDetectZone {

	public GameActor[] noReset;
	
	/// <summary>
	/// Ground point under the checkpoint, found by a downward ray.
	/// </summary>
	private Vector3 playerPosition;

	public bool EnablePlayer {
		// Reads false when there is no collider.
		get {return collider?collider.enabled:false;}
		set {if(collider)collider.enabled=value;}
	}

	public Vector3 PlayerPosition {
		get { return playerPosition;}
	}
	
	public bool visual = true;
	
	private Animator anim;
	
	protected override void Start()
	{
		base.Start ();
		
		// Compute the player position
		ComputePlayerPosition();
		
		if ( visual ) {
	
			// Instantiate the checkpoint
			GameObject checkpoint = Instantiate ( GD.CheckpointVisual ) as GameObject;
		
			// Gets the anim component
			anim = checkpoint.GetComponent<Animator>();
		
			// Moves the checkpoint
			checkpoint.transform.position = playerPosition;
		
			// Parents it with me
			checkpoint.GetComponent<ParentExecuteFunction>().parentObject = gameObject;
			
			// Add a source to the checkpoint
			gameObject.AddComponent<AudioSource>();
		}
		
		// If there is no visual then use the collider's sprite renderer and script
		else {
			
			// Gets the anim component
			anim = GetComponentInChildren<Animator>();
			
			// Add a source to the checkpoint
			if(anim)
				gameObject.AddComponent<AudioSource>();
		}
	}
	
	protected override void OnTriggerEnter ( Collider col )
	{		
		// Call the parent's OnTriggerEnter
		base.OnTriggerEnter ( col );
		
		// Validate the checkpoint
		Validate();
	}
	
	/// <summary>
	/// Makes this the last checkpoint, saves music state, and turns off its own collider so it is
	/// only validated once.
	/// </summary>
	public void Validate() {
		
		// Always compute the player position first
		ComputePlayerPosition();
		
		// Sets the checkpoint as the last one visited
		PlayerController.Instance.OnCheckpoint(this);
		
		GameManager.Instance.GetComponent<VictimeManager>().CheckpointReached();
		GameManager.Instance.GetComponent<StarManager>().CheckpointReached();
		
		// Saves the music state
		GameManager.Instance.Music.Save();
		
		// Sets this checkpoint player detector as not working
		EnablePlayer = false;

		// Listed actors stay as they are when the player respawns from here.
		foreach(GameActor ga in noReset) {
			ga.NoReset = true;
		}
		
		if(visual)
			anim.Play("CheckpointAppear");
	}
	
	/// <summary>
	/// Searches 500 units down on the collision layers; without a hit the position keeps its last
	/// value.
	/// </summary>
	private void ComputePlayerPosition() {

		RaycastHit hit;
		
		// Cast a ray and test if there is a hit
		if(Physics.Raycast(transform.position, Vector3.down, out hit, 500, GameManager.LAYERMASK_COLLISIONS))
			playerPosition = hit.point;
	}
	
	protected override void OnDrawGizmos() {
	
		if(collider) {
			Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), Color.blue, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0), new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), Color.blue, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.max.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), Color.blue, 1, true);
			Debug.DrawLine(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0), new Vector3(collider.bounds.min.x, collider.bounds.max.y, 0), Color.blue, 1, true);
		}
		
		Gizmos.DrawIcon(transform.position, "CheckpointIcon.png", true);
	}
	
	public void PlaySound() {
		
		GD.SoundData.CheckpointActivation.ForceSetup(audio);
		
	}
	
	public void Explode() {
	
		Essence.AddExplosion(10, anim.transform.FindChild("Ball"), false, 90);

	}
			
}
