using UnityEngine;

/// <summary>
/// Bulb are targets that can be paint with a paint projectiles
/// </summary>
public class Bulb : Trigger {

	public bool autoCollect = false;
	public PaintBullet.PaintType paintType;	

	protected override void Awake () {

		// Call parent's Awake
		base.Awake ();

		SpriteRenderer render = GetComponent<SpriteRenderer>();
		// Picks the sprite from the paint type: sticky and bouncy have their own sprites, any
		// other type falls back to the water sprite.
		render.sprite = (paintType == PaintBullet.PaintType.StickyPaint)?GD.StickyBulbSprite:((paintType == PaintBullet.PaintType.BouncyPaint)?GD.BouncyBulbSprite:GD.WaterBulbSprite);
		
	}
	
	public override void Reset () {
	
		// Call parent reset
		base.Reset();

		// Does nothing if no reset asked
		if(NoReset)
			return;

		// Reinit the targets
		GetComponent<SpriteRenderer>().enabled = true;
			
		GetComponent<Animator>().enabled = true;

		// Enable the collider on emerging bulb
		collider.enabled = true;
		transform.GetChild(0).collider.enabled = true;
	
		// Plays the bulb idle animation from a random time
		GetComponent<Animator>().Play("Idle", 0, Random.Range(0.0f,1.0f));
		
	}
	
	protected override void Start () {

		// Call the parent's start
		base.Start ();

		GetComponent<Animator>().enabled = true;

		// Plays the bulb idle animation from a random time
		GetComponent<Animator>().Play("Idle", 0, Random.Range(0.0f,1.0f));
	
	}
	
	/// <summary>
	/// Determines wether a given collider is valid to trigger this zone
	/// </summary>
	/// <param name='col'>
	/// The collider to test
	/// </param>
	protected override bool IsColliderValid(Collider col) {

		// Gets the collider's paint bullet component
		PaintBullet paintBoul = col.GetComponent<PaintBullet> ();

		// If there is a paintbullet and it's not of type blood
		
		if(paintBoul && paintBoul.BulletPaintType != PaintBullet.PaintType.Blood) {

			// The bullet is consumed here, so a valid check has a side effect and must only run
			// once per contact.
			paintBoul.Kill(transform);
		
			// return true
			return true;
		}
		
		// Return false if not
		return false;
		
	}
	
	protected override void NotifyClients () {
		
		// Call parent equivalent
		base.NotifyClients();
		
		// Hide the bulb and it's animator
		GetComponent<SpriteRenderer>().enabled = false;
			
		GetComponent<Animator>().enabled = false;

		// Disable the collider on emerging bulb
		collider.enabled = false;
		transform.GetChild(0).collider.enabled = false;
		
		// Explode the essences of the bulb
		Essence.AddExplosion(autoCollect?0:10, transform.GetChild(0), autoCollect, 360);
	
		// FeedBack
		GD.FeedbackData.BulbExplode.Play(transform.position, transform.parent).startColor = GD.GetPaintColor(paintType);
		
	}
	
	protected override void NotifyClient (int clientIndex)
	{
		// Call the parent
		base.NotifyClient(clientIndex);
		
		// Handles the paint canon correctly
		PaintCanon pc = toTrigger[clientIndex].GetComponent<PaintCanon>();
		if(pc)
			pc.GetComponent<SpriteRenderer>().enabled = true;
	}
	
	/// <summary>
	/// A paint canon client stays hidden until the bulb is hit, and NotifyClient shows it again.
	/// </summary>
	protected override void InitClient (int clientIndex)
	{
		// Call the parent
		base.InitClient(clientIndex);
		
		// Handles the paint canon correctly
		PaintCanon pc = toTrigger[clientIndex].GetComponent<PaintCanon>();
		if(pc)
			pc.GetComponent<SpriteRenderer>().enabled = false;
		
	}
	
}
