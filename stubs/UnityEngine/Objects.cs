// Stand-in for the Unity engine's objects and components (UnityEngine): no rendering, no physics.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original)
		{
			// Only a Material or a GameObject can be copied here. A component throws a cast
			// exception, unlike Unity, which copies its whole GameObject and returns the copied
			// component.
			return Player.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Player.Clone(original);
		}

		public static void Destroy(Object obj)
		{
			Player.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			Player.Keep(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Player.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isActive = true;
		internal System.Func<GameObject> builder;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Player.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!isActive || destroyed)
					return false;
				Transform parent = transform.parent;
				return parent == null ? Player.IsRoot(this) : parent.gameObject.activeInHierarchy;
			}
		}

		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value)
		{
			isActive = value;
			Player.Refresh(this);
		}

		public void SetActiveRecursively(bool value)
		{
			SetTree(this, value);
			Player.Refresh(this);
		}

		static void SetTree(GameObject go, bool value)
		{
			go.isActive = value;
			foreach (Transform child in go.transform.children)
				SetTree(child.gameObject, value);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
				return default(T);
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (found != null)
					break;
				found = child.gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Player.Refresh(this);
			return component;
		}

		public static GameObject Find(string name)
		{
			// Matches whole names only, so a "Parent/Child" path finds no nested object, unlike
			// Unity, which walks such a path down the hierarchy.
			return Player.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		// Calls the method of that name, public or not, on each script of the object.
		public void SendMessage(string methodName)
		{
			// A method name that no script declares is skipped silently, unlike Unity, whose
			// default options log an error for a missing receiver.
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				Player.Call(behaviour, methodName);
		}

		internal Component CopyTo(GameObject target)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = target;
			if (copy is MonoBehaviour behaviour)
				behaviour.awoken = behaviour.started = behaviour.live = false;
			if (copy is Renderer renderer)
				renderer.materials = (Material[])renderer.materials.Clone();
			return copy;
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			// Adds up the parents' local positions only and ignores their scale and rotation,
			// which Unity applies.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Keeps the local position, unlike Unity, which keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				else
					Player.RemoveRoot(gameObject);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				else
					Player.AddRoot(gameObject);
				Player.Refresh(gameObject);
			}
		}

		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
			{
				found = found.children.FirstOrDefault(child => child.name == part);
				if (found == null)
					return null;
			}
			return found;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; Player.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public void Invoke(string methodName, float time)
		{
			Player.Schedule(this, time, () => Player.Call(this, methodName));
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };

		public Material material
		{
			// Gives the first material itself, unlike Unity, which copies it for this renderer on
			// first access; so setting its color here changes every renderer holding that
			// Material.
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Looks up the object named "Main Camera", unlike Unity, which uses the MainCamera
				// tag.
				GameObject camera = GameObject.Find("Main Camera");
				return camera == null ? null : camera.GetComponent<Camera>();
			}
		}

		// One world unit a pixel, with the screen's centre at the camera's x and y.
		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 at = transform.position;
			return new Vector3(point.x - Screen.width / 2f + at.x, point.y - Screen.height / 2f + at.y, point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 at = transform.position;
			return new Vector3(point.x - at.x + Screen.width / 2f, point.y - at.y + Screen.height / 2f, point.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}
}
