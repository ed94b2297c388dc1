// Stand-in for the Unity player: the frame loop the host drives, time, input, scenes and saved settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: it registers the scenes, runs each frame and reads what was
	/// drawn.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// Every object of the loaded scene, in the order they were made.
		/// </summary>
		public static readonly List<GameObject> objects = new List<GameObject>();

		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		static int pendingLevel = -1;

		static bool inFrame;

		static float fixedTime;

		internal static int frameCount;

		/// <summary>
		/// What GUI, Graphics and Gizmos drew in the last frame or gizmo pass.
		/// </summary>
		public static readonly List<string> drawn = new List<string>();

		public static bool hasQuit;

		public static void RegisterScene(int level, Action build)
		{
			scenes[level] = build;
		}

		/// <summary>
		/// Runs one frame of the given seconds: Start, fixed steps, Update, coroutines, the
		/// destroys that are due, image effects, OnGUI, then the end of the frame.
		/// </summary>
		public static void Frame(float seconds)
		{
			inFrame = true;
			frameCount++;
			drawn.Clear();
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Live())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			float frameDelta = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			fixedTime += frameDelta;
			while (fixedTime >= Time.fixedDeltaTime)
			{
				fixedTime -= Time.fixedDeltaTime;
				Send("FixedUpdate");
				foreach (GameObject go in Active())
				{
					Rigidbody body = go.GetComponent<Rigidbody>();
					if (body != null)
					{
						go.transform.position += body.velocity * Time.fixedDeltaTime;
					}
				}
			}
			Time.deltaTime = frameDelta;
			Send("Update");
			Resume(false);
			foreach (KeyValuePair<Object, float> entry in destroys.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					destroys.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			foreach (GameObject go in Active())
			{
				Camera camera = go.GetComponent<Camera>();
				if (camera != null && camera.enabled)
				{
					foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
					{
						behaviour.Call("OnRenderImage", new RenderTexture { name = "source" }, new RenderTexture { name = "destination" });
					}
				}
			}
			Send("OnGUI");
			Resume(true);
			Input.EndFrame();
			inFrame = false;
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		/// <summary>
		/// The editor's gizmo pass over every behaviour of the active objects.
		/// </summary>
		public static void DrawGizmos()
		{
			drawn.Clear();
			Send("OnDrawGizmos");
		}

		internal static void LoadLevel(int level)
		{
			if (inFrame)
			{
				pendingLevel = level;
			}
			else
			{
				Load(level);
			}
		}

		static void Load(int level)
		{
			foreach (GameObject go in objects.ToArray())
			{
				DestroyNow(go);
			}
			coroutines.Clear();
			destroys.Clear();
			drawn.Clear();
			Application.loadedLevel = level;
			scenes[level]();
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			obj.destroyed = true;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform)
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component component in go.components)
				{
					component.destroyed = true;
				}
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
			}
		}

		static IEnumerable<GameObject> Active()
		{
			return objects.Where(go => go.activeInHierarchy).ToArray();
		}

		static List<MonoBehaviour> Live()
		{
			return Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		/// <summary>
		/// Calls a message on each enabled behaviour of the active objects, checked again just
		/// before its call.
		/// </summary>
		static void Send(string methodName)
		{
			foreach (MonoBehaviour behaviour in Live())
			{
				if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				{
					behaviour.Call(methodName);
				}
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.Ready(endOfFrame))
				{
					coroutine.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
				}
				methods[key] = method;
			}
			return method;
		}

		internal static Type FindType(string className)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
		}
	}

	public sealed class Coroutine
	{
		readonly MonoBehaviour owner;

		readonly IEnumerator routine;

		object wait;

		int frame;

		float until;

		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>
		/// Whether the routine may go on in this phase of the frame. A routine whose behaviour is
		/// destroyed or inactive ends.
		/// </summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done || owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				done = true;
				return false;
			}
			if (wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			return !endOfFrame && frame < Engine.frameCount && !(wait is WaitForSeconds && Time.time < until);
		}

		internal void Step()
		{
			frame = Engine.frameCount;
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				done = true;
			}
			wait = done ? null : routine.Current;
			if (wait is WaitForSeconds seconds)
			{
				until = Time.time + seconds.seconds;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static float fixedDeltaTime = 0.02f;

		public static float timeScale = 1.0f;
	}

	/// <summary>
	/// Input as the host sets it; a Down or Up query is true only in the frame of the change.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static readonly HashSet<object> held = new HashSet<object>();

		static HashSet<object> heldBefore = new HashSet<object>();

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool down)
		{
			Set(buttonName, down);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			Set(key, down);
		}

		public static void SetMouseButton(int button, bool down)
		{
			Set(button, down);
		}

		static void Set(object control, bool down)
		{
			if (down)
			{
				held.Add(control);
			}
			else
			{
				held.Remove(control);
			}
		}

		internal static void EndFrame()
		{
			heldBefore = new HashSet<object>(held);
		}

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0.0f;
		}

		public static bool GetButton(string buttonName)
		{
			return held.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return Down(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return Up(buttonName);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Down(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return Down(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return Up(button);
		}

		static bool Down(object control)
		{
			return held.Contains(control) && !heldBefore.Contains(control);
		}

		static bool Up(object control)
		{
			return !held.Contains(control) && heldBefore.Contains(control);
		}
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static int loadedLevel { get; internal set; } = -1;

		/// <summary>
		/// Loads the scene the host registered for the level, at the end of the frame; called by
		/// the host between frames, at once.
		/// </summary>
		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index);
		}

		public static void Quit()
		{
			Engine.hasQuit = true;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			return ints.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public static class Screen
	{
		public static int width = 1280;

		public static int height = 720;
	}

	public static class Resources
	{
		/// <summary>
		/// Nothing is loaded from asset files here, so there is nothing to unload.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}
}
