// Stand-in for HOTween's easing equations (Holoville.HOTween.Core): maps a tween's linear progress
// to the eased one for each EaseType.
using System;

namespace Holoville.HOTween.Core
{
	public static class EaseCurve
	{
		/// <summary>
		/// Eased progress for t in [0, 1]: 0 at the start, 1 at the end; Elastic and Back overshoot.
		/// Each family is defined by its In curve; Out mirrors it and InOut joins the two halves.
		/// </summary>
		public static float Evaluate(EaseType ease, float t)
		{
			if (ease == EaseType.Linear)
				return t;
			int family = ((int)ease - 1) / 3;
			switch (((int)ease - 1) % 3)
			{
				case 0:
					return In(family, t);
				case 1:
					return 1f - In(family, 1f - t);
				default:
					return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
			}
		}

		static float In(int family, float t)
		{
			switch (family)
			{
				case 0:		// Sine
					return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1:		// Quad, Cubic, Quart, Quint
				case 2:
				case 3:
				case 4:
					return (float)Math.Pow(t, family + 1);
				case 5:		// Expo
					return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case 6:		// Circ
					return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case 7:		// Elastic: a growing swing, period 0.3
					if (t <= 0f || t >= 1f)
						return t <= 0f ? 0f : 1f;
					return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * Math.PI / 3));
				case 8:		// Back: pulls back by about 10% before going
					const float s = 1.70158f;
					return t * t * ((s + 1f) * t - s);
				default:	// Bounce
					return 1f - BounceOut(1f - t);
			}
		}

		static float BounceOut(float t)
		{
			const float k = 7.5625f, d = 2.75f;
			if (t < 1f / d)
				return k * t * t;
			if (t < 2f / d)
				return k * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d)
				return k * (t -= 2.25f / d) * t + 0.9375f;
			return k * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
