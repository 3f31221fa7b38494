// Stand-in for HOTween's PlugQuaternion (Holoville.HOTween.Plugins): tweens a Quaternion property
// through euler angles, so turns of 180 degrees and more keep their way round.
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugQuaternion : TweenPlugin
	{
		Quaternion start;
		Vector3 startEuler;

		/// <summary>Relative: turns by endEuler from the start rotation (start * Euler(endEuler)).</summary>
		public PlugQuaternion(Vector3 endEuler, bool isRelative) : base(endEuler, isRelative)
		{
		}

		internal override void Startup(object startValue)
		{
			start = (Quaternion)startValue;
			startEuler = start.eulerAngles;
		}

		internal override object Evaluate(float e)
		{
			Vector3 end = (Vector3)endValue;
			if (isRelative)
				return start * Quaternion.Euler(end * e);
			return Quaternion.Euler(startEuler + (end - startEuler) * e);
		}
	}
}
