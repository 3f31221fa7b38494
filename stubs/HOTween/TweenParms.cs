// Stand-in for HOTween's TweenParms (Holoville.HOTween): the fluent settings of a tween, read by
// HOTween.To and Tweener.ResetAndChangeParms.
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, TweenPlugin>> props = new List<KeyValuePair<string, TweenPlugin>>();
		internal float delay;
		internal float timeScale = 1f;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal bool autoKill = true;

		public TweenParms Prop(string propName, object endValue)
		{
			return Prop(propName, endValue, false);
		}

		/// <summary>The property to tween and its end value, or a plugin such as PlugQuaternion (which has its own relative flag).</summary>
		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			TweenPlugin plugin = endValue as TweenPlugin ?? new PlugValue(endValue, isRelative);
			props.Add(new KeyValuePair<string, TweenPlugin>(propName, plugin));
			return this;
		}

		/// <summary>Seconds to wait before the tween first moves.</summary>
		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public TweenParms TimeScale(float timeScale)
		{
			this.timeScale = timeScale;
			return this;
		}

		/// <summary>Number of cycles; -1 loops forever.</summary>
		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms UpdateType(UpdateType updateType)
		{
			this.updateType = updateType;
			return this;
		}

		public TweenParms Ease(EaseType ease)
		{
			this.ease = ease;
			return this;
		}

		/// <summary>On by default: a finished tween is dropped and no longer answers to Restart, GoTo...</summary>
		public TweenParms AutoKill(bool autoKill)
		{
			this.autoKill = autoKill;
			return this;
		}
	}
}
