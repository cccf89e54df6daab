// A plain stand-in for the Unity engine: only what src/ and example/ call; no physics, rendering or sound.
// Engine is not Unity's: its Step is one physics step of the engine's loop, NewScene clears the last scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2 ();
	}

	public struct Vector3
	{
		/// <summary>
		/// Only x and y here; Unity's Vector3 also has z.
		/// </summary>
		public float x, y;
		public Vector3 (float x, float y) { this.x = x; this.y = y; }
		public static Vector3 zero => new Vector3 ();
		public static Vector3 up => new Vector3 (0, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y);
		public static Vector3 operator * (float d, Vector3 a) => new Vector3 (d * a.x, d * a.y);
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static int CeilToInt (float f) => (int)Math.Ceiling (f);
	}

	public static class Time
	{
		public static float time, fixedDeltaTime = 0.02f, deltaTime = 0.02f;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}

	public class HideInInspector : Attribute { }

	public class Object
	{
		public string name;

		public static void Destroy (Object obj) => Engine.objects.Remove (obj as GameObject);

		/// <summary>
		/// Copies only this object's components, shallowly, and calls no Awake; Unity clones the
		/// whole hierarchy and runs Awake on the copy.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Component
		{
			var from = original.gameObject;
			var go = new GameObject (from.name + "(Clone)") { activeSelf = from.activeSelf };
			go.components = from.components.Select (c => (Component)c.MemberwiseClone ()).ToList ();
			go.components.ForEach (c => c.gameObject = go);
			go.transform = go.GetComponent<Transform> ();
			return go.GetComponent<T> ();
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public void SetActive (bool value)
		{
			if (activeSelf != value) {
				activeSelf = value;
				SendMessage (value ? "OnEnable" : "OnDisable");
			}
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this, name = name };
			components.Add (c);
			// Awake runs here even on an inactive object, and no OnEnable follows; Unity defers
			// both until the object is active.
			c.Call ("Awake");
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public void SendMessage (string method, object value = null)
		{
			foreach (var c in components.ToArray ()) {
				c.Call (method, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		public T GetComponentInChildren<T> ()
		{
			foreach (var o in Engine.objects) {
				for (var t = o.transform; t != null && o.activeSelf; t = t.parent) {
					if (t == transform && o.GetComponent<T> () is T c) {
						return c;
					}
				}
			}
			return default;
		}

		public void SendMessage (string method, object value) => gameObject.SendMessage (method, value);

		internal void Call (string method, object value = null)
		{
			GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (this, value == null ? null : new[] { value });
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition, localScale;
	}

	public class RectTransform : Transform { }

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ()) {
				Engine.waits.Add ((this, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
			}
		}

		public void Invoke (string method, float time) => StartCoroutine (Later (method, time));

		IEnumerator Later (string method, float time)
		{
			yield return new WaitForSeconds (time);
			Call (method);
		}
	}

	public class Animator : Component
	{
		string state;
		float start;

		public void Play (string stateName)
		{
			state = stateName;
			start = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) => new AnimatorStateInfo { name = "Base Layer." + state, normalizedTime = Time.time - start };
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		/// <summary>
		/// Seconds since Play here, not the fraction of the clip that Unity gives.
		/// </summary>
		public float normalizedTime;
		public bool IsName (string name) => name == this.name;
	}

	public class Rigidbody : Component
	{
		public float drag;
		public Vector3 velocity;
		/// <summary>
		/// Adds the force straight to velocity, and nothing moves the transform; Unity scales by
		/// mass and simulates motion.
		/// </summary>
		public void AddForce (Vector3 force) { velocity = velocity + force; }
	}

	public class Collider : Component { }

	public class TrailRenderer : Component { public float time; }

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public float volume = 1;
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// Plays and stops nothing here, unlike Unity.
		/// </summary>
		public void PlayOneShot (AudioClip clip) { }
		public void Stop () { }
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(MonoBehaviour owner, float due, IEnumerator routine)> waits = new ();

		public static void NewScene ()
		{
			objects.Clear ();
			waits.Clear ();
			Time.time = 0;
		}

		public static void Step ()
		{
			Time.time += Time.fixedDeltaTime;
			foreach (var o in objects.ToArray ()) {
				if (o.activeSelf) {
					o.SendMessage ("FixedUpdate");
				}
			}
			foreach (var w in waits.ToArray ()) {
				if (w.due <= Time.time + 0.0001f && waits.Remove (w) && w.owner.gameObject.activeSelf) {
					w.owner.StartCoroutine (w.routine);
				}
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider : Component { public float value; }
}
