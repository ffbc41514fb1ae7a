// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the members this project calls,
// plus Engine, which plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1);
		public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x + 0f, y + 0f, z + 0f); }
	}

	public static class Debug
	{
		/// <summary>
		/// Prints to standard output through Console, where the tests capture it; Unity writes to
		/// its own console and log instead.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Mathf
	{
		// A damped approach: most of the way to target after smoothTime seconds.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float next = target + (current - target) * (float)Math.Exp(-4f * Time.deltaTime / smoothTime);
			// The incoming currentVelocity is never read here, only overwritten, unlike Unity's
			// SmoothDamp, which uses it to carry speed from one call to the next.
			currentVelocity = (next - current) / Time.deltaTime;
			return next;
		}
	}

	public class Object
	{
		public virtual string name { get; set; }

		// Clones the original's GameObject with copies of its components, as a root of the scene.
		public static T Instantiate<T>(T original) where T : Component
		{
			// Only the components of this one object are copied, not its children, unlike Unity,
			// which clones the whole hierarchy.
			GameObject source = original.gameObject, copy = new GameObject(source.name + "(Clone)");
			foreach (Component component in source.components)
			{
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.components.ForEach(component => component.Message("Awake", null));
			return (T)copy.components[source.components.IndexOf(original)];
		}

		public static void Destroy(GameObject obj)
		{
			// Takes effect at once and only unparents the object and drops it from the roots;
			// Unity destroys the object with its children at the end of the frame.
			obj.transform.parent = null;
			Engine.roots.Remove(obj);
		}

		public static void DestroyImmediate(GameObject obj) { Destroy(obj); }
		public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }
	}

	public class ScriptableObject : Object { }

	public sealed class GameObject : Object
	{
		public readonly Transform transform;
		internal readonly List<Component> components = new();
		internal bool kept;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.roots.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			component.Message("Awake", null);
			return component;
		}

		/// <summary>
		/// The Transform is not kept in components, so GetComponent&lt;Transform&gt; gives null
		/// here, unlike Unity, which returns the object's Transform.
		/// </summary>
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Send(transform, false, methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Send(transform, true, methodName, value, options);
		}

		// Calls the method on each MonoBehaviour of the object, and of each parent upwards.
		private static void Send(Transform t, bool upwards, string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			for (; t != null; t = upwards ? t.parent : null)
				foreach (MonoBehaviour behaviour in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
					found |= behaviour.Message(methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver");
		}

		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Calls the named method, public or private, with value when it takes one; false when there is none.
		internal bool Message(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, Members);
			if (method != null)
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return method != null;
		}
	}

	public class Transform : Component
	{
		private readonly List<Transform> children = new();
		private Transform parentTransform;
		public Vector3 localPosition, localScale;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				else Engine.roots.Remove(gameObject);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				else Engine.roots.Add(gameObject);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class MonoBehaviour : Component
	{
		// Runs the named IEnumerator method up to its first yield; Engine.Frame steps it on.
		public void StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, Members).Invoke(this, null);
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
		}
	}

	public class AsyncOperation
	{
		internal Action build;
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>
		/// Always true in this stub; Unity gives false outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Engine.scenes.FindIndex(s => s.name == name)); }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation load = new AsyncOperation { build = Engine.scenes[index].build };
			Engine.loads.Add(load);
			return load;
		}
	}

	// Unity's field rules: public fields and [SerializeField] ones, no properties.
	public static class JsonUtility
	{
		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			return type.GetFields(Component.Members).Where(field => field.IsPublic || field.IsDefined(typeof(SerializeField)));
		}

		public static string ToJson(object obj) { return JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(field => field.Name, field => field.GetValue(obj))); }

		public static T FromJson<T>(string json)
		{
			T obj = Activator.CreateInstance<T>();
			JsonElement data = JsonDocument.Parse(json).RootElement;
			foreach (FieldInfo field in Fields(typeof(T)))
				if (data.TryGetProperty(field.Name, out JsonElement value)) field.SetValue(obj, value.Deserialize(field.FieldType));
			return obj;
		}
	}

	// The engine's own part: the scenes in build order, the root objects of the scene and the frame loop.
	public static class Engine
	{
		public static readonly List<(string name, Action build)> scenes = new();
		public static readonly List<GameObject> roots = new();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
		private static readonly HashSet<MonoBehaviour> started = new();
		internal static readonly List<AsyncOperation> loads = new();

		// A prefab asset: its object leaves the scene, so no frame runs it and no load destroys it.
		public static T Prefab<T>(T component) where T : Component
		{
			roots.Remove(component.gameObject);
			return component;
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> running = new List<MonoBehaviour>();
			roots.ToList().ForEach(root => Collect(root.transform, running));
			foreach (MonoBehaviour behaviour in running)
			{
				if (started.Add(behaviour)) behaviour.Message("Start", null);
				behaviour.Message("Update", null);
			}
			foreach (var coroutine in coroutines.ToArray())
			{
				AsyncOperation wait = coroutine.routine.Current as AsyncOperation;
				if (running.Contains(coroutine.owner) && (wait == null || wait.isDone) && !coroutine.routine.MoveNext())
					coroutines.Remove(coroutine);
			}
			// A load rises to 0.9 and is held there until its scene may be activated.
			foreach (AsyncOperation load in loads.ToArray())
			{
				load.progress = Math.Min(0.9f, load.progress + 0.1f);
				if (load.progress < 0.9f || !load.allowSceneActivation) continue;
				roots.Where(root => !root.kept).ToList().ForEach(Object.Destroy);
				loads.Remove(load);
				load.build();
				load.progress = 1;
				load.isDone = true;
			}
		}

		private static void Collect(Transform t, List<MonoBehaviour> running)
		{
			if (!t.gameObject.activeSelf) return;
			running.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
			foreach (Transform child in t)
				Collect(child, running);
		}
	}
}
