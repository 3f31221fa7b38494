// Stand-in for the Unity 4 player itself: what the engine does around the game's scripts (scene loading
// with Awake after the build, the frame loop and its messages, destroys, scene objects and assets), driven
// by a host program (the example, the tests). Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const float FrameTime = 0.02f;

		// set by Application.Quit
		public static bool Quit;

		public static event Action TweenStep;
		public static event Action<int> SceneLoaded;

		internal static List<GameObject> objects = new List<GameObject>();
		static readonly List<Action> scenes = new List<Action>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static bool building, waking, inFrame;
		internal static int loadRequest = -1;

		internal static int SceneCount { get { return scenes.Count; } }

		public static void AddScene(Action build) { scenes.Add(build); }

		/// <summary>
		/// Destroys every scene object, builds the scene, then wakes its objects in creation order.
		/// </summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			loadRequest = -1;
			Application.loadedLevel = index;
			building = true;
			try
			{
				scenes[index]();
			}
			finally
			{
				building = false;
			}
			waking = true;
			try
			{
				foreach (GameObject go in objects.ToArray())
					Wake(go, false);
			}
			finally
			{
				waking = false;
			}
			if (SceneLoaded != null)
				SceneLoaded(index);
		}

		public static void Frame()
		{
			inFrame = true;
			Time.BeginFrame();
			StartAll();
			if (Time.timeScale > 0f)
			{
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			StartAll();
			CallAll("Update");
			if (TweenStep != null)
				TweenStep();
			Animator.Step(Time.deltaTime);
			AudioSource.Step(FrameTime);
			CallAll("LateUpdate");
			GUI.BeginFrame();
			CallAll("OnGUI");
			for (int i = 0; i < pendingDestroys.Count; i++)
				if (pendingDestroys[i].Value <= Time.time)
				{
					DestroyNow(pendingDestroys[i].Key);
					pendingDestroys.RemoveAt(i--);
				}
			objects.RemoveAll(go => go.destroyed);
			Input.EndFrame();
			inFrame = false;
			if (loadRequest >= 0)
				LoadScene(loadRequest);
		}

		/// <summary>
		/// Forgets every object, scene, input, time, prefs and the random seed: a new start, for tests.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			scenes.Clear();
			pendingDestroys.Clear();
			building = waking = inFrame = Quit = false;
			loadRequest = -1;
			Application.loadedLevel = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Random.Reset();
			Physics.Reset();
			GUI.Reset();
		}

		/// <summary>
		/// Names the user layers 8, 9, ... in order.
		/// </summary>
		public static void SetLayers(params string[] names) { LayerMask.SetUserLayers(names); }

		// Active scene objects whose name starts with prefix, with their position, tag, layer and components' state.
		public static string ObjectsText(string prefix)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy || !go.name.StartsWith(prefix ?? ""))
					continue;
				sb.Append(go.name).Append(' ').Append(go.transform.position);
				if (go.transform.rotation != Quaternion.identity)
					sb.Append(" rotation=").Append(go.transform.rotation.eulerAngles);
				sb.Append(" tag=").Append(go.tag).Append(" layer=").Append(go.layer);
				foreach (Component c in go.components)
				{
					string state = c is Collider ? "collider " + (((Collider)c).enabled ? "on" : "off") : c.State();
					if (state != null)
						sb.Append(" | ").Append(state);
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}

		internal static List<T> Active<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T && !c.destroyed)
							found.Add((T)c);
			return found;
		}

		// A new object, or a copied hierarchy: a scene object when made during a scene's build or a frame, else an asset.
		internal static void Created(GameObject root)
		{
			bool scene = building || waking || inFrame;
			Register(root, scene);
			if (scene && !building)
				Wake(root, true);
		}

		static void Register(GameObject go, bool scene)
		{
			go.isAsset = !scene;
			if (scene)
				objects.Add(go);
			foreach (Transform child in go.transform.children)
				Register(child.gameObject, scene);
		}

		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (go.awoken && go.activeInHierarchy && !building)
			{
				c.OnEngineAwake();
				if (c is MonoBehaviour)
					Call(c, "Awake", null);
			}
		}

		// go became active in the hierarchy: wake what never woke, enable again the rest
		internal static void Activated(GameObject go)
		{
			if (go.isAsset || building || !go.activeInHierarchy)
				return;
			if (!go.awoken)
				Wake(go, false);
			else
				foreach (Component c in go.components.ToArray())
					if (!(c is Behaviour) || ((Behaviour)c).enabled)
						c.OnEngineEnable();
			foreach (Transform child in go.transform.children.ToArray())
				Activated(child.gameObject);
		}

		static void Wake(GameObject go, bool children)
		{
			if (go.isAsset || go.destroyed || go.awoken || !go.activeInHierarchy)
				return;
			go.awoken = true;
			foreach (Component c in go.components.ToArray())
			{
				c.OnEngineAwake();
				if (c is MonoBehaviour)
					Call(c, "Awake", null);
			}
			if (children)
				foreach (Transform child in go.transform.children.ToArray())
					Wake(child.gameObject, true);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyNow(c);
				go.destroyed = true;
				Transform parent = go.transform.parentTransform;
				if (parent != null)
					parent.children.Remove(go.transform);
			}
			else if (obj is Component && !(obj is Transform && !((Component)obj).gameObject.destroyed))
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && c.gameObject.awoken)
					Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				c.OnEngineDestroy();
			}
			else if (!(obj is Component))
			{
				obj.destroyed = true;
				obj.OnEngineDestroy();
			}
		}

		// Start of every enabled script not yet started, before its first update
		static void StartAll()
		{
			foreach (MonoBehaviour b in Active<MonoBehaviour>())
				if (!b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in Active<MonoBehaviour>())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, method, null);
		}

		/// <summary>
		/// Sends a message such as OnTriggerEnter to every enabled script of an active object.
		/// </summary>
		internal static void Message(GameObject go, string method, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed)
					Call(c, method, arg);
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		static MethodInfo Method(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0))
							found = m;
				methods[key] = found;
			}
			return found;
		}

		// Calls the method on the script when it has one; an exception is logged, as Unity does, and the frame goes on.
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null)
				return false;
			try
			{
				ParameterInfo[] p = m.GetParameters();
				m.Invoke(c, p.Length == 0 ? null : new object[] { arg });
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + " in " + c.GetType().Name + "." + name + "\n" + inner.StackTrace);
			}
			return true;
		}
	}
}
