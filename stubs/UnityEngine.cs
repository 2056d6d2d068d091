// A plain stand-in for the Unity engine, which these machines lack: the members the scripts call
// and a frame loop. Sounds, animations, links, scenes and quitting are printed, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// Components of that type on active objects, in an array of that very type.
		public static Object[] FindObjectsOfType (Type type) {
			Object[] found = GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public class GameObject : Object {
		// Every object of the loaded scene.
		public static List<GameObject> all = new List<GameObject>();
		public List<Component> components = new List<Component>();
		public bool activeSelf = true;
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			all.Add(this);
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 eulerAngles;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal List<IEnumerator> routines = new List<IEnumerator>();

		// Runs the named coroutine at once up to its first yield.
		public void StartCoroutine (string methodName) {
			IEnumerator routine = (IEnumerator)Engine.Call(this, methodName);
			if(routine.MoveNext()){
				routines.Add(routine);
			}
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3();

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class AudioClip : Object {
	}

	public class AnimationClip : Object {
	}

	public class AudioSource : Behaviour {
		public void Stop () {
		}

		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Animation : Behaviour {
		public void Play (string animation) {
			Console.WriteLine("animation: " + animation);
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Random {
		static System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		// The keys held this frame; the start fills it.
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static bool GetKey (KeyCode key) {
			return held.Contains(key);
		}
	}

	public enum RuntimePlatform {
		IPhonePlayer,
		LinuxPlayer
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static void Quit () {
			Console.WriteLine("quit");
		}

		public static void OpenURL (string url) {
			Console.WriteLine("open: " + url);
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	// Kept in memory only.
	public static class PlayerPrefs {
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt (string key) {
			return values.GetValueOrDefault(key);
		}

		public static void SetInt (string key, int value) {
			values[key] = value;
		}
	}

	// The frame loop, which the engine itself would run.
	public static class Engine {
		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			// Coroutines started during this frame's Updates wait for the next frame.
			List<IEnumerator> running = behaviours.SelectMany(b => b.routines).ToList();
			foreach(MonoBehaviour b in behaviours){
				if(!b.started){
					b.started = true;
					Call(b, "Start");
				}
				Call(b, "Update");
			}
			foreach(MonoBehaviour b in behaviours){
				b.routines.RemoveAll(r => running.Contains(r) && !Step(r, deltaTime));
			}
		}

		// Scripts' messages are private, so the engine calls them by name.
		internal static object Call (MonoBehaviour b, string method) {
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(b, null);
		}

		// Moves a coroutine on once its wait is over; false when it has ended.
		static bool Step (IEnumerator routine, float deltaTime) {
			if(routine.Current is WaitForSeconds wait && (wait.seconds -= deltaTime) > 0){
				return true;
			}
			return routine.MoveNext();
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color;
	}

	public class Text : Graphic {
		public string text;
	}

	public class Image : Graphic {
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene (string sceneName) {
			System.Console.WriteLine("scene: " + sceneName);
		}
	}
}
