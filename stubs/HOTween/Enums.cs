// Stand-in for HOTween's enums (Holoville.HOTween): LoopType, UpdateType, EaseType and TweenType,
// with the values the game and its scenes use.
namespace Holoville.HOTween
{
	/// <summary>How a looping tween starts each new cycle.</summary>
	public enum LoopType
	{
		Restart,	// from the start values again
		Yoyo		// back and forth: every second cycle plays backwards
	}

	/// <summary>Which clock moves a tween. All advance once a frame after Update.</summary>
	public enum UpdateType
	{
		Update,
		LateUpdate,
		FixedUpdate,
		TimeScaleIndependentUpdate	// ignores Time.timeScale
	}

	/// <summary>Both tween from the target's current values towards the given ones.</summary>
	public enum TweenType
	{
		To,
		Normal
	}

	/// <summary>
	/// Easing curves. After Linear they come in families of three (In, Out, InOut); EaseCurve
	/// relies on this order.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc,
		EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	}
}
