// Stand-in for HOTween's HOTweenComponent (the tweens set up in Unity's inspector with HOTween's
// visual editor): builds one Tweener per TweenData in Awake.
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class HOTweenComponent : MonoBehaviour
{
	/// <summary>One tween as set in the inspector: one property of the target.</summary>
	public class TweenData
	{
		public Object target;				// null: this object's transform (stays right on a copy)
		public string propName = "localPosition";
		public object endValue;				// float, Vector2, Vector3, Quaternion, Color or a plugin (PlugQuaternion)
		public bool isRelative;
		public float duration = 1f;
		public float delay;
		public float timeScale = 1f;
		public int loops = 1;				// -1: forever
		public LoopType loopType = LoopType.Restart;
		public UpdateType updateType = UpdateType.Update;
		public EaseType easeType = EaseType.EaseOutQuad;
		public bool autoKill;				// off: the scripts replay generatedTweeners after they finish
	}

	public List<TweenData> tweenDatas = new List<TweenData>();
	[HideInInspector]
	public List<Tweener> generatedTweeners = new List<Tweener>();

	/// <summary>In Awake, since other scripts use generatedTweeners[0] in their Start.</summary>
	void Awake()
	{
		generatedTweeners = new List<Tweener>();
		foreach (TweenData data in tweenDatas)
		{
			TweenParms parms = new TweenParms()
				.Prop(data.propName, data.endValue, data.isRelative)
				.Delay(data.delay)
				.TimeScale(data.timeScale)
				.Loops(data.loops, data.loopType)
				.UpdateType(data.updateType)
				.Ease(data.easeType)
				.AutoKill(data.autoKill);
			generatedTweeners.Add(HOTween.To(data.target ? data.target : transform, data.duration, parms));
		}
	}
}
