// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which is not rebuilt here: only the
// members that the game's scripts, the other stand-ins and the example call. Engine.Frame runs one
// frame as the player would; sounds, animations and opened pages are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class HideInInspector : Attribute {}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes here, whereas Unity would also call OnEnable or OnDisable on the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		/// <summary>
		/// Unity throws for a tag that is not defined in the project. This stub just gives null, as
		/// it also does when no active object carries the tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal readonly List<Coroutine> running = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { routine = routine };
			running.Add(c);
			c.Step(0);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { running.RemoveAll(c => c.routine == routine); }
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal float wait;
		internal bool done;

		// Resumes the routine once its WaitForSeconds has run out in scaled time.
		internal void Step(float deltaTime) {
			wait -= deltaTime;
			if (wait > 0 || done) return;
			done = !routine.MoveNext();
			WaitForSeconds w = done ? null : routine.Current as WaitForSeconds;
			wait = w == null ? 0 : w.seconds;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The player loop: the host builds each scene through Build and calls Frame for every frame.
	/// </summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static Action<string> Build;
		internal static string pending;

		// The scene's objects go; PlayerPrefs and static fields stay.
		public static void Load(string scene) {
			objects.Clear();
			pending = null;
			Application.loadedLevelName = scene;
			Build(scene);
		}

		public static void Frame(float seconds) {
			Time.frameTime = seconds;
			// Awake waits for the next frame here, whereas Unity runs it as soon as a script is
			// added to an active object, before AddComponent returns.
			foreach (MonoBehaviour b in Live().Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
			foreach (MonoBehaviour b in Live().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Live().Where(b => b.started)) Call(b, "Update");
			foreach (MonoBehaviour b in Live()) {
				foreach (Coroutine c in b.running.ToArray()) c.Step(Time.deltaTime);
				b.running.RemoveAll(c => c.done);
			}
			foreach (MonoBehaviour b in Live().Where(b => b.started)) Call(b, "LateUpdate");
			if (pending != null) Load(pending);
		}

		static List<MonoBehaviour> Live() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
		}

		static void Call(MonoBehaviour b, string method) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A script's exception leaves Frame with its own type and stack, whereas Unity logs it
			// and carries on with the frame.
			try { if (m != null && b.gameObject.activeInHierarchy && b.enabled) m.Invoke(b, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	public static class Time {
		public static float timeScale = 1;
		internal static float frameTime;
		public static float deltaTime { get { return frameTime * timeScale; } }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// The values stay in memory for one run only, whereas Unity's PlayerPrefs are saved to
		/// storage that outlasts the process.
		/// </summary>
		public static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public enum RuntimePlatform { Android }
	public enum KeyCode { Home, Escape, Menu }
	public enum TouchPhase { Began, Ended }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// Input as the host sets it for a frame.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseButtonUp;
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}

	public static class Application {
		// The stand-in plays as the Android player.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName;
		public static void LoadLevel(string name) { Engine.pending = name; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				GameObject o = GameObject.FindWithTag("MainCamera");
				return o == null ? null : o.GetComponent<Camera>();
			}
		}
		// A screen point is the world x, y.
		public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position }; }
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collider : Component {}

	public static class Physics {
		// Hits the active object with a Collider whose position lies within a unit box around the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit { collider = Engine.objects
				.Where(o => o.activeInHierarchy && Math.Abs(o.transform.position.x - ray.origin.x) <= 0.5f && Math.Abs(o.transform.position.y - ray.origin.y) <= 0.5f)
				.Select(o => o.GetComponent<Collider>()).FirstOrDefault(c => c != null) };
			return hit.collider != null;
		}
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		// Kept as Euler angles; a parent's rotation is not added in.
		public Quaternion localRotation;

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Vector3 forward {
			get {
				double pitch = localRotation.x * Math.PI / 180, yaw = localRotation.y * Math.PI / 180;
				return new Vector3((float)(Math.Cos(pitch) * Math.Sin(yaw)), (float)-Math.Sin(pitch), (float)(Math.Cos(pitch) * Math.Cos(yaw)));
			}
		}
	}

	public struct Vector2 {
		public float x, y;
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z;
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { x = x, y = y, z = z }; }
	}

	public class AudioClip : Object {}
	public enum AudioRolloffMode { Logarithmic, Linear }

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public AudioRolloffMode rolloffMode;
		public void Play() { Console.WriteLine(gameObject.name + " plays " + clip?.name); }
		public void Stop() { Console.WriteLine(gameObject.name + " stops " + clip?.name); }
		public void PlayOneShot(AudioClip shot) { Console.WriteLine(gameObject.name + " plays " + shot?.name + " once"); }
	}

	public class Animation : Behaviour {
		public void Play(string animation) { Console.WriteLine(gameObject.name + " animates " + animation); }
	}

	public class TextMesh : Component {
		public string text;
	}

	public class Sprite : Object {}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	/// <summary>
	/// Only the flag is kept, so nothing moves or falls under physics here, unlike a non-kinematic
	/// Rigidbody in Unity.
	/// </summary>
	public class Rigidbody : Component {
		public bool isKinematic;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources {
		// A Sprite when <path>.png ships in the build's Resources folder, else null.
		public static Object Load(string path, Type type) {
			bool found = type == typeof(Sprite) && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
			return found ? new Sprite { name = Path.GetFileName(path) } : null;
		}
	}
}

namespace UnityEngine.UI {

	/// <summary>
	/// Unity's Text is a MonoBehaviour, but this one is a plain Component with no enabled flag.
	/// </summary>
	public class Text : Component {
		public string text;
	}
}
