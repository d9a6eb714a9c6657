// Stand-in for the Unity engine (UnityEngine), which cannot run here. It is not the engine: it holds the
// scene's objects and components, runs their frame loop the way the engine does (Awake, Start, Update,
// coroutines, Invoke, the application's pause and quit messages) and keeps the values that the device
// would give (platform, network, keys, saved preferences). The class Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field: setting it keeps localPosition, so the world position moves with the new
		/// parent, whereas Unity's parent setter keeps the world position.
		/// </summary>
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// Scale is left out both ways, unlike Unity, which applies the parents' scale.
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate
	{
	}

	// The host's side of the engine: the scene load, the frame loop and the messages the device sends.
	public static class Engine
	{
		private class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public float wakeTime;
		}

		private class Call
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
		}

		private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		private static List<Routine> routines = new List<Routine>();
		private static List<Call> calls = new List<Call>();
		private static List<Action> answers = new List<Action>();
		private static bool loaded;

		public static bool quitting;					// the application has quit

		// A new run of the application, as a restart would be: every static value of the game and of
		// these stand-ins goes back to its start, as the engine's domain reload does.
		public static void Reset()
		{
			foreach (Type type in typeof(Engine).Assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
						field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
				if (type.TypeInitializer != null)
					unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
			}
		}

		// The scene has been built and filled: its objects wake in the order they were made.
		public static void Load()
		{
			loaded = true;
			// Awake goes to every behaviour, including those on inactive objects, whereas Unity
			// wakes an inactive object only when it is first activated.
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				Send(behaviour, "Awake");
		}

		// One frame: Start for the behaviours new to it, Update, coroutines and Invoke calls that are
		// due, then the device's answers that arrived meanwhile.
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Routine[] waiting = routines.ToArray();
			foreach (MonoBehaviour behaviour in Running())
			{
				if (started.Add(behaviour) && Send(behaviour, "Start") is IEnumerator steps)
					behaviour.StartCoroutine(steps);
			}
			foreach (MonoBehaviour behaviour in Running())
			{
				if (started.Contains(behaviour))
					Send(behaviour, "Update");
			}
			foreach (Routine routine in waiting)
			{
				// A routine whose object is inactive is skipped and resumes once the object is
				// active again, whereas Unity stops the coroutines of an object that is
				// deactivated.
				if (routines.Contains(routine) && routine.owner.gameObject.activeInHierarchy && Time.time >= routine.wakeTime && !Step(routine))
					routines.Remove(routine);
			}
			foreach (Call call in calls.ToArray())
			{
				if (Time.time >= call.time)
				{
					calls.Remove(call);
					Send(call.owner, call.name);
				}
			}
			Action[] arrived = answers.ToArray();
			answers.Clear();
			foreach (Action answer in arrived)
				answer();
			Input.keysUp.Clear();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				Send(behaviour, "OnApplicationPause", paused);
		}

		public static void ApplicationQuit()
		{
			quitting = true;
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				Send(behaviour, "OnApplicationQuit");
		}

		// An answer of the device, handed to the game at the end of the frame, as the engine does.
		internal static void Later(Action answer)
		{
			answers.Add(answer);
		}

		internal static void Add(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
				return;
			behaviours.Add(behaviour);
			if (loaded)
				Send(behaviour, "Awake");
		}

		internal static object Send(MonoBehaviour behaviour, string methodName, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			return method == null ? null : method.Invoke(behaviour, args);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps, string name)
		{
			Routine routine = new Routine { owner = owner, name = name, steps = steps };
			if (Step(routine))
				routines.Add(routine);
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && (name == null || r.name == name));
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time)
		{
			calls.Add(new Call { owner = owner, name = name, time = Time.time + time });
		}

		private static IEnumerable<MonoBehaviour> Running()
		{
			return behaviours.ToArray().Where(b => b.enabled && b.gameObject.activeInHierarchy);
		}

		// Runs a coroutine to its next yield; false once it has ended.
		private static bool Step(Routine routine)
		{
			if (!routine.steps.MoveNext())
				return false;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.wakeTime = wait == null ? 0.0f : Time.time + wait.seconds;
			return true;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0.0f, 0.0f, 0.0f);
		public static readonly Vector3 forward = new Vector3(0.0f, 0.0f, 1.0f);
		public static readonly Vector3 up = new Vector3(0.0f, 1.0f, 0.0f);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }

		public override string ToString()
		{
			return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")";
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Degrees about z, then x, then y, as the engine turns them.
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(y, 0.0f, 1.0f, 0.0f) * Axis(x, 1.0f, 0.0f, 0.0f) * Axis(z, 0.0f, 0.0f, 1.0f);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0.0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		private static Quaternion Axis(float degrees, float x, float y, float z)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	// The device the game runs on: the host sets it.
	public static class Application
	{
		/// <summary>
		/// Settable fields here; in Unity the platform and reachability are read-only values that
		/// come from the device.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;

		public static void Quit()
		{
			Engine.ApplicationQuit();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1.0f;
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();	// keys released this frame, set by the host

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		public static Queue<float> next = new Queue<float>();			// values a test draws next, in place of the generator's

		public static float Range(float min, float max)
		{
			// A queued value is returned as it is, even outside min and max, and the int overload
			// truncates it; Unity's Range always stays within its bounds.
			return next.Count > 0 ? next.Dequeue() : min + (float)random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return next.Count > 0 ? (int)next.Dequeue() : random.Next(min, max);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1.0f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public bool loop;
		public bool isPlaying;

		public void Play()
		{
			// Nothing ever sets isPlaying back to false, whereas Unity clears it when a clip that
			// does not loop has finished.
			isPlaying = true;
		}
	}

	public class AnimationClip : Object
	{
	}

	// Plays named clips; there is no pose to sample here.
	public class Animation : Behaviour
	{
		public string playing;							// the clip playing, or null
		public float time;

		public void Play()
		{
			// Plays a clip that is literally named "default", whereas Unity's Play() plays the
			// component's default clip.
			Play("default");
		}

		public void Play(string clip)
		{
			playing = clip;
		}

		public void Stop()
		{
			playing = null;
		}

		public void Rewind()
		{
			time = 0.0f;
		}

		/// <summary>
		/// Does nothing here; Unity's Sample applies the pose of the current state.
		/// </summary>
		public void Sample()
		{
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1.0f;
		public string state;							// the state playing
		public Dictionary<string, int> integers = new Dictionary<string, int>();

		public void Play(string stateName)
		{
			state = stateName;
		}

		public void SetInteger(string parameter, int value)
		{
			integers[parameter] = value;
		}
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void SetTexture(string property, Texture texture)
		{
			textures[property] = texture;
		}
	}

	public class MeshRenderer : Component
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class HideInInspector : Attribute
	{
	}

	// There is no Java machine here: the calls are recorded and printed.
	public class AndroidJavaObject
	{
		public static List<string> calls = new List<string>();
		private readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T GetStatic<T>(string field)
		{
			// Always returns a new object named after the field and cast to T: Unity reads the
			// Java field's value, and here a T other than AndroidJavaObject fails the cast.
			return (T)(object)new AndroidJavaObject(className + "." + field);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
			calls.Add(call);
			Debug.Log("Java: " + call);
		}

		public override string ToString()
		{
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	// Values in memory; Save writes them to one file in the folder the game runs in, read back at the
	// next start.
	public static class PlayerPrefs
	{
		public const string path = "PlayerPrefs.txt";
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			// int.Parse throws on a value saved by SetString that is not a number, whereas Unity
			// returns defaultValue for it.
			return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// Nothing reaches the file until Save is called, whereas Unity also writes the values when
		/// the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}
}

namespace UnityEngine.SceneManagement
{
}
