// Stand-in for the Unity engine's objects: game objects, components, behaviours, messages and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool destroyed;

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aGone = !a;
			bool bGone = !b;
			if (aGone || bGone)
			{
				return aGone && bGone;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other == null ? !this : other is Object obj && this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Only a GameObject can be copied here, since any other Object fails the cast; Unity's
		/// Instantiate also copies a component together with its object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Awaken();
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0.0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";

		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			Awaken();
		}

		/// <summary>
		/// Runs Awake once on each behaviour below this object that is active in the hierarchy.
		/// </summary>
		internal void Awaken()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !behaviour.awoken)
				{
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
			}
			foreach (Transform child in transform)
			{
				child.gameObject.Awaken();
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(Engine.FindType(className));
		}

		Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			Awaken();
			return component;
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Calls the method of that name on every behaviour of this object, disabled ones too.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component component in components.ToArray())
				{
					if (component is MonoBehaviour behaviour && !behaviour.destroyed)
					{
						received |= behaviour.Call(methodName, value);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// An unknown tag gives an empty array in this stub, while Unity throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// Copies this object, its components and children; references into the original point
		/// into the copy.
		/// </summary>
		internal GameObject Clone()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(this, null, map);
			copy.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.SetParent(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
			{
				if (!(component is Transform))
				{
					Component clone = (Component)Activator.CreateInstance(component.GetType());
					copy.Attach(clone);
					map[component] = clone;
				}
			}
			foreach (Transform child in source.transform)
			{
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		/// <summary>
		/// Copies every declared instance field, including private and non-serialised ones, and
		/// shares lists and other reference values; Unity copies only serialised fields and gives
		/// the copy its own lists and arrays.
		/// </summary>
		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(source);
					if (value is Object[] array)
					{
						Object[] mapped = (Object[])array.Clone();
						for (int i = 0; i < mapped.Length; i++)
						{
							mapped[i] = Remap(mapped[i], map);
						}
						value = mapped;
					}
					field.SetValue(copy, value is Object obj ? Remap(obj, map) : value);
				}
			}
		}

		static Object Remap(Object obj, Dictionary<Object, Object> map)
		{
			return !ReferenceEquals(obj, null) && map.TryGetValue(obj, out Object copy) ? copy : obj;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, options);
		}

		public bool CompareTag(string tag)
		{
			return gameObject.CompareTag(tag);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;

		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		/// <summary>
		/// Calls a message method by name, as the engine does; false when there is none. An
		/// exception is logged and the frame goes on.
		/// </summary>
		internal bool Call(string methodName, params object[] args)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName);
			if (method == null)
			{
				return false;
			}
			object[] parameters = new object[method.GetParameters().Length];
			Array.Copy(args, parameters, Math.Min(args.Length, parameters.Length));
			try
			{
				method.Invoke(this, parameters);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}
	}
}
