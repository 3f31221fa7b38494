// Stand-in for HOTween's Tweener (Holoville.HOTween): one running tween of a target's properties,
// with its delay, loops, easing and playback controls.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class Tweener
	{
		readonly object tweenTarget;
		List<TweenProperty> props;
		float cycleDuration, delay, delayLeft, position;
		int loopCount;
		LoopType loopType;
		EaseType ease;
		bool started, paused, complete;
		internal float timeScale;
		internal UpdateType updateType;
		internal bool autoKill, killed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			tweenTarget = target;
			Setup(duration, parms);
		}

		void Setup(float duration, TweenParms parms)
		{
			props = new List<TweenProperty>();
			foreach (KeyValuePair<string, TweenPlugin> prop in parms.props)
				props.Add(new TweenProperty(tweenTarget, prop.Key, prop.Value.Copy()));
			cycleDuration = Math.Max(0f, duration);
			delay = delayLeft = parms.delay;
			loopCount = parms.loops < 0 ? -1 : Math.Max(1, parms.loops);
			loopType = parms.loopType;
			ease = parms.ease;
			timeScale = parms.timeScale;
			updateType = parms.updateType;
			autoKill = parms.autoKill;
			position = 0f;
			started = paused = complete = killed = false;
		}

		/// <summary>One cycle's duration.</summary>
		public float duration { get { return cycleDuration; } }
		/// <summary>All cycles' duration; infinite when looping forever.</summary>
		public float fullDuration { get { return loopCount < 0 ? float.PositiveInfinity : cycleDuration * loopCount; } }
		/// <summary>-1 when looping forever.</summary>
		public int loops { get { return loopCount; } }
		public bool isPaused { get { return paused; } }
		public bool isComplete { get { return complete; } }

		/// <summary>True when the target was destroyed (a destroyed UnityEngine.Object equals null).</summary>
		internal bool TargetGone
		{
			get
			{
				UnityEngine.Object obj = tweenTarget as UnityEngine.Object;
				return tweenTarget == null || (obj is object && obj == null);
			}
		}

		public void Play()
		{
			if (!killed)
				paused = false;
		}

		public void Pause()
		{
			paused = true;
		}

		/// <summary>Back to the start values, then plays again, delay included.</summary>
		public void Restart()
		{
			if (killed)
				return;
			delayLeft = delay;
			paused = false;
			if (started)
				SetPosition(0f);
		}

		/// <summary>Back to the start values, paused.</summary>
		public void Rewind()
		{
			if (killed)
				return;
			delayLeft = delay;
			paused = true;
			SetPosition(0f);
		}

		/// <summary>Jumps to the given time (loops counted), skipping any delay; playing or paused as before.</summary>
		public void GoTo(float time)
		{
			if (killed)
				return;
			delayLeft = 0f;
			SetPosition(time);
		}

		public void GoToAndPlay(float time)
		{
			GoTo(time);
			Play();
		}

		/// <summary>Same target, new properties and settings; starts over at once, taking new start values.</summary>
		public void ResetAndChangeParms(TweenType tweenType, float newDuration, TweenParms parms)
		{
			Setup(newDuration, parms);
			HOTween.Add(this);
		}

		/// <summary>Moves the tween on by dt seconds of its own time (a frame's step from HOTween).</summary>
		internal void Step(float dt)
		{
			if (paused || complete)
				return;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f)
					return;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			SetPosition(position + dt);
		}

		/// <summary>Takes the start values the first time the tween moves, then applies the values at time t.</summary>
		void SetPosition(float t)
		{
			if (!started)
			{
				started = true;
				foreach (TweenProperty prop in props)
					prop.Startup();
			}
			// Within a hair of the end counts as the end, so summed frame times do not leave a last sliver.
			if (loopCount >= 0 && t > fullDuration - 1e-5f)
				t = fullDuration;
			position = Math.Max(t, 0f);
			complete = loopCount >= 0 && position >= fullDuration;
			float p = 1f;
			if (cycleDuration > 0f)
			{
				int cycle = (int)Math.Floor(position / cycleDuration);
				float time = position - cycle * cycleDuration;
				if (loopCount >= 0 && cycle >= loopCount)
				{
					cycle = loopCount - 1;
					time = cycleDuration;
				}
				p = time / cycleDuration;
				if (loopType == LoopType.Yoyo && cycle % 2 == 1)
					p = 1f - p;
			}
			float e = EaseCurve.Evaluate(ease, p);
			foreach (TweenProperty prop in props)
				prop.Apply(e);
		}
	}
}
