/*
 * Stand-in for the Unity engine (UnityEngine): only the members that src/ calls and example/ needs.
 * No rendering, audio or device: Engine.cs runs the frames, a sound or a URL is printed to standard
 * output and Debug writes to standard error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		public virtual string name { get; set; }

		public int GetInstanceID () { return id; }
		/// <summary>
		/// Only a GameObject is destroyed, and at once. Unity also destroys components and waits
		/// until the end of the frame.
		/// </summary>
		public static void Destroy (Object obj) { (obj as GameObject)?.DestroyNow (); }
		/// <summary>
		/// Only a GameObject is accepted here, so passing a component throws on the cast, where
		/// Unity keeps the component's object.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) { ((GameObject)target).keep = true; }
		public static implicit operator bool (Object obj) { return obj != null && !obj.destroyed; }
		public override string ToString () { return name; }

		/// <summary>Copies the object with its children and components, then runs their Awake.</summary>
		public static GameObject Instantiate (GameObject original) {
			int before = Engine.objects.Count;
			GameObject copy = original.Copy (null);
			Engine.Awake (Engine.objects.Skip (before).ToList ());
			return copy;
		}

		internal Object Clone () {
			Object copy = (Object)MemberwiseClone ();
			copy.id = ++nextId;
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelf = true, keep;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			Attach (new Transform ());
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { activeSelf = value; }
		public bool CompareTag (string tag) { return this.tag == tag; }

		public T GetComponent<T> () {
			foreach (Component c in components)
				if (c is T found)
					return found;
			return default (T);
		}

		/// <summary>Adds a component; as in Unity its Awake runs at once, but not while a scene is built.</summary>
		public T AddComponent<T> () where T : Component, new () {
			T c = Attach (new T ());
			if (!Engine.building)
				Engine.Awake (new List<GameObject> { this });
			return c;
		}

		T Attach<T> (T c) where T : Component {
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		internal GameObject Copy (Transform parent) {
			// Every copied object, children included, gets '(Clone)' added; Unity adds it only to
			// the root copy.
			GameObject copy = new GameObject (name + "(Clone)") { tag = tag, activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.SetParent (parent);
			foreach (Component c in components.Skip (1))
				copy.Attach ((Component)c.Clone ());
			foreach (Transform child in transform.children.ToList ())
				child.gameObject.Copy (copy.transform);
			return copy;
		}

		internal void DestroyNow () {
			foreach (Transform child in transform.children.ToList ())
				child.gameObject.DestroyNow ();
			transform.SetParent (null);
			destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			Engine.objects.Remove (this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public bool CompareTag (string tag) { return gameObject.CompareTag (tag); }
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 position;
		public Transform parent { get; private set; }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public void SetParent (Transform newParent) {
			parent?.children.Remove (this);
			parent = newParent;
			newParent?.children.Add (this);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine); }
		public void Invoke (string methodName, float time) { Engine.invokes.Add (new Engine.Timer { owner = this, method = methodName, left = time }); }
		public bool IsInvoking (string methodName) { return Engine.invokes.Exists (t => t.owner == this && t.method == methodName); }
		public void CancelInvoke (string methodName) { Engine.invokes.RemoveAll (t => t.owner == this && t.method == methodName); }
		public static void print (object message) { Debug.Log (message); }
	}

	public sealed class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal Coroutine waiter;
		internal object wait;
		internal float left;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp (t, 0f, 1f);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		/// <summary>
		/// The raw floats are printed, as RGBA(0, 0, 0, 255), while Unity prints each channel with
		/// three decimals.
		/// </summary>
		public override string ToString () { return FormattableString.Invariant ($"RGBA({r}, {g}, {b}, {a})"); }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Random {
		// RANDOM_SEED, when set, makes a run repeatable; otherwise each run differs, as in Unity.
		static readonly System.Random rng = int.TryParse (Environment.GetEnvironmentVariable ("RANDOM_SEED"), out int seed) ? new System.Random (seed) : new System.Random ();

		public static int Range (int min, int max) { return rng.Next (min, max); }
		/// <summary>
		/// Unity's float Range can return max; here the result stays below max except by rounding,
		/// which Math.Min caps.
		/// </summary>
		public static float Range (float min, float max) { return Math.Min (max, min + (float)rng.NextDouble () * (max - min)); }
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine (message); }
		public static void LogError (object message) { Console.Error.WriteLine ("Error: " + message); }
	}

	/// <summary>
	/// Keeps its keys in one plain text file, key=value a line: PLAYERPREFS_FILE, or else
	/// playerprefs.txt in the user's config folder. Read at first use, written on each set.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values () {
			if (values == null) {
				file = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE");
				if (string.IsNullOrEmpty (file))
					file = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), "goats-and-tigers", "playerprefs.txt");
				values = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=', 2)).Where (p => p.Length == 2).ToDictionary (p => p[0], p => p[1]) : new Dictionary<string, string> ();
			}
			return values;
		}

		static void Set (string key, string value) {
			Values ()[key] = value;
			Directory.CreateDirectory (Path.GetDirectoryName (Path.GetFullPath (file)));
			File.WriteAllLines (file, values.Select (p => p.Key + "=" + p.Value));
		}

		public static int GetInt (string key) { return Values ().TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : 0; }
		public static float GetFloat (string key) { return Values ().TryGetValue (key, out string v) && float.TryParse (v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; }
		public static void SetInt (string key, int value) { Set (key, value.ToString (CultureInfo.InvariantCulture)); }
		public static void SetFloat (string key, float value) { Set (key, value.ToString (CultureInfo.InvariantCulture)); }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKeyUp (KeyCode key) { return Engine.keyUp == key; }
	}

	public static class Application {
		public static void OpenURL (string url) { Console.WriteLine ("Opened URL: " + url); }
		/// <summary>
		/// This only sets Engine.quit, which ends Program's loops; Unity closes the player.
		/// </summary>
		public static void Quit () { Engine.quit = true; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component {
		public AudioClip clip;
		public void Play () { Console.WriteLine ("Sound: " + clip?.name); }
	}

	public class SpriteRenderer : Component {
		public Color color = new Color (1f, 1f, 1f, 1f);
	}

	/// <summary>Stand-in for the sign-in service: the local user's Authenticate answers true.</summary>
	public static class Social {
		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser ();

		class LocalUser : SocialPlatforms.ILocalUser {
			public void Authenticate (Action<bool> callback) { callback (true); }
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate (System.Action<bool> callback);
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Color color = new Color (1f, 1f, 1f, 1f);
	}

	public class Button : Component {
		public bool interactable = true;
		/// <summary>The listeners a tap calls; example/ adds them as the editor would.</summary>
		public System.Action onClick;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
		public string name;
	}

	public static class SceneManager {
		/// <summary>Loads at the end of the frame, by the name or build index that example/ registered.</summary>
		public static void LoadScene (string sceneName) { Engine.pendingScene = Engine.scenes.FindIndex (s => s.name == sceneName); }
		public static void LoadScene (int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
		public static Scene GetActiveScene () { return new Scene { buildIndex = Engine.activeScene, name = Engine.scenes[Engine.activeScene].name }; }
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public System.Action<ShowResult> resultCallback;
	}

	/// <summary>Stand-in for the ad service: ready once initialized; Show prints the zone and reports Finished.</summary>
	public static class Advertisement {
		static bool initialized;
		public static bool isShowing { get { return false; } }
		public static void Initialize (string gameId, bool testMode) { initialized = true; }
		/// <summary>
		/// The placement id is ignored; Unity Ads checks readiness per placement.
		/// </summary>
		public static bool IsReady (string placementId) { return initialized; }

		public static void Show (string placementId, ShowOptions options) {
			System.Console.WriteLine ("Ad shown for zone " + (placementId ?? "default"));
			options.resultCallback?.Invoke (ShowResult.Finished);
		}
	}
}
