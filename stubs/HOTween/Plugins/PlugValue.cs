// Stand-in for HOTween's default plugins (Holoville.HOTween.Plugins): tweens a float, int, Vector2,
// Vector3, Quaternion or Color property in a straight line (a Quaternion along the shortest arc).
using System;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugValue : TweenPlugin
	{
		object start, end;

		public PlugValue(object endValue, bool isRelative) : base(endValue, isRelative)
		{
		}

		internal override void Startup(object startValue)
		{
			start = startValue;
			object to = Like(endValue, startValue);
			end = isRelative ? Add(start, to) : to;
		}

		internal override object Evaluate(float e)
		{
			object a = start, b = end;
			if (a is float)
				return (float)a + ((float)b - (float)a) * e;
			if (a is int)
				return (int)Math.Round((int)a + ((int)b - (int)a) * e);
			if (a is Vector2)
				return (Vector2)a + ((Vector2)b - (Vector2)a) * e;
			if (a is Vector3)
				return (Vector3)a + ((Vector3)b - (Vector3)a) * e;
			if (a is Quaternion)
				return Slerp((Quaternion)a, (Quaternion)b, e);
			Color c = (Color)a, d = (Color)b;
			return new Color(c.r + (d.r - c.r) * e, c.g + (d.g - c.g) * e, c.b + (d.b - c.b) * e, c.a + (d.a - c.a) * e);
		}

		/// <summary>The end value in the property's own type (a Vector3 for a Vector2, a number for a float...).</summary>
		static object Like(object value, object like)
		{
			if (value == null || value.GetType() == like.GetType())
				return value;
			if (like is float)
				return Convert.ToSingle(value);
			if (like is int)
				return (int)Math.Round(Convert.ToDouble(value));
			if (like is Vector2 && value is Vector3)
				return (Vector2)(Vector3)value;
			if (like is Vector3 && value is Vector2)
				return (Vector3)(Vector2)value;
			if (like is Quaternion && value is Vector3)
				return Quaternion.Euler((Vector3)value);
			throw new ArgumentException("HOTween: cannot tween a " + like.GetType().Name + " to a " + value.GetType().Name);
		}

		static object Add(object a, object b)
		{
			if (a is float)
				return (float)a + (float)b;
			if (a is int)
				return (int)a + (int)b;
			if (a is Vector2)
				return (Vector2)a + (Vector2)b;
			if (a is Vector3)
				return (Vector3)a + (Vector3)b;
			if (a is Quaternion)
				return (Quaternion)a * (Quaternion)b;
			if (a is Color)
			{
				Color c = (Color)a, d = (Color)b;
				return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
			}
			throw new ArgumentException("HOTween: cannot tween a " + a.GetType().Name);
		}

		/// <summary>Unclamped spherical interpolation, so eases that overshoot carry on along the arc.</summary>
		static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0f ? -1f : 1f;
			dot *= sign;
			double wa = 1 - t, wb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = Math.Sin((1 - t) * angle) / sin;
				wb = Math.Sin(t * angle) / sin;
			}
			wb *= sign;
			double x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
			double n = Math.Sqrt(x * x + y * y + z * z + w * w);
			return new Quaternion((float)(x / n), (float)(y / n), (float)(z / n), (float)(w / n));
		}
	}
}
