/*
 * Paint cannon actor that fires paint bullets along its local right axis every fireDelay seconds
 * while the player is within activeDistance. Start unparents all children and aims at angleStart.
 * If a HOTweenComponent and angleEnd exist, it rebuilds the first tween as a sweep from angleStart
 * toward angleEnd, reusing the component's timing settings, and pauses it while untriggered.
 * cycleOffset sets the starting point in the fire cycle, and generic triggers gate the timer.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;
using System;
using UnityEngine;

public class PaintCanon : GameActor
{
	public float fireDelay = 0.2f;
	public float projectileOffset = 1f;
	public float activeDistance = 100f;
	public PaintBullet.PaintType paintType;
	public float projectileVelocity;
	public Collider bulletExcluded;
	public float cycleOffset;
	private float elapsedTime;
	private bool triggered = true;
	public AngleAnchor angleStart;
	public GameObject angleEnd;

	public override void Reset()
	{
		// For example, cycleOffset 0.5 with fireDelay 0.2 starts the timer at 0.1, so the first
		// shot comes about 0.1 s later.
		this.elapsedTime = this.cycleOffset * this.fireDelay;
	}

	protected override void Start()
	{
		base.Start();
		this.elapsedTime = this.cycleOffset * this.fireDelay;
		HOTweenComponent hot = base.GetComponent<HOTweenComponent>();
		// This loops backward because each unparented child leaves the child list; a forward index
		// would skip children.
		for (int i = base.transform.childCount - 1; i >= 0; i--)
		{
			base.transform.GetChild(i).parent = null;
		}
		if (this.angleStart)
		{
			this.angleStart.transform.parent = null;
			if (this.angleEnd)
			{
				this.angleEnd.transform.parent = null;
			}
			base.transform.right = (this.angleStart.transform.position - base.transform.position).normalized;
			if (hot && this.angleEnd)
			{
				TweenParms tweenParms = new TweenParms();
				// Vector3.Angle returns 0 to 180, so bigAngle switches to the reflex angle,
				// turning 90 into 270.
				float angle = Vector3.Angle(base.transform.right, (this.angleEnd.transform.position - base.transform.position).normalized);
				if (this.angleStart.bigAngle)
				{
					angle = 360f - angle;
				}
				// clockWise negates the sweep angle around the z axis.
				tweenParms.Prop("localRotation", new PlugQuaternion(Vector3.forward * (this.angleStart.clockWise ? -angle : angle), true));
				tweenParms.Delay(hot.tweenDatas[0].delay);
				tweenParms.TimeScale(hot.tweenDatas[0].timeScale);
				tweenParms.Loops(hot.tweenDatas[0].loops, hot.tweenDatas[0].loopType);
				tweenParms.UpdateType(hot.tweenDatas[0].updateType);
				tweenParms.Ease(hot.tweenDatas[0].easeType);
				hot.generatedTweeners[0].ResetAndChangeParms(TweenType.To, hot.tweenDatas[0].duration, tweenParms);
				// triggered is false here only if OnGenericTriggerInit ran before Start.
				if (!this.triggered)
				{
					hot.generatedTweeners[0].Pause();
				}
			}
		}
		else if (this.angleEnd)
		{
			base.transform.right = (this.angleEnd.transform.position - base.transform.position).normalized;
		}
	}

	private void Update()
	{
		if (Vector3.Distance(base.transform.position, PlayerController.Instance.transform.position) > this.activeDistance)
		{
			return;
		}
		if (this.triggered)
		{
			this.elapsedTime += Time.deltaTime;
		}
		// Once triggered, shots come after elapsedTime exceeds fireDelay, and the reset to 0 below
		// starts the next cycle.
		if (this.elapsedTime > this.fireDelay)
		{
			PaintBullet bullet = ((GameObject)UnityEngine.Object.Instantiate(GD.PrefabPaintBullet_Canon, base.transform.position + base.transform.right * this.projectileOffset, Quaternion.identity)).GetComponent<PaintBullet>();
			bullet.BulletPaintType = this.paintType;
			bullet.Excluded = this.bulletExcluded;
			bullet.Sender = base.gameObject;
			bullet.Launch(base.transform.right, this.projectileVelocity);
			this.elapsedTime = 0f;
			ParticleSystem shot = GD.FeedbackData.PaintGunShot.Play(base.transform.position + base.transform.right * this.projectileOffset, base.transform);
			shot.startColor = GD.GetPaintColor(this.paintType);
		}
	}

	public override void OnGenericTriggerInit()
	{
		// NoReset cannons ignore trigger setup and keep firing from the start.
		if (!this.NoReset)
		{
			this.triggered = false;
		}
	}

	public override void OnGenericTriggerEnter()
	{
		this.triggered = true;
	}

	private void OnDrawGizmos()
	{
		if (this.angleStart)
		{
			Debug.DrawLine(base.transform.position, this.angleStart.transform.position, Color.yellow, 1f);
		}
		if (this.angleEnd)
		{
			Debug.DrawLine(base.transform.position, this.angleEnd.transform.position, Color.grey, 1f);
		}
	}
}
