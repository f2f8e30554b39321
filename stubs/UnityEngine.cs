// Stand-in for the Unity engine (UnityEngine): only what the game's scripts and the host in example/
// call. Engine is the host's side of it: the scene builders, the running scene and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal virtual bool Gone => destroyed;
		public static implicit operator bool (Object o) => o != null && !o.Gone;

		/// <summary>
		/// Copies a GameObject, its components and their public fields; a field that points at the
		/// original or one of its components points at the copy's, and each Renderer gets its own Material.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject (source.name + "(Clone)") { tag = source.tag };
			var map = new Dictionary<object, object> { [source] = copy, [source.transform] = copy.transform };
			foreach (var c in source.components.Skip (1)) {
				map[c] = copy.Add ((Component)Activator.CreateInstance (c.GetType ()));
			}
			foreach (var c in source.components.Skip (1)) {
				foreach (var f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
					var v = f.GetValue (c);
					f.SetValue (map[c], v is Material m ? new Material { color = m.color } : v != null && map.TryGetValue (v, out var mapped) ? mapped : v);
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Removes the object at the end of the frame, with no OnCollisionExit for its contacts.
		/// </summary>
		public static void Destroy (Object obj)
		{
			Engine.doomed.Add (obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool started;
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Showing an object sends OnEnable to it and to each of its children that it shows.
		/// </summary>
		public void SetActive (bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was || !activeInHierarchy) {
				return;
			}
			foreach (var o in Engine.objects.ToList ()) {
				for (var t = o.transform; t != null; t = t.parent) {
					if (t == transform) {
						o.Send ("OnEnable", null);
						break;
					}
				}
			}
		}
		public T AddComponent<T> () where T : Component, new()
		{
			return (T)Add (new T ());
		}
		internal Component Add (Component c)
		{
			c.gameObject = this;
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}
		public void SendMessage (string method, SendMessageOptions options)
		{
			Send (method, null);
		}
		public void SendMessage (string method, object value, SendMessageOptions options)
		{
			Send (method, value);
		}
		/// <summary>
		/// Calls the method, public or private, on each component that has it, if the object is shown.
		/// </summary>
		internal void Send (string method, object value)
		{
			if (!activeInHierarchy) {
				return;
			}
			foreach (var c in components.ToList ()) {
				var m = c.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				m?.Invoke (c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new[] { value }, null);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		internal override bool Gone => gameObject.destroyed;
	}

	public class MonoBehaviour : Component
	{
		internal List<IEnumerator> routines = new List<IEnumerator> ();
		/// <summary>
		/// Runs the routine to its first yield now and the rest on later frames.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ()) {
				routines.Add (routine);
			}
		}
	}

	/// <summary>
	/// Positions are world positions; the parent only hides its children with it.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Vector3 eulerAngles => rotation.eulerAngles;
		public void LookAt (Transform target)
		{
			rotation = Quaternion.LookRotation (target.position - position);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		/// <summary>
		/// Lands exactly on target once it is within one step.
		/// </summary>
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = (target - current).magnitude;
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}
		public override bool Equals (object other) => other is Vector3 v && v.x == x && v.y == y && v.z == z;
		public override int GetHashCode () => HashCode.Combine (x, y, z);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		static Quaternion Axis (float degrees, float x, float y, float z)
		{
			float half = degrees * MathF.PI / 360;
			return new Quaternion (x * MathF.Sin (half), y * MathF.Sin (half), z * MathF.Sin (half), MathF.Cos (half));
		}
		/// <summary>
		/// Rotates z degrees about z, then x about x, then y about y.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) => Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1);
		/// <summary>
		/// Faces forward with y up; a zero vector gives identity.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward)
		{
			if (forward.magnitude == 0) {
				return identity;
			}
			float flat = MathF.Sqrt (forward.x * forward.x + forward.z * forward.z);
			return Euler (-MathF.Atan2 (forward.y, flat) * 180 / MathF.PI, MathF.Atan2 (forward.x, forward.z) * 180 / MathF.PI, 0);
		}
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp (t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0 ? -1 : 1, wa = 1 - t, wb = t;
			float angle = MathF.Acos (Math.Min (dot * sign, 1));
			if (angle > 0.001f) {
				wa = MathF.Sin (wa * angle) / MathF.Sin (angle);
				wb = MathF.Sin (t * angle) / MathF.Sin (angle);
			}
			wb *= sign;
			var q = new Quaternion (wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
			float length = MathF.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / length, q.y / length, q.z / length, q.w / length);
		}
		/// <summary>
		/// The x, y and z angles that Euler turns back into this rotation, each from 0 to 360.
		/// </summary>
		public Vector3 eulerAngles => new Vector3 (
			Degrees (MathF.Asin (Math.Clamp (2 * (w * x - y * z), -1, 1))),
			Degrees (MathF.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees (MathF.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		static float Degrees (float radians) => (radians * 180 / MathF.PI + 360) % 360;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}
		public static Color grey => new Color (.5f, .5f, .5f);
		public static Color green => new Color (0, 1, 0);
		public static Color yellow => new Color (1, .92f, .016f);
		public static Color red => new Color (1, 0, 0);
	}

	public class Material : Object
	{
		public Color color;
	}
	public class Renderer : Component
	{
		public Material material = new Material ();
	}
	public class Sprite : Object
	{
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}
	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value)
		{
			bools[name] = value;
		}
		public bool GetBool (string name) => bools.TryGetValue (name, out var value) && value;
	}
	public class AudioSource : Component
	{
		public float volume = 1;
	}
	public class Camera : Component
	{
		public float fieldOfView = 60;
		public static Camera main => Engine.objects.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);
	}
	/// <summary>
	/// The physics stand-in: two shown objects with one are in contact while their positions are at
	/// most the sum of their radii apart.
	/// </summary>
	public class SphereCollider : Component
	{
		public float radius;
	}
	public class Collision
	{
		public GameObject gameObject;
	}
	public struct RaycastHit
	{
		public Vector3 point;
	}
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range (int min, int max) => random.Next (min, max);
	}

	/// <summary>
	/// Kept as key=value lines in a plain file in the working directory.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> Load () => File.Exists (file)
			? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => p[1])
			: new Dictionary<string, string> ();
		static void Set (string key, string value)
		{
			var prefs = Load ();
			prefs[key] = value;
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
		public static bool HasKey (string key) => Load ().ContainsKey (key);
		public static int GetInt (string key) => Load ().TryGetValue (key, out var v) ? int.Parse (v) : 0;
		public static float GetFloat (string key) => Load ().TryGetValue (key, out var v) ? float.Parse (v, CultureInfo.InvariantCulture) : 0;
		public static void SetInt (string key, int value)
		{
			Set (key, value.ToString ());
		}
		public static void SetFloat (string key, float value)
		{
			Set (key, value.ToString (CultureInfo.InvariantCulture));
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// At the end of the frame the running scene is cleared and the named scene is built.
		/// </summary>
		public static void LoadLevel (string name)
		{
			Engine.next = name;
		}
		public static void Quit ()
		{
			Engine.quit = true;
		}
	}

	/// <summary>
	/// What Unity keeps to itself: the scene builders LoadLevel finds by name, the running scene's
	/// objects (a prefab is a GameObject taken out of them) and the frame step.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static List<GameObject> objects = new List<GameObject> ();
		public static bool quit;
		internal static string next;
		internal static List<Object> doomed = new List<Object> ();
		static HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)> ();

		/// <summary>
		/// One frame of 1/30 s: Start once, then Update, for each shown object; coroutines; contacts;
		/// then what Destroy marked goes and a requested scene loads.
		/// </summary>
		public static void Step ()
		{
			Time.time += 1 / 30f;
			var shown = objects.Where (o => o.activeInHierarchy).ToList ();
			foreach (var o in shown.Where (o => !o.started)) {
				o.started = true;
				o.Send ("Start", null);
			}
			foreach (var o in shown) {
				o.Send ("Update", null);
			}
			foreach (var behaviour in shown.SelectMany (o => o.components.OfType<MonoBehaviour> ())) {
				foreach (var routine in behaviour.routines.ToList ()) {
					if (!routine.MoveNext ()) {
						behaviour.routines.Remove (routine);
					}
				}
			}
			// An object takes part in contacts only once its Start has run, as in Unity's physics step.
			var bodies = objects.Where (o => o.started && o.activeInHierarchy).Select (o => o.GetComponent<SphereCollider> ()).Where (c => c).ToList ();
			var touching = new HashSet<(GameObject, GameObject)> ();
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					if ((bodies[i].transform.position - bodies[j].transform.position).magnitude <= bodies[i].radius + bodies[j].radius) {
						touching.Add ((bodies[i].gameObject, bodies[j].gameObject));
					}
				}
			}
			foreach (var (a, b) in contacts.Union (touching).ToList ()) {
				string message = !contacts.Contains ((a, b)) ? "OnCollisionEnter" : touching.Contains ((a, b)) ? "OnCollisionStay" : "OnCollisionExit";
				a.Send (message, new Collision { gameObject = b });
				b.Send (message, new Collision { gameObject = a });
			}
			contacts = touching;
			foreach (var o in doomed.OfType<GameObject> ()) {
				o.destroyed = true;
				objects.Remove (o);
			}
			doomed.Clear ();
			contacts.RemoveWhere (p => p.Item1.destroyed || p.Item2.destroyed);
			if (next != null) {
				objects.ForEach (o => o.destroyed = true);
				objects.Clear ();
				contacts.Clear ();
				Application.loadedLevelName = next;
				next = null;
				scenes[Application.loadedLevelName] ();
			}
		}
	}
}
