/*
 * Geyser actor that builds a particle column ("trunc") from the ground below it up to its own
 * position. Start raycasts down for ground and instantiates a water trunc for Sticky-tagged
 * geysers or a deadly trunc otherwise. It moves collisionPlane to the ground point, then calls
 * Reset, which creates the sound loop and hides everything when the geyser starts off. UpdateTrunc
 * runs every frame to fit the trunc's particle lifetime, box collider and sound to the current
 * height. A generic trigger switches an off geyser on, and water geysers also drip water paint
 * near the ground while on screen.
 */
using UnityEngine;

public class Geyser : GameActor
{
	public bool on = true;
	public bool drops = true;
	public Transform collisionPlane;
	private GameObject trunc;
	private RaycastHit groundHit;
	private float elapsedTime;
	private PaintBullet.PaintType paintType;
	private GameObject soundLoop;

	public override void Reset()
	{
		if (this.NoReset)
		{
			return;
		}
		// This is a random start offset for the drip timer. Start ends by calling Reset, so it
		// also seeds the first drip.
		this.elapsedTime = UnityEngine.Random.Range(0f, 0.25f);
		base.particleSystem.Clear();
		this.trunc.particleSystem.Clear();
		// The sound loop is created only once. UpdateTrunc below uses soundLoop, so this must come
		// before it.
		if (!this.soundLoop)
		{
			this.CreateSoundLoop();
		}
		if (!this.on)
		{
			base.particleSystem.renderer.enabled = false;
			base.particleSystem.enableEmission = false;
			this.trunc.particleSystem.renderer.enabled = false;
			this.trunc.particleSystem.enableEmission = false;
			this.trunc.collider.enabled = false;
			this.soundLoop.audio.enabled = false;
		}
		this.UpdateTrunc();
	}

	protected override void Start()
	{
		base.Start();
		base.particleSystem.renderer.sortingOrder = 0;
		// Without ground within GeyserMaxHeight, the column stops at that height; later code
		// assumes trunc exists.
		if (!Physics.Raycast(base.transform.position, Vector3.down, out this.groundHit, GD.GeyserMaxHeight, GameManager.LAYERMASK_COLLISIONS_NO_GRID))
		{
			this.groundHit.point = base.transform.position + Vector3.down * GD.GeyserMaxHeight;
		}
		// Both prefabs are spawned with the water trunc's rotation, at the ground point.
		this.trunc = UnityEngine.Object.Instantiate((base.tag == "Sticky") ? GD.PrefabWaterTrunc : GD.PrefabDeadlyTrunc, this.groundHit.point, GD.PrefabWaterTrunc.transform.localRotation) as GameObject;
		this.trunc.particleSystem.renderer.sortingLayerName = "Default";
		this.trunc.particleSystem.renderer.sortingOrder = -1;
		if (this.trunc.GetComponent<PlayerDetectPlatform>())
		{
			this.trunc.GetComponent<PlayerDetectPlatform>().PlayerGoes += this.OnPlayerTruncGoes;
		}
		this.paintType = ((base.tag == "Sticky") ? PaintBullet.PaintType.Water : PaintBullet.PaintType.Lava);
		this.collisionPlane.position = this.groundHit.point;
		// Once unparented, the plane stays at the ground point instead of following the geyser.
		this.collisionPlane.parent = null;
		// Update calls UpdateTrunc, which needs the soundLoop that Reset creates, so Reset must
		// run here.
		this.Reset();
	}

	private void Update()
	{
		this.UpdateTrunc();
		if (this.paintType == PaintBullet.PaintType.Water && this.drops && base.renderer.enabled && GameManager.Instance.IsSphereOnScreen(this.groundHit.point, this.trunc.collider.bounds.size.x))
		{
			this.elapsedTime += Time.deltaTime;
			// Drips come about every 0.1 s, each at a random x within 2 units of the ground point.
			if (this.elapsedTime > 0.1f)
			{
				Vector3 pos = this.groundHit.point + Vector3.right * UnityEngine.Random.Range(-2f, 2f);
				GameManager.Instance.PaintWaterRadius(pos, true);
				ParticleSystem impact = GD.FeedbackData.PaintImpactThin.Play(pos, null);
				impact.startColor = GD.GetPaintColor(this.paintType);
				this.elapsedTime = 0f;
			}
		}
	}

	private void UpdateTrunc()
	{
		float height = Vector3.Distance(this.groundHit.point, base.transform.position);
		BoxCollider box = this.trunc.GetComponent<BoxCollider>();
		// Lifetime is height divided by speed, so particles live just long enough to cover the
		// column. For example, a height of 6 with startSpeed 3 gives 2 s.
		this.trunc.particleSystem.startLifetime = height / this.trunc.particleSystem.startSpeed;
		box.size = new Vector3(box.size.x, box.size.y, height);
		// The box runs along local z from the trunc origin at the ground. A height of 6 gives
		// center 3, so the box spans 0 to 6 and the sound sits at mid-height with minDistance 3.
		box.center = Vector3.forward * box.size.z / 2f;
		this.soundLoop.transform.position = new Vector3(this.trunc.transform.position.x, this.trunc.transform.position.y + box.center.z, 0f);
		this.soundLoop.audio.minDistance = box.center.z;
		this.soundLoop.audio.maxDistance = this.soundLoop.audio.minDistance + 10f;
	}

	public override void OnGenericTriggerInit()
	{
	}

	public override void OnGenericTriggerEnter()
	{
		if (!this.on)
		{
			base.particleSystem.renderer.enabled = true;
			base.particleSystem.enableEmission = true;
			this.trunc.particleSystem.renderer.enabled = true;
			this.trunc.particleSystem.enableEmission = true;
			this.trunc.collider.enabled = true;
			this.soundLoop.audio.enabled = true;
		}
	}

	private void CreateSoundLoop()
	{
		this.soundLoop = new GameObject("GeyserSoundLoop", typeof(AudioSource), typeof(LoopingSound));
		this.soundLoop.transform.position = base.transform.position;
		GD.SoundData.GeyserLoop.ForceSetup(this.soundLoop.audio);
	}

	private void OnPlayerTruncGoes(string tag)
	{
		if (tag == "Sticky")
		{
			// While the player is inside the trunc zone, they are parented to the geyser so it
			// carries them; otherwise they are unparented.
			PlayerController.Instance.transform.parent = this.trunc.GetComponent<PlayerDetectZone>().PlayerInside ? base.transform : null;
		}
	}
}
