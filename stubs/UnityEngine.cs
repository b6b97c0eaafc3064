// Stand-in for the Unity engine (UnityEngine): not Unity, only the members that the scripts, the
// example host and the tests call, working the way Unity does for them. The host drives the player
// loop with Engine.Frame; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Takes effect at the end of the first frame that reaches t seconds of game time from now.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

		static bool Gone(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && Gone(this);
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType);
			component.owner = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.behaviours.Add(behaviour);
				Engine.Call(behaviour, "Awake");
			}
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Calls the method of that name, whatever its access, on every script of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(behaviour, methodName, value) != Engine.NoMethod;
			if (!received)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
		/// <summary>
		/// In this stub any tag string is accepted, and an unknown tag gives an empty array,
		/// whereas Unity throws a UnityException for a tag that is not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Runs the routine at once up to its first yield; the frames resume it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>
	/// The player loop, which Unity runs by itself and the host runs here one frame at a time.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly object NoMethod = new object();
		static int frame;

		/// <summary>
		/// Starts again from an empty world at time 0, as a new run of the program would.
		/// </summary>
		public static void Reset()
		{
			Clear();
			coroutines.Clear();
			destroys.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.pressed = false;
			SceneManager.Reset();
		}

		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			SceneManager.LoadPending();
			foreach (MonoBehaviour behaviour in behaviours.ToList())
				if (!behaviour.started && !behaviour.destroyed)
				{
					behaviour.started = true;
					if (Call(behaviour, "Start") is IEnumerator routine)
						behaviour.StartCoroutine(routine);
				}
			foreach (string method in new[] { "Update", "LateUpdate" })
				foreach (MonoBehaviour behaviour in behaviours.ToList())
					if (behaviour.started && !behaviour.destroyed)
						Call(behaviour, method);
			// Coroutines resume here only after LateUpdate has run for every script; Unity resumes
			// those waiting on null or WaitForSeconds after Update and before LateUpdate.
			foreach (Coroutine coroutine in coroutines.ToList())
				if (coroutine.owner.destroyed)
					coroutines.Remove(coroutine);
				else if (coroutine.frame < frame && Due(coroutine.routine.Current, coroutine.until))
					Step(coroutine);
			foreach (KeyValuePair<Object, float> due in destroys.ToList())
				if (due.Value <= Time.time)
				{
					destroys.Remove(due);
					Remove(due.Key);
				}
			Input.pressed = false;
		}

		static bool Due(object wait, float until) => wait is AsyncOperation operation ? operation.isDone : !(wait is WaitForSeconds) || Time.time >= until;

		internal static void Step(Coroutine coroutine)
		{
			if (!(Run(() => coroutine.routine.MoveNext()) is true))
			{
				coroutines.Remove(coroutine);
				return;
			}
			coroutine.frame = frame;
			if (coroutine.routine.Current is WaitForSeconds wait)
				coroutine.until = Time.time + wait.seconds;
		}

		/// <summary>
		/// Calls a script's method by name whatever its access, as Unity does for its messages.
		/// </summary>
		internal static object Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return NoMethod;
			return Run(() => method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value }));
		}

		// As in Unity, an exception in a script is logged and the frame goes on.
		static object Run(Func<object> call)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine((e.InnerException ?? e).ToString());
				return null;
			}
		}

		internal static void Clear()
		{
			foreach (GameObject o in objects.ToList())
				Remove(o);
		}

		static void Remove(Object o)
		{
			o.destroyed = true;
			if (o is MonoBehaviour behaviour)
				behaviours.Remove(behaviour);
			if (!(o is GameObject gameObject))
				return;
			objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform.children.ToList())
				Remove(child.gameObject);
			foreach (Component component in gameObject.components)
				Remove(component);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			// Setting the parent here keeps localPosition, so the world position moves with the
			// new parent; Unity's parent setter keeps the world position instead and recomputes
			// the local one.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform GetChild(int index) => children[index];

		// The setters serve objects without a parent, the only ones the scripts move or turn.
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.localScale, localPosition); }
			set { localPosition = value; }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = value; }
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>
		/// Turns about z, then x, then y, as Unity does.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float sin = (float)Math.Sin(half);
			return new Quaternion(ax * sin, ay * sin, az * sin, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		/// <summary>
		/// The shorter arc from a to b, with t clamped to 0..1.
		/// </summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			double wa = 1 - t, wb = t;
			if (dot < 0.9999f)
			{
				double angle = Math.Acos(dot);
				wa = Math.Sin((1 - t) * angle) / Math.Sin(angle);
				wb = Math.Sin(t * angle) / Math.Sin(angle);
			}
			return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;

		/// <summary>
		/// The new size holds at once in this stub, whereas Unity applies a resolution change only
		/// after the current frame has finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Input
	{
		internal static bool pressed;
		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// The host's part: the left button goes down at that screen pixel in the next frame.
		/// </summary>
		public static void Press(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			pressed = true;
		}

		/// <summary>
		/// Only button 0 can ever read as pressed here, so the right and middle buttons always give
		/// false, unlike Unity, which reports each button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
	}

	public class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize = 5;

		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		// Orthographic only: the screen centre is the camera's position, a pixel 2 x size / height units.
		float unit => 2 * orthographicSize / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x - Screen.width / 2f) * unit, centre.y + (point.y - Screen.height / 2f) * unit, centre.z + point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3((point.x - centre.x) / unit + Screen.width / 2f, (point.y - centre.y) / unit + Screen.height / 2f, point.z - centre.z);
		}
	}

	public class Collider2D : Component
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>
		/// The zero-length cast the scripts use: the first box, its size times the object's scale
		/// about its position, that holds the point. Layer 2 is Unity's Ignore Raycast.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (GameObject o in Engine.objects)
			{
				BoxCollider2D box = o.GetComponent<BoxCollider2D>();
				Vector3 centre = o.transform.position, scale = o.transform.localScale;
				if (box != null && o.layer != 2 && Math.Abs(origin.x - centre.x) * 2 <= box.size.x * Math.Abs(scale.x) && Math.Abs(origin.y - centre.y) * 2 <= box.size.y * Math.Abs(scale.y))
					return new RaycastHit2D { collider = box };
			}
			return new RaycastHit2D();
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Material material;
		public string sortingLayerName = "Default";
	}

	public static class Resources
	{
		/// <summary>
		/// One asset per file in Assets/Resources/path beside the program, named by the file's name.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object, new()
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		}
	}

	/// <summary>
	/// Kept in one file beside the program; Save writes it and the next run reads it back.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static readonly Dictionary<string, object> prefs = Load();

		static Dictionary<string, object> Load()
		{
			Dictionary<string, object> loaded = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (string[] entry in File.ReadAllLines(file).Select(line => line.Split('\t', 3)))
					loaded[entry[0]] = entry[1] == "int" ? int.Parse(entry[2], CultureInfo.InvariantCulture) : entry[1] == "float" ? float.Parse(entry[2], CultureInfo.InvariantCulture) : (object)entry[2];
			return loaded;
		}

		public static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		public static void DeleteAll() => prefs.Clear();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static int GetInt(string key) => prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
		public static float GetFloat(string key) => prefs.TryGetValue(key, out object value) && value is float f ? f : 0;
		public static string GetString(string key) => prefs.TryGetValue(key, out object value) && value is string s ? s : string.Empty;
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored here, so AddComponent adds nothing extra, whereas Unity
		/// adds the required component, if missing, when the script is added.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
