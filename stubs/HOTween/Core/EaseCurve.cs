// Stand-in for HOTween's easing equations (Holoville.HOTween.Core): maps a tween's linear progress
// to the eased one for each EaseType.
using System;

namespace Holoville.HOTween.Core
{
	public static class EaseCurve
	{
		/// <summary>
		/// Eased progress for t in [0, 1]: 0 at the start, 1 at the end; Elastic overshoots.
		/// InOut curves join the In curve and its mirror, each over half the time.
		/// </summary>
		public static float Evaluate(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseOutQuad:
					return 1f - (1f - t) * (1f - t);
				case EaseType.EaseInOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.EaseInOutElastic:
					return t < 0.5f ? ElasticIn(2f * t) / 2f : 1f - ElasticIn(2f - 2f * t) / 2f;
				default:
					return t;
			}
		}

		// A growing swing, period 0.3
		static float ElasticIn(float t)
		{
			if (t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * Math.PI / 3));
		}
	}
}
