/*
 * Spins a wheel that is driven by hits: Hit adds spin time, and Update turns the sprite from it,
 * coasts down after a delay and scrubs an optional tween to the same fraction of the full turn.
 * While the wheel advances it drops collectables at even angle steps. A reset rewinds it or, with
 * NoReset, leaves it finished.
 */
using UnityEngine;

public class Moulin : GameActor {
	public int maxShot = 10;
	public float slowDownDelay = 0.5f;
	public float stopDelay = 1f;
	public float angularSpeed = 90f;
	public float turnCount = 5f;
	public bool loop;
	public bool rollback;
	public int collectablePerTurn = 2;
	
	public bool Golden {
		get {
			return collectablePerTurn * turnCount > 20f;
		}
	}
	
	public HOTweenComponent tween;
	Holoville.HOTween.Tweener tweener;
	
	float elapsedTime;
	float waitElapsedTime;
	float totalAngle;
	float maxAngle;
	float speed;
	Quaternion initialRotation;
	
	int givenCollectables;
	ParticleSystem goldenParticles;
	
	float lastSoundAngle;
	
	public override void Reset(){
		if(!NoReset){
			elapsedTime = 0f;
			totalAngle = 0f;
			if(tweener != null)
				tweener.Rewind();
			transform.localRotation = initialRotation;
			if(Golden)
				GetComponent<SpriteRenderer>().color = Color.yellow;
			if(collectablePerTurn > 0){
				givenCollectables = 0;
				goldenParticles.enableEmission = true;
				goldenParticles.emissionRate = 10f;
				goldenParticles.startSpeed = 2f;
			}
		}else{
			// With NoReset the angle and tween go to their end instead of rewinding.
			totalAngle = maxAngle;
			if(tweener != null)
				tweener.GoTo(tweener.duration);
		}
	}
		
		
	protected override void Start () {
		base.Start ();
		
		elapsedTime = 0f;
		if(tween){
			tweener = tween.generatedTweeners[0];
			tweener.Pause();
		}
		maxAngle = turnCount * 360f;
		initialRotation = transform.localRotation;
		
		if(collectablePerTurn > 0){
			goldenParticles = (Instantiate(GD.GoldenMoulinParticles, transform.position, Quaternion.identity) as GameObject).particleSystem;
			goldenParticles.renderer.sortingLayerName = "ForegroundParticles";
			goldenParticles.transform.parent = transform;
		}
		
		gameObject.AddComponent<AudioSource>();
		
	}
	
	void Update () {
		// Nothing to do while stopped, except that a rollback wheel keeps running until it has
		// unwound to zero.
		if(elapsedTime == 0f && (totalAngle == 0f || !rollback))
			return;
		
		// After slowDownDelay seconds without a hit, elapsedTime drains in real time; rollback
		// lets it sink to -stopDelay, so the wheel turns backwards.
		waitElapsedTime += Time.deltaTime;
		// Slow down
		if(waitElapsedTime >= slowDownDelay)
			elapsedTime = Mathf.Max(rollback ? -stopDelay : 0f, elapsedTime - Time.deltaTime);
		// Speed
		float speed = angularSpeed * (elapsedTime / stopDelay) * Time.deltaTime;
		// Speed is angularSpeed scaled by elapsedTime/stopDelay: with 90, 0.5 and 1 it turns 45
		// degrees per second.
		float lastTotalAngle = totalAngle;
		if(loop)
			totalAngle = Mathf.Max(totalAngle + speed, 0f);
		else
			totalAngle = Mathf.Clamp(totalAngle + speed, 0f, maxAngle);
		
		// Recomputed as the angle actually moved after clamping, so at 0 or maxAngle it becomes 0
		// and the else branch stops the wheel.
		speed = totalAngle - lastTotalAngle;
		
		if(speed != 0) {
			transform.localRotation *= Quaternion.AngleAxis(-speed, Vector3.forward);
			if(tweener != null)
				tweener.GoTo(totalAngle / maxAngle * tweener.duration);
			if(Mathf.Abs(totalAngle - lastSoundAngle) > 90f){
				GD.SoundData.MoulinCreak.Setup(audio);
				lastSoundAngle = totalAngle;
			}
		} else {
			elapsedTime = 0f;
		}
		
		if(collectablePerTurn != 0){
			
			// Any frame without movement ends the payout: the counter is pushed past the total, so
			// the drop and finish checks below never match again until Reset.
			if(speed == 0f){
				
				givenCollectables = (int) (turnCount * collectablePerTurn) + 1;
					
				goldenParticles.enableEmission = false;
				GetComponent<SpriteRenderer>().color = Color.white;
					
			}
				
			// One drop per 360/collectablePerTurn degrees: with 2 per turn the first comes at 180
			// and the second at 360, up to turnCount * collectablePerTurn drops.
			if(givenCollectables < turnCount * collectablePerTurn && totalAngle / (360f / collectablePerTurn) >= givenCollectables + 1f){
				givenCollectables ++;
				Essence e = (Instantiate(GD.PrefabCollectabe, transform.position + transform.right, Quaternion.identity) as GameObject).GetComponent<Essence>();
			    e.Target = PlayerController.Instance.gameObject;
			}
				
			if(givenCollectables == turnCount * collectablePerTurn){
				goldenParticles.enableEmission = false;
				if(Golden)
				{
					GetComponent<SpriteRenderer>().color = Color.white;
					Essence.AddExplosion(0, transform, true);
					givenCollectables ++;
				}
			} else {
				goldenParticles.emissionRate = 10f + speed * 4;
				goldenParticles.startSpeed = 2f + speed / 10;
			}
		}
	}
	
	/// <summary>
	/// Each hit adds stopDelay/maxShot of spin, so 10 hits with the defaults reach full speed; it
	/// also restarts the slow-down wait.
	/// </summary>
	public void Hit(){
		if(elapsedTime == 0f)
		 lastSoundAngle = 180f;
		elapsedTime = Mathf.Min(elapsedTime + stopDelay / maxShot, stopDelay);
		waitElapsedTime = 0f;
	}
}
