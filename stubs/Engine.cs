/*
 * Stand-in for the Unity engine's player loop: scenes that example/ registers, loaded at the end of
 * a frame; Awake, Start and Update found by name; coroutines, invokes and the input of one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		/// <summary>Seconds of game time in one frame.</summary>
		public const float Step = 0.05f;
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)> ();
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Timer> invokes = new List<Timer> ();
		internal static int activeScene = -1, pendingScene = -1, frameCount;
		internal static bool building, quit;
		internal static KeyCode? keyUp;

		internal class Timer {
			public MonoBehaviour owner;
			public string method;
			public float left;
		}

		static void Call (MonoBehaviour b, string method) {
			b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke (b, null);
		}

		static List<MonoBehaviour> Behaviours (IEnumerable<GameObject> of) {
			return of.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
		}

		internal static void Awake (List<GameObject> added) {
			foreach (MonoBehaviour b in Behaviours (added))
				if (b)
					Call (b, "Awake");
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Resume (c);
			if (!c.done)
				coroutines.Add (c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield; one that ends resumes the coroutine waiting on it.</summary>
		static void Resume (Coroutine c) {
			c.frame = frameCount;
			while (!c.routine.MoveNext ()) {
				c.done = true;
				coroutines.Remove (c);
				if (c.waiter == null)
					return;
				c = c.waiter;
				c.frame = frameCount;
			}
			c.wait = c.routine.Current;
			if (c.wait is Coroutine child) {
				if (child.done)
					c.wait = null;
				else
					child.waiter = c;
			} else if (c.wait is WaitForSeconds w) {
				c.left = w.seconds;
			}
		}

		/// <summary>Delivers a click to a board point: OnMouseDown of its behaviours.</summary>
		internal static void Click (GameObject target) {
			foreach (MonoBehaviour b in Behaviours (new[] { target }))
				Call (b, "OnMouseDown");
		}

		internal static void Frame () {
			Time.deltaTime = Step * Time.timeScale;
			frameCount++;
			foreach (MonoBehaviour b in Behaviours (objects.ToList ()))
				if (b && !b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					Call (b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours (objects.ToList ()))
				if (b && b.started && b.gameObject.activeInHierarchy)
					Call (b, "Update");
			foreach (Timer t in invokes.ToList ())
				if ((t.left -= Time.deltaTime) <= 0 && invokes.Remove (t) && t.owner)
					Call (t.owner, t.method);
			foreach (Coroutine c in coroutines.ToList ()) {
				if (!c.owner || c.done || c.frame == frameCount || c.wait is Coroutine || c.wait is WaitForSeconds && (c.left -= Time.deltaTime) > 0)
					continue;
				Resume (c);
			}
			keyUp = null;
			if (pendingScene >= 0)
				Load ();
		}

		/// <summary>Destroys the old scene but what DontDestroyOnLoad kept, builds the next and runs Awake.</summary>
		static void Load () {
			foreach (GameObject o in objects.ToList ())
				if (o && !o.keep && o.transform.parent == null)
					o.DestroyNow ();
			coroutines.RemoveAll (c => !c.owner);
			invokes.RemoveAll (t => !t.owner);
			activeScene = pendingScene;
			pendingScene = -1;
			int before = objects.Count;
			building = true;
			scenes[activeScene].build ();
			building = false;
			Awake (objects.Skip (before).ToList ());
		}
	}
}
