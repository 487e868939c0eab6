// Stand-in for the Unity engine's player loop (not a Unity class): keeps the scene, runs the life cycle and the
// frames, and lets the host register scenes and resources, move the mouse and touch objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		class Timer
		{
			public double due;
			public bool owned;
			public MonoBehaviour owner;
			public Action action;
		}

		static List<GameObject> roots = new List<GameObject>();
		static HashSet<GameObject> rootSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		static HashSet<GameObject> kept = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<Object> destroyQueue = new List<Object>();
		static List<Timer> timers = new List<Timer>();
		static int building;
		static double now;
		internal static string pendingScene;

		// Every exception a script threw; the engine logs it and goes on, as Unity does.
		public static List<Exception> errors = new List<Exception>();

		public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object resource)
		{
			Resources.registered[path] = resource;
		}

		// A prefab kept outside the scene; Instantiate builds it anew.
		public static GameObject Prefab(string name, Func<GameObject> build)
		{
			GameObject prefab = new GameObject(name);
			RemoveRoot(prefab);
			prefab.builder = build;
			return prefab;
		}

		public static void Frame()
		{
			now += Time.deltaTime;
			foreach (MonoBehaviour behaviour in LiveBehaviours())
			{
				if (!behaviour.started && behaviour.live)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in LiveBehaviours())
			{
				if (behaviour.started && behaviour.live)
					Call(behaviour, "Update");
			}
			foreach (Timer timer in timers.Where(t => t.due <= now + 1e-6).OrderBy(t => t.due).ToList())
			{
				timers.Remove(timer);
				if (!timer.owned || timer.owner != null)
					Safe(timer.action);
			}
			while (destroyQueue.Count > 0)
			{
				Object target = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(target);
			}
			if (pendingScene != null)
				LoadScene();
			Input.pressed = Input.released = false;
		}

		public static void Press(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.held = Input.pressed = true;
		}

		public static void Move(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
		}

		public static void Release()
		{
			Input.held = false;
			Input.released = true;
		}

		// Sends the touch messages, as a press and release on the object's collider do in Unity.
		public static bool Touch(GameObject target)
		{
			Collider collider = target.GetComponent<Collider>();
			if (!target.activeInHierarchy || collider == null || !collider.enabled)
				return false;
			// Both messages go out at once, with no raycast and no change to the mouse position or
			// button state. Unity instead hits only the front collider and sends OnMouseUpAsButton
			// on a later release over it.
			foreach (string message in new[] { "OnMouseDown", "OnMouseUpAsButton" })
			{
				foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
				{
					if (behaviour.live)
						Call(behaviour, message);
				}
			}
			return true;
		}

		internal static void After(float delay, Action action)
		{
			timers.Add(new Timer { due = now + delay, action = action });
		}

		internal static void Schedule(MonoBehaviour owner, float delay, Action action)
		{
			timers.Add(new Timer { due = now + Math.Max(0, delay), owned = true, owner = owner, action = action });
		}

		internal static void AddRoot(GameObject go)
		{
			if (rootSet.Add(go))
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			rootSet.Remove(go);
			roots.RemoveAll(root => ReferenceEquals(root, go));
		}

		internal static bool IsRoot(GameObject go)
		{
			return rootSet.Contains(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return roots.ToList().SelectMany(Tree);
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			return new[] { go }.Concat(go.transform.children.ToList().SelectMany(child => Tree(child.gameObject)));
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			return SceneObjects().SelectMany(go => go.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();
		}

		// Awake when an object first becomes active, then OnEnable/OnDisable on each change; held while building.
		internal static void Refresh(GameObject go)
		{
			if (building > 0)
				return;
			foreach (MonoBehaviour behaviour in Tree(go).SelectMany(each => each.components).OfType<MonoBehaviour>().ToList())
			{
				if (behaviour.gameObject.activeInHierarchy && !behaviour.awoken)
				{
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
				bool live = behaviour.gameObject.activeInHierarchy && behaviour.enabled && behaviour.awoken && !behaviour.destroyed;
				if (live != behaviour.live)
				{
					behaviour.live = live;
					Call(behaviour, live ? "OnEnable" : "OnDisable");
				}
			}
		}

		static T Build<T>(Func<T> build)
		{
			building++;
			try
			{
				return build();
			}
			finally
			{
				building--;
				if (building == 0)
				{
					foreach (GameObject root in roots.ToList())
						Refresh(root);
				}
			}
		}

		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject root in roots.Where(r => !kept.Contains(r)).ToList())
				DestroyNow(root);
			Application.loadedLevelName = name;
			// A scene name that was never registered throws out of Frame after the old roots are
			// already destroyed, unlike Unity, which logs an error and keeps the current scene.
			Build(() => { scenes[name](); return 0; });
		}

		internal static Object Clone(Object original)
		{
			if (original is Material material)
				return new Material(material);
			GameObject source = (GameObject)original;
			return Build(() =>
			{
				// A prefab with a builder is rebuilt from it, so changes made to the prefab object
				// never reach its clones, unlike Unity, which copies the original's current state.
				GameObject copy = source.builder != null ? source.builder() : Copy(source, null);
				copy.name = source.name + "(Clone)";
				return copy;
			});
		}

		static GameObject Copy(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name);
			if (parent != null)
				copy.transform.parent = parent;
			copy.isActive = source.isActive;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Skip(1))
				copy.components.Add(component.CopyTo(copy));
			foreach (Transform child in source.transform.children.ToList())
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		internal static void Destroy(Object target)
		{
			destroyQueue.Add(target);
		}

		internal static void Keep(Object target)
		{
			if (target is GameObject go)
				kept.Add(go);
		}

		static void DestroyNow(Object target)
		{
			if (target == null)
				return;
			if (target is GameObject go)
			{
				if (go.transform.parent != null)
					go.transform.parent.children.RemoveAll(child => ReferenceEquals(child, go.transform));
				RemoveRoot(go);
				kept.Remove(go);
				foreach (GameObject each in Tree(go).ToList())
				{
					foreach (Component component in each.components.ToList())
						Retire(component);
					each.destroyed = true;
				}
			}
			else if (target is Component component)
			{
				component.gameObject.components.RemoveAll(c => ReferenceEquals(c, component));
				Retire(component);
			}
			else
				target.destroyed = true;
		}

		static void Retire(Component component)
		{
			if (component is MonoBehaviour behaviour && behaviour.awoken)
			{
				if (behaviour.live)
					Call(behaviour, "OnDisable");
				behaviour.live = false;
				Call(behaviour, "OnDestroy");
			}
			component.destroyed = true;
		}

		internal static void Call(Component target, string name)
		{
			MethodInfo method;
			if (!methods.TryGetValue((target.GetType(), name), out method))
			{
				for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
					method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(target.GetType(), name)] = method;
			}
			if (method != null)
				Safe(() => method.Invoke(target, null));
		}

		static void Safe(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				errors.Add(e);
				Console.WriteLine(e);
			}
		}
	}
}
