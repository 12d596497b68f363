// Stand-in for the Unity engine (UnityEngine): objects, components and the transform tree.
// It runs the game's scripts and renders nothing; only the members the game calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);

		public static bool operator !=(Object a, Object b) => !(a == b);

		// A copy of the object, its children and components; a shown copy wakes at once.
		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, and the cast throws for anything else; Unity
			// also copies a component along with its object.
			var source = (GameObject)original;
			var map = new Dictionary<object, object>();
			GameObject copy = source.Copy(map);
			foreach (var pair in map)
				if (pair.Key is Component from)
					CopyFields(from, (Component)pair.Value, map);
			Host.roots.Add(copy);
			if (copy.activeSelf)
				Host.Activated(copy);
			return copy;
		}

		// Public fields, as Unity copies serialized ones: references into the copied tree point at
		// the copies, lists, arrays and serializable classes are copied, nothing is shared.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Only public fields are copied; Unity also copies private fields marked
			// SerializeField.
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					field.SetValue(to, CopyValue(field.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
				return value;
			if (value is Object)
				return map.TryGetValue(value, out object mapped) ? mapped : value;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			object result = Activator.CreateInstance(value.GetType());
			CopyFields(value, result, map);
			return result;
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			Host.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				Host.roots.Remove(go);
				go.MarkDestroyed();
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				component.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool isEnabled = true;

		public GameObject gameObject => go;

		public Transform transform => go.transform;

		public T GetComponent<T>() => go.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Pending { owner = this, method = methodName, due = Time.time + time });
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Host.roots.Add(this);
		}

		public Transform transform { get; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parentTransform != null
			? transform.parentTransform.gameObject.activeInHierarchy
			: Host.roots.Contains(this));

		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Host.Activated(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return default;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { go = this };
			components.Add(component);
			if (Host.loaded && activeInHierarchy && component is MonoBehaviour behaviour)
				Host.Wake(behaviour);
			return component;
		}

		public void SendMessage(string methodName)
		{
			if (activeInHierarchy && !Host.Send(this, methodName, null))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in Host.Walk())
				if (go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}

		internal GameObject Copy(Dictionary<object, object> map)
		{
			var copy = new GameObject(name) { tag = tag, active = active };
			Host.roots.Remove(copy);
			map[this] = copy;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			map[transform] = copy.transform;
			foreach (Component component in components)
			{
				if (component is Transform) continue;
				var clone = (Component)Activator.CreateInstance(component.GetType());
				clone.go = copy;
				clone.isEnabled = component.isEnabled;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (Transform child in transform.children)
			{
				GameObject childCopy = child.gameObject.Copy(map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Component component in components)
				component.destroyed = true;
			foreach (Transform child in transform.children)
				child.gameObject.MarkDestroyed();
		}
	}

	public sealed class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public Transform parent
		{
			get => parentTransform;
			set
			{
				bool was = gameObject.activeInHierarchy;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				else
					Host.roots.Remove(gameObject);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				else
					Host.roots.Add(gameObject);
				if (!was && gameObject.activeInHierarchy)
					Host.Activated(gameObject);
			}
		}

		// Direct children only, shown or hidden.
		public Transform FindChild(string childName)
		{
			// A name containing '/' matches nothing here, while Unity follows it as a path.
			foreach (Transform child in children)
				if (child.gameObject.name == childName)
					return child;
			return null;
		}

		// Nothing is drawn, so a turn changes nothing that is seen.
		public void Rotate(float xAngle, float yAngle, float zAngle) { }
	}
}
