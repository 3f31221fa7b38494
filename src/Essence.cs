/*
 * A collectible that falls under physics until its lifetime runs out, or, once it has a target,
 * turns kinematic and is pulled to that target's collider centre. Setting Target switches the
 * physics mode and restarts elapsedTime, which serves as both lifetime clock and pull factor.
 * Collect credits value to StarManager, and Explode scatters value new pickups through
 * AddExplosion, which also plays a particle burst.
 */
using UnityEngine;

public class Essence : GameActor
{
	public int value = 1;
	public float lifeTime = 4;
	public float detectionRadius = 6;

	private float elapsedTime;
	private float lastBounceElapsedTime;
	private GameObject target;
	public GameObject Target
	{
		get { return target; }
		set {
			target = value;
			if (target)
			{
				rigidbody.isKinematic = true;
				rigidbody.useGravity = false;
				collider.isTrigger = true;
				elapsedTime = 0;
			}
			else
			{
				rigidbody.isKinematic = false;
				rigidbody.useGravity = true;
				collider.isTrigger = false;
			}
		}
	}

	public override void Reset ()
	{
		Destroy(gameObject);
	}

	protected override void Start()
	{
		base.Start ();
		renderer.sortingLayerName = "ForegroundParticles";
		gameObject.AddComponent<AudioSource>();
	}

	private void Update()
	{
		if (!gameObject)
			return;

		// Once the player is dead, pickups that are free or homing on the player are removed.
		if (PlayerController.Instance.State == PlayerController.PlayerState.Dead && (!Target || Target == PlayerController.Instance.gameObject)) {
			Destroy (gameObject);
			return;
		}
		elapsedTime += Time.deltaTime;
		// The lerp factor grows with elapsedTime and clamps at 1, so from one second after
		// targeting the pickup sits on the target's centre.
		if (target)
			transform.position = Vector3.Lerp(transform.position, target.collider.bounds.center, elapsedTime);
		else {
			if (elapsedTime >= lifeTime) {
				Destroy(gameObject);
				return;
			}
			// The 0.5 s guard lets a freshly spawned pickup fly out before it homes in on a player
			// within detectionRadius.
			if (elapsedTime > 0.5f && !Target && Vector3.Distance (transform.position, PlayerController.Instance.transform.position) < detectionRadius)
			{
				Target = PlayerController.Instance.gameObject;
				elapsedTime = 0;
			}
		}
	}

	public void Collect ()
	{
		GameManager.Instance.GetComponent<StarManager>().Add (value); 
		GD.SoundData.StarCollect.Setup(GameManager.Instance.Music.FXLayer(0));
		Destroy(gameObject);
	}

	public void Explode ()
	{
		AddExplosion (value, transform, false, 360);
		Destroy (gameObject);
	}

	public static void AddExplosion (int count, Transform source, bool autoCollect = false, int angle = 360)
	{
		Essence e;
		// A count of 0 spawns a single PrefabCollectabeFat pickup instead. The launch direction is
		// randomised within angle around source.up; for example, 90 gives up to 45 degrees either
		// side.
		if (count == 0) {
			e = ((GameObject)Instantiate(GameManager.Instance.gameData.PrefabCollectabeFat, source.position, Quaternion.identity)).GetComponent<Essence>();
			if (autoCollect)
				e.Target = PlayerController.Instance.gameObject;
			else
				e.rigidbody.AddForce(Quaternion.AngleAxis(Random.Range(-angle / 2f, angle / 2f), Vector3.forward) * source.up * 20, ForceMode.VelocityChange);
		}
		else {
			for (int i = 0; i < count; i++) {
				e = ((GameObject)Instantiate(GameManager.Instance.gameData.PrefabCollectabe, source.position, Quaternion.identity)).GetComponent<Essence>();
				if (autoCollect)
					e.Target = PlayerController.Instance.gameObject;
				else
					e.rigidbody.AddForce(Quaternion.AngleAxis(Random.Range(-angle / 2f, angle / 2f), Vector3.forward) * source.up * Random.Range(20f, 25f), ForceMode.VelocityChange);
			}
		}
		ParticleSystem p = ((GameObject)Instantiate(GameManager.Instance.gameData.RewardActivationParticles, source.position, Quaternion.identity)).particleSystem;
		p.renderer.sortingLayerName = "ForegroundParticles";
		// The particle object is kept for its duration plus one particle lifetime plus 0.1 s.
		Destroy(p.gameObject, p.duration + p.startLifetime + 0.1f);
	}

	void OnCollisionEnter (Collision col)
	{
		if (elapsedTime - lastBounceElapsedTime > 0.2f) {
			GD.SoundData.StarBounce.Setup (audio);
			lastBounceElapsedTime = elapsedTime;
		}
		if (!Target && col.collider.tag == "Deadly") {
			Target = PlayerController.Instance.gameObject;
			elapsedTime = 0;
		}
	}
}
