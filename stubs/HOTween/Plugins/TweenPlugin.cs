// Stand-in for HOTween's plugin base (Holoville.HOTween.Plugins.Core): how one tweened property
// goes from its start value to its end value.
namespace Holoville.HOTween.Plugins.Core
{
	public abstract class TweenPlugin
	{
		protected readonly object endValue;
		protected readonly bool isRelative;	// the end value is added to the start value

		protected TweenPlugin(object endValue, bool isRelative)
		{
			this.endValue = endValue;
			this.isRelative = isRelative;
		}

		/// <summary>Takes the property's value when the tween starts.</summary>
		internal abstract void Startup(object startValue);

		/// <summary>The value at eased progress e (0 start, 1 end; may overshoot).</summary>
		internal abstract object Evaluate(float e);

		/// <summary>Each tween gets its own copy, since Startup keeps per-tween state.</summary>
		internal TweenPlugin Copy()
		{
			return (TweenPlugin)MemberwiseClone();
		}
	}
}
