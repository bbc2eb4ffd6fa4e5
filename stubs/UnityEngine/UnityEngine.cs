// A stand-in for the Unity engine, not the engine: only what the game's scripts and its start call.
// No rendering, sound, collision or physics engine; the host reports contacts and runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		public static void Destroy (Object obj, float t = 0) {
			Scene.doomed.Add ((obj, Time.time + t));
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy ((GameObject)original);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Components are copied with MemberwiseClone, so a field of a copied script that points
		/// into the original's hierarchy still points there. Unity's Instantiate redirects such
		/// references to the matching copies.
		/// </summary>
		static GameObject Copy (GameObject original) {
			GameObject copy = new GameObject (original.name);
			copy.tag = original.tag;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component component in original.components.Skip (1))
				copy.components.Add (component.CopyTo (copy));
			foreach (Transform child in original.transform.children)
				Copy (child.gameObject).transform.SetParent (copy.transform, false);
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Scene.roots.Add (this);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// A message that no component has a method for is dropped silently here; Unity's
		/// SendMessage logs an error by default when it finds no receiver.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToList ())
				behaviour.Call (methodName, value);
		}

		public static GameObject Find (string name) {
			GameObject found = null;
			IEnumerable<GameObject> among = name.Contains ("/") ? Scene.roots : Scene.All ();
			foreach (string part in name.Split ('/')) {
				found = among.FirstOrDefault (g => g.name == part);
				if (found == null)
					return null;
				among = found.transform.children.Select (t => t.gameObject);
			}
			return found;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal Component CopyTo (GameObject owner) {
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		/// <summary>
		/// Adds the parent's position only and ignores the parent's rotation and scale, which Unity
		/// applies.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value, true); }
		}

		public void SetParent (Transform parent, bool worldPositionStays) {
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			Scene.roots.Remove (gameObject);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add (this);
			else
				Scene.roots.Add (gameObject);
			if (worldPositionStays)
				position = world;
		}

		public Transform GetChild (int index) {
			return children [index];
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke (string methodName, float time) {
			StartCoroutine (Later (methodName, time));
		}

		IEnumerator Later (string methodName, float time) {
			yield return new WaitForSeconds (time);
			Call (methodName);
		}

		public void StartCoroutine (IEnumerator routine) {
			Scene.Resume (this, routine);
		}

		internal void Call (string methodName, params object[] args) {
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke (this, method.GetParameters ().Length == 0 ? null : args);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Bodies here have no gravity and no collisions, whereas a Unity body falls with gravity scale
	/// 1 by default.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;

		// Unity's default force mode: velocity += force / mass * the fixed step, with mass 1.
		public void AddForce (Vector2 force) {
			velocity = new Vector2 (velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
		}
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public struct Quaternion {
		public static Quaternion identity {
			get { return new Quaternion (); }
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return a + (b - a) * System.Math.Clamp (t, 0f, 1f);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color (1, 1, 1); }
		}

		public static Color Lerp (Color a, Color b, float t) {
			t = System.Math.Clamp (t, 0f, 1f);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Input {
		// Set by the host each frame: the keys held, and those pressed on this frame ("mouse 0" for a button).
		public static HashSet<string> held = new HashSet<string> (), pressed = new HashSet<string> ();

		public static bool GetKey (string name) {
			return held.Contains (name);
		}

		public static bool GetKeyDown (string name) {
			return pressed.Contains (name);
		}

		public static bool GetMouseButtonDown (int button) {
			return GetKeyDown ("mouse " + button);
		}
	}

	public static class Random {
		static System.Random source = new System.Random ();

		/// <summary>
		/// Draws come from System.Random, so a given seed yields other numbers than Unity's
		/// generator would.
		/// </summary>
		public static void InitState (int seed) {
			source = new System.Random (seed);
		}

		public static int Range (int min, int max) {
			return source.Next (min, max);
		}
	}

	public static class Application {
		public static void LoadLevel (int index) {
			Scene.level = index;
		}
	}

	// The stand-in's own part, for the host: the scene, its frames, and the contacts that the host reports.
	public static class Scene {
		public static List<GameObject> roots = new List<GameObject> ();
		public static List<System.Action> contacts = new List<System.Action> ();
		public static System.Action<int> loader;
		internal static int level = -1;
		internal static List<(Object obj, float due)> doomed = new List<(Object, float)> ();
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> waiting = new List<(MonoBehaviour, IEnumerator, float)> ();

		public static List<GameObject> All () {
			return roots.SelectMany (Tree).ToList ();
		}

		static IEnumerable<GameObject> Tree (GameObject obj) {
			return obj.transform.children.SelectMany (t => Tree (t.gameObject)).Prepend (obj);
		}

		static List<T> Components<T> () {
			return All ().SelectMany (g => g.components.OfType<T> ()).ToList ();
		}

		// Keeps an object and its children out of the scene, as a prefab.
		public static void Prefab (GameObject obj) {
			roots.Remove (obj);
		}

		// Clears the scene (statics stay) and has the host build the level.
		public static void Load (int index) {
			roots.Clear ();
			contacts.Clear ();
			doomed.Clear ();
			waiting.Clear ();
			level = -1;
			loader (index);
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				waiting.Add ((owner, routine, Time.time + (wait == null ? 0 : wait.seconds)));
			}
		}

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			// Start and Update below run whether or not enabled is set; Unity calls neither on a
			// disabled behaviour.
			foreach (MonoBehaviour behaviour in Components<MonoBehaviour> ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					behaviour.Call ("Start");
				}
			}
			foreach (Rigidbody2D body in Components<Rigidbody2D> ())
				body.transform.position += (Vector3)body.velocity * deltaTime;
			foreach (System.Action contact in contacts.ToList ())
				contact ();
			contacts.Clear ();
			foreach (MonoBehaviour behaviour in Components<MonoBehaviour> ()) {
				if (behaviour.started)
					behaviour.Call ("Update");
			}
			foreach (var wait in waiting.ToList ()) {
				if (wait.due <= Time.time && waiting.Remove (wait) && Alive (wait.owner))
					Resume (wait.owner, wait.routine);
			}
			foreach (var doom in doomed.ToList ()) {
				if (doom.due <= Time.time && doomed.Remove (doom))
					Remove (doom.obj);
			}
			if (level >= 0)
				Load (level);
		}

		static bool Alive (Component component) {
			return component.gameObject.components.Contains (component) && All ().Contains (component.gameObject);
		}

		static void Remove (Object obj) {
			Component component = obj as Component;
			if (component != null)
				component.gameObject.components.Remove (component);
			GameObject gameObject = obj as GameObject;
			if (gameObject != null) {
				gameObject.transform.SetParent (null, true);
				roots.Remove (gameObject);
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Text : Behaviour {
		public string text;
	}
}
