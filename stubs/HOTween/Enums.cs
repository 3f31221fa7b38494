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
		TimeScaleIndependentUpdate	// ignores Time.timeScale
	}

	/// <summary>To tweens from the target's current values towards the given ones.</summary>
	public enum TweenType
	{
		To
	}

	/// <summary>The easing curves the game and its scenes use.</summary>
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInOutElastic
	}
}
