/*
 * Retargets the first tween of the parent's HOTweenComponent so the parent moves by this object's
 * offset from it, keeping that tween's delay, time scale, loops, update type and ease.
 */
using Holoville.HOTween.Plugins;
using UnityEngine;
using Holoville.HOTween;

public class TweenLine : MonoBehaviour {

	// Use this for initialization
	void Start () {
		HOTweenComponent hot = transform.parent.GetComponent<HOTweenComponent>();
		if (hot)
		{
			TweenParms parms = new TweenParms();
			// The true flag makes the value relative, so the parent travels by this offset from
			// its start rather than to it.
			parms.Prop("localPosition", transform.position - transform.parent.position, true);
			
			parms.Delay(hot.tweenDatas[0].delay);
			parms.TimeScale(hot.tweenDatas[0].timeScale);
			parms.Loops(hot.tweenDatas[0].loops, hot.tweenDatas[0].loopType);
			parms.UpdateType(hot.tweenDatas[0].updateType);
			parms.Ease(hot.tweenDatas[0].easeType);
			parms.AutoKill(false);
			
			
			hot.generatedTweeners[0].ResetAndChangeParms(TweenType.To, hot.tweenDatas[0].duration, parms);
		}
	}

	void OnDrawGizmos()
	{
		if (transform.parent)
			Debug.DrawLine(transform.position, transform.parent.position, Color.grey, 1, true);
	}
}
