// Stand-in for Unity 4's Animator, AnimationClip and AnimationEvent (UnityEngine): no curves are
// evaluated. An Animator holds the clips of its states; Play names the current state, and when a
// clip has that name it runs for its length, sending its events to the object as time passes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;

		public AnimationEvent(float time, string functionName, string stringParameter = null)
		{
			this.time = time;
			this.functionName = functionName;
			this.stringParameter = stringParameter;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool isLooping;
		internal AnimationEvent[] events;

		public AnimationClip(string name, float length, bool looping, params AnimationEvent[] events)
		{
			this.name = name;
			this.length = length;
			isLooping = looping;
			this.events = events.OrderBy(e => e.time).ToArray();
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>The clips of the states, by name (the controller's part here).</summary>
		public List<AnimationClip> clips = new List<AnimationClip>();
		/// <summary>The state entered on waking and on being enabled again; none when empty.</summary>
		public string defaultState = "";
		string current = "";
		AnimationClip currentClip;
		float clipTime;
		bool fresh;

		/// <summary>Plays state from the start unless it is already the current state.</summary>
		public void Play(string stateName)
		{
			if (stateName == current && current != "")
			{
				return;
			}
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			current = stateName ?? "";
			currentClip = clips.FirstOrDefault(c => c != null && c.name == current);
			clipTime = currentClip != null ? normalizedTime * currentClip.length : 0f;
			fresh = true;
		}

		internal override void OnEngineAwake()
		{
			if (current == "" && !string.IsNullOrEmpty(defaultState))
			{
				Play(defaultState, -1, 0f);
			}
		}

		// As in Unity, an Animator turned off and on again restarts from its default state.
		internal override void OnEngineEnable()
		{
			if (!string.IsNullOrEmpty(defaultState))
			{
				Play(defaultState, -1, 0f);
			}
		}

		/// <summary>Runs the clips of every enabled Animator on an active object by dt seconds.</summary>
		internal static void Step(float dt)
		{
			List<Animator> animators = Engine.Active<Animator>().ToList();
			foreach (Animator a in animators)
			{
				if (a && a.enabled && a.gameObject.activeInHierarchy)
				{
					a.Advance(dt);
				}
			}
		}

		void Advance(float dt)
		{
			AnimationClip clip = currentClip;
			if (clip == null)
			{
				return;
			}
			float from = clipTime;
			float to = clipTime + dt;
			bool first = fresh;
			fresh = false;
			// A looping clip starts over as often as dt covers it; a zero-length one plays once.
			while (clip.isLooping && clip.length > 0f && to >= clip.length)
			{
				if (!Fire(clip, from, clip.length, first))
				{
					return;
				}
				from = 0f;
				to -= clip.length;
				first = true;
			}
			if (!clip.isLooping && to > clip.length)
			{
				to = clip.length;
			}
			if (Fire(clip, from, to, first))
			{
				clipTime = to;
			}
		}

		// Sends the clip's events in (from, to], from included on a fresh start or a loop's restart.
		// False when a receiver switched the state or the object went away.
		bool Fire(AnimationClip clip, float from, float to, bool includeFrom)
		{
			foreach (AnimationEvent e in clip.events)
			{
				bool after = includeFrom ? e.time >= from : e.time > from;
				if (!after || e.time > to || string.IsNullOrEmpty(e.functionName))
				{
					continue;
				}
				string parameter = string.IsNullOrEmpty(e.stringParameter) ? null : e.stringParameter;
				gameObject.SendMessage(e.functionName, parameter, SendMessageOptions.DontRequireReceiver);
				if (!this || !gameObject || currentClip != clip || fresh)
				{
					return false;
				}
			}
			return true;
		}

		internal override string State()
		{
			return "Animator" + (enabled ? "" : " off") + " state=" + current;
		}
	}
}
