/*
 * A paint projectile that grows to its prefab scale over 0.3 s and can home on a Target. On
 * hitting the collision layers it paints a spot, or a water radius, at the hit point. Thick
 * surfaces destroy it. Thin ones, tagged Grid or on CrossableCols, let it pass in inverted mode,
 * where it keeps painting on a timer while it still overlaps them. Trigger contacts pass the paint
 * type to Mucus, Goombase and other hit targets, then kill the bullet. OnDestroy raises Splash
 * with DropId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PaintBullet : Projectile
{
	public static float InvertedStartOffset = 0;

	public delegate void OnSplash (int id);

	public event OnSplash Splash;

	public enum PaintType {
		StickyPaint,
		BouncyPaint,
		Water,
		AntiWater,
		Blood,
		None,
		Lava,
	}

	private float elapsedTime = 0;

	public float initScale = 0.2f;
	private float targetScale;

	public float waterDelay = 0.5f;

	public bool offScreenCollider = true;
	
	private Dictionary<GameObject, Collider> wateredColliders;

	private PaintType bulletPaintType = PaintType.None;
	public PaintType BulletPaintType
	{
		get { return bulletPaintType; }
		// Setting the type recolours the sprite and the trail's first material; both components
		// must exist.
		set {
			bulletPaintType = value;
			SpriteRenderer sRend = GetComponent<SpriteRenderer>();
			Color c = GD.GetPaintColor (BulletPaintType);
			sRend.color = c;
			GetComponent<TrailRenderer>().materials[0].color = sRend.color;
		}
	}

	private GameObject target;
	public GameObject Target {
		get { return target; }
		set { target = value; }
	}

	private float _noTriggerDelay = 0;
	public float NoTriggerDelay {
		get {return _noTriggerDelay; }
		set { _noTriggerDelay = value; }
	}

	private GameObject sender;
	public GameObject Sender {
		get { return sender; }
		set { sender = value; }
	}

	public Vector3 Direction {
		// Derived from the last frame's movement, so it is zero before the bullet has moved.
		get { return (transform.position - prevPosition).normalized; }
	}

	private Collider excluded;
	public Collider Excluded {
		get { return excluded; }
		set { excluded = value; }
	}

	private int dropId = 0;
	public int DropId {
		get { return dropId; }
		set { dropId = value; }
	}

	private float gravityDelay;
	public float GravityDelay {
		get { return gravityDelay; }
		set { gravityDelay = value; }
	}		

	private bool inverted;
	private float invertedElapsedTime;

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (Target)
			target.tag = "Untagged";
		if (Splash != null)
			Splash (DropId);
	}

	public override void Launch (Vector3 direction, float vel)
	{
		base.Launch (direction, vel);
		UpdateAngle ();
	}
	
	protected override void Start ()
	{
		base.Start ();
		targetScale = transform.localScale.x;
		transform.localScale = Vector3.one * initScale;
		GetComponent<TrailRenderer>().startWidth = transform.localScale.x;

		// Shared across all bullets so each new one starts its trail-paint timer 0.01 later; float
		// accumulation may never equal 0.08 exactly, so it wraps once past it.
		InvertedStartOffset += 0.01f;
		if (InvertedStartOffset >= 0.08f)
			InvertedStartOffset = 0;
		invertedElapsedTime = InvertedStartOffset;
	}

	protected override void Update ()
	{
		elapsedTime += Time.deltaTime;

		if (inverted) {
			invertedElapsedTime += Time.deltaTime;
			// Water repaints every 0.08 s and other types every 0.03 s. Once no thin collider
			// overlaps the bullet, inverted mode ends.
			if (invertedElapsedTime >= (BulletPaintType == PaintType.Water ? 0.08f : 0.03f)) {
				Collider[] paintables = Physics.OverlapSphere (transform.position, collider.bounds.extents.x, GameManager.LAYERMASK_COLLISIONS);
				if (paintables.FirstOrDefault(c => c.tag == "Grid" || c.gameObject.layer == LayerMask.NameToLayer("CrossableCols"))){
					if (BulletPaintType == PaintType.Water)
						GameManager.Instance.PaintWaterRadius (transform.position, true);
					else {
						// Blood paints only after the player has died or where no paint lies yet,
						// so it never covers existing paint.
						if (bulletPaintType != PaintType.Blood || PlayerController.Instance.State == PlayerController.PlayerState.Dead || GameManager.Instance.GetPaintType(transform.position, 0.5f, 0.5f) == PaintType.None)
							GameManager.Instance.PaintSpot (transform.position, BulletPaintType);
					}
					invertedElapsedTime = 0;
				}
				else
					inverted = false;
			}
		}

		// Gravité
		if (GravityDelay != 0)
			if (elapsedTime >= GravityDelay)
				useGravity = true;

		UpdateTargeting ();

		// At 0.15 s, scaleTime is 0.5, so with initScale 0.2 and a target of 1 the scale is 0.6
		// and the trail lasts 0.025 s.
		float scaleTime = Mathf.Min(elapsedTime / 0.3f, 1);
		float s = initScale + (targetScale - initScale) * scaleTime;
		transform.localScale = Vector3.one * s;
		GetComponent<TrailRenderer>().startWidth = s;
		GetComponent<TrailRenderer>().time = scaleTime * 0.05f;
		UpdateAngle ();
		base.Update ();
	}

	private void UpdateTargeting ()
	{
		// Drops the target once its collider is disabled or it leaves the screen.
		if (Target)
			if (!Target.collider.enabled || !GameManager.Instance.IsOnScreen (Target.transform.position))
				Target = null;
		if (Target)
			velocityVector = velocityVector.magnitude * Vector3.Lerp(velocityVector.normalized, (Target.collider.bounds.center - transform.position).normalized, 0.3f).normalized;
	}

	protected override void CheckCollisions ()
	{
		if (prevPosition == transform.position)
			return;

		Vector3 dir = transform.position - prevPosition;
		RaycastHit hit;
		// Sweeps a sphere of radius 0.25 along this frame's path, so hits between frame positions
		// are found.
		if (Physics.SphereCast (prevPosition, 0.25f, dir.normalized, out hit, dir.magnitude, GameManager.LAYERMASK_COLLISIONS)) {
			bool thin = hit.collider.tag == "Grid" || hit.collider.gameObject.layer == LayerMask.NameToLayer("CrossableCols");
			PlayImpactFx (hit.point, hit.collider.transform, thin);
			Vector3 colPoint = hit.point;
			// While already passing through a thin surface, further thin hits paint nothing here;
			// the timed painting in Update covers them.
			if (!inverted || !thin) {
				switch (BulletPaintType) {
					case PaintType.Water:
						if (hit.collider.tag != "NoPaint")
							GameManager.Instance.PaintWaterRadius(colPoint, true);
						break;
	
					default:
						if (bulletPaintType != PaintType.Blood || PlayerController.Instance.State == PlayerController.PlayerState.Dead || GameManager.Instance.GetPaintType(colPoint, 1f, 0.25f) == PaintType.None)
							GameManager.Instance.PaintSpot (colPoint, BulletPaintType);
						break;
				}
			}
			if (bulletPaintType == PaintType.Water)
				CheckMucus (colPoint);
			// A thin hit switches on inverted mode instead of destroying the bullet.
			if (!thin)
				Destroy (gameObject);
			else
				inverted = true;
		}
	}

	void OnTriggerEnter (Collider col)
	{
		OnTriggerStay (col);
	}

	void OnTriggerStay (Collider col)
	{
		// Ignores the excluded collider, contacts within the first NoTriggerDelay seconds, and,
		// when offScreenCollider is off, contacts while off screen.
		if (col == Excluded || elapsedTime < NoTriggerDelay || !offScreenCollider && !GameManager.Instance.IsOnScreen (transform.position))
			return;

		// Blood bullets hit nothing here but still die; AntiWater skips bugs, spawners and Moulin.
		if (bulletPaintType != PaintType.Blood) {
			Mucus mucus = col.GetComponent<Mucus>();
			if (mucus) {
				if (BulletPaintType == PaintType.Water)
					CheckMucus (transform.position);
				else
					mucus.HandlePaintShot (this);
			}
			else if (col.GetComponent<Goombase>())
				col.GetComponent<Goombase>().GetPaintShot(BulletPaintType);
			else if (bulletPaintType != PaintType.AntiWater) {
				if (col.GetComponent<MutantBug>())
					col.GetComponent<MutantBug>().Kill(true);
				else if (col.GetComponent<BugSpawner>())
					col.GetComponent<BugSpawner>().Hit();
				else if (col.GetComponent<Moulin>())
					col.GetComponent<Moulin>().Hit();
			}
		}
		Kill (col.transform);
	}

	private void CheckMucus (Vector3 pos)
	{
		// Kills each collider on the mucus layer within the water radius of pos; every such
		// collider is assumed to carry a Mucus component.
		Collider[] cols = Physics.OverlapSphere (pos, GD.WaterRadius, GameManager.LAYERMASK_MUCUS);
		foreach (Collider c in cols)
			c.GetComponent<Mucus>().Kill();
	}

	void PlayImpactFx (Vector3 position, Transform parent, bool thin)
	{
		// A player shot hitting a thick surface gets its own effect; otherwise the thin or normal
		// impact effect is used, tinted with the bullet's colour.
		ParticleSystem p = (Sender == PlayerController.Instance.gameObject && !thin) ? GD.FeedbackData.PaintImpactFromPlayer.Play (position, parent) : (thin ? GD.FeedbackData.PaintImpactThin : GD.FeedbackData.PaintImpact).Play (position, parent);
		p.startColor = renderer.material.color;
	}

	public void Kill (Transform parent)
	{
		PlayImpactFx (transform.position, parent, false);
		Destroy (gameObject);
	}
}
