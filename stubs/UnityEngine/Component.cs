// Stand-in for Unity 4's Component, Behaviour and MonoBehaviour (UnityEngine).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return owner.GetComponentsInChildren<T>(includeInactive); }

		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		// Called when its object wakes, before the scripts' Awake
		internal virtual void OnEngineAwake() { }

		// Called when it becomes active and enabled again
		internal virtual void OnEngineEnable() { }

		// Its state for Engine.ObjectsText, or null
		internal virtual string State() { return null; }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
					return;
				m_enabled = value;
				// Only a switch back on reaches OnEngineEnable, and no script gets OnEnable or
				// OnDisable from this setter, unlike Unity, which sends those messages to a
				// MonoBehaviour whose enabled changes on an active object.
				if (value && owner.awoken && owner.activeInHierarchy)
					OnEngineEnable();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void print(object message) { Debug.Log(message); }
	}
}
