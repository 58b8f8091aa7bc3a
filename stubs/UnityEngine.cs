// Stand-in for the game engine (UnityEngine), which these machines lack: only the members that the
// game's scripts, the example and the tests call. It draws nothing, plays no sound and has no
// physics beyond raycasts against axis-aligned boxes. Engine is the stand-in's own call for the host
// that plays the engine's part: it steps frames and builds a level when one is loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>();
		static List<(MonoBehaviour owner, IEnumerator body, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static List<(Object target, float at)> destroys = new List<(Object, float)>();
		// Builds level n's objects once Application.LoadLevel(n) has cleared the old ones.
		public static Action<int> levelLoader;

		public static void Reset() {
			scene.ToList().ForEach(Kill);
			routines.Clear(); destroys.Clear();
			Time.time = Time.timeSinceLevelLoad = 0; Time.timeScale = 1;
			Input.mouseHeld = Input.wasHeld = false; Input.touches = new Touch[0];
		}

		// One frame: Awake and OnEnable once per new component, Start before its first Update, then
		// Update, LateUpdate, coroutines and timed destroys.
		public static void Frame(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			// Awake and OnEnable run here, in the first frame after AddComponent, unlike Unity,
			// which calls them inside AddComponent on an active object.
			foreach (var b in Live(false)) if (!b.awoken) { b.awoken = true; b.Call("Awake"); if (b.enabled) b.Call("OnEnable"); }
			foreach (var b in Live(true)) if (!b.started) { b.started = true; b.Call("Start"); }
			foreach (var b in Live(true)) b.Call("Update");
			foreach (var b in Live(true)) b.Call("LateUpdate");
			// Coroutines resume here after LateUpdate, unlike Unity, which resumes them after
			// Update and before LateUpdate.
			foreach (var r in routines.ToList()) {
				if (!r.owner) routines.Remove(r);
				else if (Time.time >= r.until) { routines.Remove(r); Resume(r.owner, r.body); }
			}
			foreach (var d in destroys.ToList()) if (Time.time >= d.at) { destroys.Remove(d); Kill(d.target); }
			Input.wasHeld = Input.mouseHeld;
		}

		static IEnumerable<MonoBehaviour> Live(bool enabledOnly) {
			return scene.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>()
				.Where(b => b && b.gameObject && b.gameObject.activeInHierarchy && (!enabledOnly || b.enabled));
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator body) {
			if (body.MoveNext())
				routines.Add((owner, body, Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0)));
		}

		internal static void Later(Object target, float seconds) { destroys.Add((target, Time.time + seconds)); }

		internal static void Kill(Object target) {
			target.destroyed = true;
			if (target is Component c) { c.gameObject.components.Remove(c); return; }
			var g = (GameObject)target;
			scene.Remove(g);
			g.components.ForEach(k => k.destroyed = true);
			foreach (var child in scene.Where(o => o.transform.parent == g.transform).ToList()) Kill(child);
		}
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }
		/// <summary>
		/// Removes the object at once in this stub, unlike Unity, which destroys it after the
		/// current Update loop.
		/// </summary>
		public static void Destroy(Object o) { Engine.Kill(o); }
		public static void Destroy(Object o, float seconds) { Engine.Later(o, seconds); }
		public static void DontDestroyOnLoad(Object o) { ((o as Component)?.gameObject ?? (GameObject)o).kept = true; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true, kept;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool keptOnLoad { get { return kept || (transform.parent != null && transform.parent.gameObject.keptOnLoad); } }
		/// <summary>
		/// Only sets the flag: no OnEnable or OnDisable runs here, unlike Unity, which calls them
		/// on the object's enabled behaviours.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// "Root/child" matches an active object named child whose parent is named Root.
		public static GameObject Find(string path) {
			return Engine.scene.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, path.Split('/')));
		}
		static bool Matches(Transform t, string[] names) {
			for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != names[i]) return false;
			return true;
		}
		/// <summary>
		/// An undefined tag just finds nothing here, unlike Unity, which throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A method that no behaviour has is silently skipped here, unlike Unity, which by default
		/// logs an error when no receiver is found.
		/// </summary>
		public void SendMessage(string method, object value = null) {
			foreach (var b in components.OfType<Behaviour>().ToList()) b.Call(method, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Camera camera { get { return gameObject.camera; } }
		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
	}

	public class Behaviour : Component {
		bool on = true;
		internal bool awoken, started;
		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (awoken && gameObject.activeInHierarchy) Call(value ? "OnEnable" : "OnDisable");
			}
		}
		internal object Call(string method, object value = null) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			var p = m.GetParameters();
			object[] args = p.Length == 0 ? null
				: new[] { value == null || p[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p[0].ParameterType) };
			return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class MonoBehaviour : Behaviour {
		// Runs the coroutine to its first yield at once; the frame loop resumes it.
		public void StartCoroutine(string method, object value) { Engine.Resume(this, (IEnumerator)Call(method, value)); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		/// <summary>
		/// A bare field: setting it keeps localPosition, so the world position moves, unlike
		/// Unity's parent setter, which keeps the world position.
		/// </summary>
		public Transform parent;
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position); }
		}
		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : parent.rotation.Inverse() * value; }
		}
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		// Degrees about z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) { return Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z); }
		static Quaternion Turn(float ax, float ay, float az, float degrees) {
			double h = degrees * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}
		internal Quaternion Inverse() { return new Quaternion(-x, -y, -z, w); }
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * q.Inverse();
			return new Vector3(r.x, r.y, r.z);
		}
		public Vector3 eulerAngles {
			get {
				return new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
					Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
					Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
		}
		static float Degrees(double radians) { return (float)((radians * 180 / Math.PI + 360) % 360); }
	}

	public struct Color {
		public float r, g, b, a;
		public static Color red { get { return new Color { r = 1, a = 1 }; } }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
	}

	// A box of the given size centred on its object's position, axis-aligned.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity); }
		// The nearest active box along the ray; a ray that starts inside a box does not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (var c in Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>())) {
				Vector3 p = c.transform.position;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					float o = Axis(origin, i), d = Axis(direction, i), lo = Axis(p, i) - Axis(c.size, i) / 2, hi = lo + Axis(c.size, i);
					if (d == 0) { if (o < lo || o > hi) far = float.NegativeInfinity; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near >= 0 && near <= far && near <= best) { best = near; hit.collider = c; }
			}
			return hit.collider != null;
		}
		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}

	// Plain orthographic camera, one world unit a pixel: screen (x, y) lies at world (camera x + x,
	// camera y + y), and a screen point's z is its depth from the camera.
	public class Camera : Behaviour {
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p - transform.position; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p + transform.position; }
	}

	// Set by the host each frame; mouse button Down and Up come from the change since the last frame.
	public static class Input {
		public static Vector3 mousePosition, acceleration;
		public static bool mouseHeld;
		internal static bool wasHeld;
		public static Touch[] touches = new Touch[0];
		/// <summary>
		/// The button number is ignored, so every button reports the one held state, unlike Unity,
		/// which tracks each button.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return mouseHeld && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return !mouseHeld && wasHeld; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public static class Time {
		public static float time, deltaTime, timeSinceLevelLoad, timeScale = 1;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
		public static int loadedLevel;
		// Clears every object not kept by DontDestroyOnLoad; the host then builds level n.
		public static void LoadLevel(int n) {
			loadedLevel = n;
			// Clears and rebuilds within this call, unlike Unity, which completes the load in a
			// later frame.
			foreach (var g in Engine.scene.ToList()) if (!g.keptOnLoad) Engine.Kill(g);
			Time.timeSinceLevelLoad = 0;
			Engine.levelLoader?.Invoke(n);
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory only and lost when the process ends, unlike Unity, which stores them
		/// between runs.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	// Loads the file under Resources/ beside the running program whose path without extension is path.
	public static class Resources {
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length == 0) return null;
			var o = (Object)Activator.CreateInstance(type);
			o.name = Path.GetFileName(path);
			return o;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 centerOfMass;
		public RigidbodyInterpolation interpolation;
		public bool isKinematic;
	}

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	// Values only: no wheel physics.
	public class WheelCollider : Component {
		public float steerAngle, motorTorque, brakeTorque, rpm;
	}

	public struct WheelHit { }

	public class Collision {
		public GameObject gameObject;
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Plays nothing; keeps a record of the one-shot clips asked for.
	public class AudioSource : Component {
		public AudioClip clip;
		public bool playOnAwake = true, loop;
		public AudioRolloffMode rolloffMode;
		public float volume = 1, pitch = 1;
		public List<AudioClip> played = new List<AudioClip>();
		bool playing;
		float startAt;
		public bool isPlaying { get { return playing && Time.time >= startAt; } }
		public void PlayDelayed(float seconds) { playing = true; startAt = Time.time + seconds; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public class AnimationState {
		public float speed = 1, time, length;
	}

	// Clip states by name, made on first use; Play() plays the first of them.
	public class Animation : Component {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		public AnimationState this[string name] {
			get {
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}
		public void Play() { playing = states.Keys.FirstOrDefault(); }
		public void Play(string name) { playing = name; }
		/// <summary>
		/// A clip stays playing here until another Play, unlike Unity, where it stops at the end of
		/// a non-looping clip.
		/// </summary>
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Texture2D : Object { }

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}
}
