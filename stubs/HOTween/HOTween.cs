// Stand-in for HOTween's HOTween class (Holoville.HOTween): creates tweens and moves every live
// one each frame, from the engine's Engine.TweenStep.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		// Step runs once a frame, after Update; the engine keeps its subscribers across resets
		static HOTween()
		{
			Engine.TweenStep += Step;
		}

		/// <summary>A tween of target's properties, playing from this frame on.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			Add(tweener);
			return tweener;
		}

		/// <summary>Restarts every live tween; returns how many.</summary>
		public static int Restart()
		{
			Prune();
			foreach (Tweener tweener in tweens.ToArray())
				tweener.Restart();
			return tweens.Count;
		}

		internal static void Add(Tweener tweener)
		{
			tweener.killed = false;
			if (!tweens.Contains(tweener))
				tweens.Add(tweener);
		}

		internal static void Remove(Tweener tweener)
		{
			tweener.killed = true;
			tweens.Remove(tweener);
		}

		static void Prune()
		{
			foreach (Tweener tweener in tweens.ToArray())
				if (tweener.TargetGone)
					Remove(tweener);
		}

		/// <summary>One frame: each live tween advances by its clock times its time scale; finished auto-kill tweens are dropped.</summary>
		static void Step()
		{
			Prune();
			foreach (Tweener tweener in tweens.ToArray())
			{
				if (tweener.killed || tweener.TargetGone)
					continue;
				float dt = tweener.updateType == UpdateType.TimeScaleIndependentUpdate ? Engine.FrameTime : Time.deltaTime;
				tweener.Step(dt * tweener.timeScale);
				if (tweener.isComplete && !tweener.isPaused && tweener.autoKill)
					Remove(tweener);
			}
		}
	}
}
