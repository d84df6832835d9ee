// Plain stand-in for the Unity 4 engine's modules (not the engine): time, input, cameras, 2D physics, animator,
// audio, text, scene loading and saved settings, with only the members the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, time;
		public static float timeScale = 1;
		/// <summary>
		/// Unity lets fixedDeltaTime be set, but here it is fixed at Unity's default of 0.02 s.
		/// </summary>
		public const float fixedDeltaTime = 0.02f;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		internal static Touch[] touchArray = new Touch[0];
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		public static Vector3 mousePosition;
		public static Touch[] touches { get { return touchArray; } }
		public static int touchCount { get { return touchArray.Length; } }
		public static bool GetKeyUp (KeyCode key) { return keys.Contains (key); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static void SetResolution (int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	/// <summary>Orthographic only: world units map to the screen around the camera's position.</summary>
	public class Camera : Behaviour
	{
		float _aspect;
		public bool orthographic = true;
		public float orthographicSize = 5;
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float aspect { get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; } set { _aspect = value; } }
		public static Camera main {
			get { return (Camera)FindObjectsOfType (typeof(Camera)).FirstOrDefault (c => ((Camera)c).CompareTag ("MainCamera")); }
		}

		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			float unit = Screen.height / (2 * orthographicSize);
			return new Vector3 ((p.x - c.x) * unit * Screen.width / (Screen.height * aspect) + Screen.width / 2f,
				(p.y - c.y) * unit + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 s)
		{
			Vector3 c = transform.position;
			float unit = Screen.height / (2 * orthographicSize);
			return new Vector3 ((s.x - Screen.width / 2f) * Screen.height * aspect / Screen.width / unit + c.x,
				(s.y - Screen.height / 2f) / unit + c.y, s.z + c.z);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1;
		public bool isKinematic;

		/// <summary>A force acts over one fixed step (0.02 s).</summary>
		public void AddForce (Vector2 force)
		{
			if ( !isKinematic )
				velocity += force / mass * Time.fixedDeltaTime;
		}
		/// <summary>
		/// The position is ignored, so no torque results, whereas Unity also turns the body when
		/// the point is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition (Vector2 force, Vector2 position) { AddForce (force); }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 center;
		public Vector2 worldCenter { get { return (Vector2)transform.position + center; } }
		public abstract Bounds bounds { get; }
		/// <summary>Closest point of the shape to p (p itself when inside).</summary>
		internal abstract Vector2 Closest (Vector2 p);
		internal abstract float Radius { get; }
		public bool OverlapPoint (Vector2 p) { return (Closest (p) - p).magnitude <= Radius + 1e-4f; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float Radius { get { return radius * Mathf.Abs (transform.localScale.x); } }
		public override Bounds bounds { get { return new Bounds (worldCenter, Vector3.one * 2 * Radius); } }
		internal override Vector2 Closest (Vector2 p) { return worldCenter; }
	}

	/// <summary>Kept axis-aligned: the game's boxes are not turned.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
		internal override float Radius { get { return 0; } }
		public override Bounds bounds {
			get {
				Vector3 s = transform.localScale;
				return new Bounds (worldCenter, new Vector3 (size.x * Mathf.Abs (s.x), size.y * Mathf.Abs (s.y), 0));
			}
		}
		internal override Vector2 Closest (Vector2 p)
		{
			Bounds b = bounds;
			return new Vector2 (Mathf.Clamp (p.x, b.center.x - b.extents.x, b.center.x + b.extents.x),
				Mathf.Clamp (p.y, b.center.y - b.extents.y, b.center.y + b.extents.y));
		}
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}

	public static class LayerMask
	{
		static List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>User layers get the next free number the first time their name is asked for.</summary>
		public static int NameToLayer (string name)
		{
			// An unknown name is added and numbered here, whereas Unity returns -1 for a layer
			// name that is not defined.
			if ( !_names.Contains (name) )
				_names.Add (name);
			return _names.IndexOf (name);
		}
	}

	/// <summary>
	/// Plain 2D physics: gravity and velocity, circles and axis-aligned boxes, contacts that stop bodies from
	/// sinking into each other, and enter messages when an overlap begins.
	/// </summary>
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0, -9.81f);
		static HashSet<int> _ignored = new HashSet<int> ();
		static HashSet<Tuple<Collider2D, Collider2D>> _contacts = new HashSet<Tuple<Collider2D, Collider2D>> ();

		public static void IgnoreLayerCollision (int a, int b, bool ignore = true)
		{
			if ( ignore ) {
				_ignored.Add (a * 32 + b);
				_ignored.Add (b * 32 + a);
			} else {
				_ignored.Remove (a * 32 + b);
				_ignored.Remove (b * 32 + a);
			}
		}
		public static bool GetIgnoreLayerCollision (int a, int b) { return _ignored.Contains (a * 32 + b); }

		static List<Collider2D> Colliders ()
		{
			return Object.FindObjectsOfType (typeof(Collider2D)).Cast<Collider2D> ().Where (c => c.enabled).ToList ();
		}

		public static Collider2D[] OverlapCircleAll (Vector2 point, float radius)
		{
			return Colliders ().Where (c => (c.Closest (point) - point).magnitude <= radius + c.Radius).ToArray ();
		}

		public static Collider2D OverlapPoint (Vector2 point) { return Colliders ().FirstOrDefault (c => c.OverlapPoint (point)); }

		internal static void Reset ()
		{
			_ignored.Clear ();
			_contacts.Clear ();
		}

		internal static void Step (float dt)
		{
			if ( dt <= 0 )
				return;
			foreach ( Rigidbody2D body in Object.FindObjectsOfType (typeof(Rigidbody2D)).Cast<Rigidbody2D> () )
				if ( !body.isKinematic ) {
					body.velocity += gravity * body.gravityScale * dt;
					body.transform.position += (Vector3)(body.velocity * dt);
				}
			List<Collider2D> all = Colliders ();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>> ();
			for ( int i = 0; i < all.Count; i++ )
				for ( int j = i + 1; j < all.Count; j++ )
					Touch (all [i], all [j], now);
			_contacts = now;
		}

		static void Touch (Collider2D a, Collider2D b, HashSet<Tuple<Collider2D, Collider2D>> now)
		{
			Rigidbody2D ra = a.rigidbody2D, rb = b.rigidbody2D;
			if ( a.gameObject == b.gameObject || (ra == null && rb == null) || GetIgnoreLayerCollision (a.gameObject.layer, b.gameObject.layer) )
				return;
			// The normal points from a to b; depth is how far they sink into each other.
			Vector2 pb = b.worldCenter, qa = a.Closest (pb), qb = b.Closest (qa);
			qa = a.Closest (qb);
			Vector2 d = qb - qa;
			float gap = d.magnitude - a.Radius - b.Radius;
			Vector2 n = d.magnitude > 1e-5f ? d.normalized : (pb - a.worldCenter).normalized;
			if ( d.magnitude <= 1e-5f ) {
				Bounds ba = a.bounds, bb = b.bounds;
				float ox = ba.extents.x + bb.extents.x - Mathf.Abs (bb.center.x - ba.center.x);
				float oy = ba.extents.y + bb.extents.y - Mathf.Abs (bb.center.y - ba.center.y);
				n = ox < oy ? new Vector2 (Mathf.Sign (bb.center.x - ba.center.x), 0) : new Vector2 (0, Mathf.Sign (bb.center.y - ba.center.y));
				gap = -Mathf.Min (ox, oy);
			}
			if ( gap > 0.01f )
				return;
			Tuple<Collider2D, Collider2D> key = Tuple.Create (a, b);
			now.Add (key);
			Vector2 va = ra == null ? Vector2.zero : ra.velocity, vb = rb == null ? Vector2.zero : rb.velocity;
			// Only enter messages are sent, so pairs that stay in touch or part get nothing,
			// whereas Unity also sends the Stay and Exit messages.
			if ( !_contacts.Contains (key) ) {
				if ( a.isTrigger || b.isTrigger ) {
					a.gameObject.SendMessage ("OnTriggerEnter2D", b);
					b.gameObject.SendMessage ("OnTriggerEnter2D", a);
				} else {
					a.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, relativeVelocity = vb - va });
					b.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, relativeVelocity = va - vb });
				}
			}
			if ( a.isTrigger || b.isTrigger || a == null || b == null )
				return;
			float ia = ra == null || ra.isKinematic ? 0 : 1 / ra.mass, ib = rb == null || rb.isKinematic ? 0 : 1 / rb.mass;
			if ( ia + ib == 0 )
				return;
			if ( gap < 0 ) {
				a.transform.position += (Vector3)(n * (gap * ia / (ia + ib)));
				b.transform.position -= (Vector3)(n * (gap * ib / (ia + ib)));
			}
			float vn = Vector2.Dot (vb - va, n);
			// Only the approaching part of the speed along the normal is removed, with no friction
			// and no rotation, both of which Unity simulates.
			if ( vn < 0 ) {
				if ( ia > 0 )
					ra.velocity += n * (vn * ia / (ia + ib));
				if ( ib > 0 )
					rb.velocity -= n * (vn * ib / (ia + ib));
			}
		}
	}

	/// <summary>
	/// Keeps parameters. The host attaches events that stand for the animation clips' events: a message sent to the
	/// object a while after a parameter is set (or after the animator starts, for an empty parameter).
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, float> _values = new Dictionary<string, float> ();
		List<Tuple<string, float, string>> _events = new List<Tuple<string, float, string>> ();

		public void AddEvent (string parameter, float delay, string message) { _events.Add (Tuple.Create (parameter, delay, message)); }

		/// <summary>
		/// A trigger stays at 1 here, whereas Unity clears a trigger once a transition uses it.
		/// </summary>
		public void SetTrigger (string name) { Set (name, 1); }
		public void SetBool (string name, bool value) { Set (name, value ? 1 : 0); }
		public void SetInteger (string name, int value) { Set (name, value); }
		public bool GetBool (string name) { return GetFloat (name) != 0; }
		float GetFloat (string name) { float v; return _values.TryGetValue (name, out v) ? v : 0; }

		void Set (string name, float value)
		{
			_values [name] = value;
			if ( value != 0 )
				Fire (name);
		}

		void Fire (string parameter)
		{
			foreach ( Tuple<string, float, string> e in _events.Where (e => e.Item1 == parameter) ) {
				GameObject go = gameObject;
				string message = e.Item3;
				Engine.Schedule (e.Item2, () => go.SendMessage (message), go);
			}
		}

		internal override void OnAwake () { Fire (""); }
		internal override void OnCloned () { _values = new Dictionary<string, float> (_values); }
	}

	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			// isPlaying follows the clip alone, even on a disabled source, and nothing turns it
			// off again, whereas in Unity it becomes false when a non-looping clip ends.
			isPlaying = clip != null;
			if ( enabled && clip != null )
				Engine.Print ("sound: " + clip.name + (loop ? " (loop)" : "") + (AudioListener.volume == 0 ? " (muted)" : ""));
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Sprite : Object
	{
		public Rect rect, textureRect;
		public Bounds bounds;
		/// <summary>Host side: a blank sprite of the given pixel size.</summary>
		public Sprite (float width, float height, float pixelsPerUnit)
		{
			rect = textureRect = new Rect (0, 0, width, height);
			bounds = new Bounds (Vector3.zero, new Vector3 (width / pixelsPerUnit, height / pixelsPerUnit, 0));
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Font : Object { }

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		/// <summary>The scene changes at the end of the frame, as in Unity.</summary>
		public static void LoadLevel (string name) { Engine.LoadLater (name); }
	}

	public static class Debug
	{
		public static void Log (object message) { Engine.Print ("log: " + message); }
	}

	/// <summary>Kept in memory; saved to the host's file when one is named.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values = new Dictionary<string, string> ();
		static string _file;

		/// <summary>Host side: reads the named file (when it exists) and saves there from now on.</summary>
		public static void UseFile (string path)
		{
			_file = path;
			if ( File.Exists (path) )
				foreach ( string line in File.ReadAllLines (path) ) {
					int tab = line.IndexOf ('\t');
					_values [line.Substring (0, tab)] = line.Substring (tab + 1);
				}
		}

		public static bool HasKey (string key) { return _values.ContainsKey (key); }
		public static int GetInt (string key, int defaultValue = 0) { return HasKey (key) ? int.Parse (_values [key]) : defaultValue; }
		public static void SetInt (string key, int value) { _values [key] = value.ToString (); }
		public static void Save ()
		{
			if ( _file != null )
				File.WriteAllLines (_file, _values.Select (p => p.Key + "\t" + p.Value));
		}
		internal static void Reset ()
		{
			_values.Clear ();
			_file = null;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type argument is dropped, so nothing here adds that component, whereas Unity adds it
		/// when the script is added to an object.
		/// </summary>
		public RequireComponent (Type type) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}
}
