// Stands in for the game engine's core: objects, game objects, components, coroutines and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);

		public static void Destroy(Object obj) => Engine.pendingDestroys.Add(obj);

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.Components().Where(type.IsInstanceOfType).ToArray();
			var result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, active = true;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)Add(typeof(Transform));
			Engine.objects.Add(this);
		}

		/// <summary>
		/// An asset: it and its children are never awoken, updated or found, and survive scene switches.
		/// </summary>
		public static GameObject CreatePrefab(string name) => new GameObject(name) { prefab = true };

		/// <summary>
		/// A tag that was never defined just gives null here, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.Live && g.tag == tag);

		public Transform transform { get; }

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal bool Live => !destroyed && activeInHierarchy && !transform.root.gameObject.prefab;

		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			// Turning an object off sends no OnDisable in this stub, unlike Unity; it only ends
			// coroutines whose owners are no longer live.
			if (!was && activeInHierarchy)
				Engine.Wake(Tree().SelectMany(g => g.components).ToList());
			else if (was && !activeInHierarchy)
				Engine.StopDeadCoroutines();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) == null)
					AddComponent(required.type);
			var component = Add(type);
			Engine.Wake(new List<Component> { component });
			return component;
		}

		internal Component Add(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, new object[0]);

		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, new[] { value });

		// This object and all below it.
		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		internal bool Live => !destroyed && gameObject.Live;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so setting it sends neither OnEnable nor OnDisable, whereas Unity's
		/// enabled property sends them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// Runs the routine to its first yield at once; the frames run the rest.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Step(coroutine);
			if (!coroutine.done)
				Engine.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	/// <summary>
	/// Position, rotation and scale; the world position is the parent's plus the local one.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		/// <summary>
		/// Stored as is and not combined with the parent's rotation, unlike Unity's world rotation.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// Unity also applies the parent's rotation and scale to the local position; here a
			// rotated or scaled parent still only adds its position.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		// Keeps the world position, as the engine does.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		internal Transform root => parentTransform == null ? this : parentTransform.root;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal float resumeAt;
	}

	/// <summary>
	/// Waits in scaled time, so a time scale of 0 holds it.
	/// </summary>
	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	/// <summary>
	/// The player loop, driven by the host and the tests.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Component> toWake = new List<Component>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool building;
		static int frameCount;

		/// <summary>
		/// Runs one frame; true when a scene was opened in it.
		/// </summary>
		public static bool Frame(float deltaTime)
		{
			int level = Application.pendingLevel;
			if (level >= 0)
			{
				Application.pendingLevel = -1;
				Open(level);
			}
			Time.unscaledTime += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			frameCount++;
			// Objects created in a Start also start.
			for (List<MonoBehaviour> starting; (starting = Behaviours().Where(b => b.awoken && !b.started && b.enabled).ToList()).Count > 0;)
			{
				foreach (var behaviour in starting)
				{
					if (behaviour.Live && !behaviour.started)
					{
						behaviour.started = true;
						Message(behaviour, "Start");
					}
				}
			}
			// Sent exactly once each frame here; Unity runs FixedUpdate zero or more times per
			// frame on its fixed timestep.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			foreach (var coroutine in coroutines.ToList())
				if (!coroutine.done && frameCount > coroutine.frame && Time.time >= coroutine.resumeAt)
					Step(coroutine);
			coroutines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			while (pendingDestroys.Count > 0)
			{
				var obj = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(obj);
			}
			Input.tapped = false;
			return level >= 0;
		}

		/// <summary>
		/// Sends OnApplicationPause(paused) to every active component that has it.
		/// </summary>
		public static void Pause(bool paused)
		{
			foreach (var behaviour in Behaviours().ToList())
				if (behaviour.Live && behaviour.awoken)
					Message(behaviour, "OnApplicationPause", paused);
		}

		/// <summary>
		/// Forgets everything, as in a new process.
		/// </summary>
		public static void Reset()
		{
			objects.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			toWake.Clear();
			building = false;
			frameCount = 0;
			Application.scenes.Clear();
			Application.pendingLevel = -1;
			Application.loadedLevel = 0;
			Application.loadedLevelName = null;
			Time.time = Time.deltaTime = Time.unscaledTime = 0;
			Time.timeScale = 1;
			Input.tapped = false;
			Input.mousePosition = Vector3.zero;
			Random.generator = new System.Random();
			PlayerPrefs.file = null;
			Social.Reset();
			Advertisements.Advertisement.ShowCount = 0;
			EasyAlert.Reset();
		}

		// Destroys the old scene and builds the new one; its objects wake after the build.
		static void Open(int level)
		{
			foreach (var obj in objects.Where(g => g.transform.parent == null && !g.prefab).ToList())
				DestroyNow(obj);
			Application.loadedLevel = level;
			Application.loadedLevelName = Application.scenes[level].name;
			building = true;
			Application.scenes[level].build();
			building = false;
			var built = toWake.ToList();
			toWake.Clear();
			Wake(built);
		}

		internal static IEnumerable<Component> Components() => objects.Where(g => g.Live).SelectMany(g => g.components).ToList();

		static IEnumerable<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>();

		static void Broadcast(string message)
		{
			foreach (var behaviour in Behaviours().ToList())
				if (behaviour.Live && behaviour.enabled && behaviour.started)
					Message(behaviour, message);
		}

		// Awake on the active ones not yet awoken, then OnEnable; during a scene build, after it.
		internal static void Wake(List<Component> components)
		{
			if (building)
			{
				toWake.AddRange(components);
				return;
			}
			var behaviours = components.OfType<MonoBehaviour>().Distinct().Where(b => b.Live).ToList();
			foreach (var behaviour in behaviours)
			{
				if (!behaviour.awoken && behaviour.Live)
				{
					behaviour.awoken = true;
					Message(behaviour, "Awake");
				}
			}
			foreach (var behaviour in behaviours)
				if (behaviour.Live && behaviour.enabled)
					Message(behaviour, "OnEnable");
		}

		internal static void StopDeadCoroutines()
		{
			foreach (var coroutine in coroutines)
				if (!coroutine.owner.Live)
					coroutine.done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject gameObject)
			{
				var tree = gameObject.Tree().ToList();
				// Only OnDestroy is sent, here and for a single component below; Unity sends
				// OnDisable first to enabled behaviours on active objects.
				foreach (var behaviour in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
					if (behaviour.awoken)
						Message(behaviour, "OnDestroy");
				foreach (var g in tree)
				{
					g.destroyed = true;
					g.components.ForEach(c => c.destroyed = true);
					objects.Remove(g);
				}
				gameObject.transform.parent?.children.Remove(gameObject.transform);
			}
			else if (obj is Component component)
			{
				if (component is MonoBehaviour behaviour && behaviour.awoken)
					Message(behaviour, "OnDestroy");
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
			else
				obj.destroyed = true;
			StopDeadCoroutines();
		}

		internal static void Step(Coroutine coroutine)
		{
			if (!coroutine.owner.Live)
			{
				coroutine.done = true;
				return;
			}
			try
			{
				coroutine.done = !coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				Log(e);
				coroutine.done = true;
			}
			if (coroutine.done)
				return;
			// null waits a frame, WaitForSeconds that much scaled time.
			coroutine.frame = frameCount;
			coroutine.resumeAt = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
		}

		internal static void SendMessage(GameObject target, string name, object[] args)
		{
			if (!target.Live)
				return;
			// A message no behaviour handles is dropped silently here; Unity's SendMessage logs an
			// error by default, since its default option requires a receiver.
			foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
			{
				var method = Method(behaviour.GetType(), name, args.Length);
				if (method != null)
					Call(behaviour, method, args);
				else if (args.Length == 1 && (method = Method(behaviour.GetType(), name, 0)) != null)
					Call(behaviour, method, new object[0]);
			}
		}

		static void Message(MonoBehaviour behaviour, string name, params object[] args)
		{
			var method = Method(behaviour.GetType(), name, args.Length);
			if (method != null)
				Call(behaviour, method, args);
		}

		// Public or not, on the type or a base type; calling it reaches the most derived override.
		static MethodInfo Method(Type type, string name, int argCount)
		{
			if (!methods.TryGetValue((type, name, argCount), out var method))
			{
				for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
				methods[(type, name, argCount)] = method;
			}
			return method;
		}

		// A method returning IEnumerator starts as a coroutine; an exception is logged and the frame goes on.
		static void Call(MonoBehaviour behaviour, MethodInfo method, object[] args)
		{
			try
			{
				if (method.Invoke(behaviour, args) is IEnumerator routine)
					behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
			}
		}

		static void Log(Exception e) => Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

		// Copies the whole tree; references inside it point at the copies, serializable plain
		// classes, arrays and lists are copied by value, other references are kept.
		internal static T Instantiate<T>(T original) where T : Object
		{
			var source = original is Component component ? component.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			var copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
			{
				CopyFields(pair.Key, pair.Value, map);
				if (pair.Value is Renderer renderer)
					renderer.material = new Material(renderer.material);
			}
			Wake(copy.Tree().SelectMany(g => g.components).ToList());
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var component in source.components.Where(c => !(c is Transform)))
				map[component] = copy.Add(component.GetType());
			foreach (Transform child in source.transform)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		// The public, serialized fields, as the engine copies them.
		static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
		{
			for (var t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var field in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (!field.IsDefined(typeof(NonSerializedAttribute)))
						field.SetValue(copy, CopyValue(field.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue(obj, out var mapped) ? mapped : obj;
			if (value is Array array)
			{
				var arrayCopy = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++)
					arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
				return arrayCopy;
			}
			var type = value?.GetType();
			if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			// A reference Unity would not serialize, such as a dictionary or an instance of a
			// class without Serializable, is shared with the original here; in Unity the copy
			// keeps the field's initial value.
			if (type == null || type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(object).Assembly)
				return value;
			var copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
