// A stand-in for the Unity engine, not Unity: the host's own part. It keeps the scene, runs one
// frame per call in Unity's order, and takes the input and GUI actions that a player would give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object waitFor;
			public int frame;
		}

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroys = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frame;

		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
		public static bool mouseButton;
		public static Vector3 mousePosition;

		/// <summary>The texts the last GUI pass showed, in order.</summary>
		public static readonly List<string> gui = new List<string>();
		internal static string buttonToPress;
		internal static readonly Dictionary<int, string> fieldsToSet = new Dictionary<int, string>();
		internal static readonly Dictionary<int, float> slidersToSet = new Dictionary<int, float>();

		public static readonly List<string> openedURLs = new List<string>();
		public static bool quit;
		internal static string levelToLoad;

		/// <summary>An object outside the scene, to be copied with Object.Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		/// <summary>Presses the button with this text in the next GUI pass.</summary>
		public static void Press(string buttonText)
		{
			buttonToPress = buttonText;
		}

		/// <summary>Types into the text field of this order in the next GUI pass.</summary>
		public static void Type(int field, string text)
		{
			fieldsToSet[field] = text;
		}

		/// <summary>Sets the slider of this order in the next GUI pass.</summary>
		public static void Slide(int slider, float value)
		{
			slidersToSet[slider] = value;
		}

		/// <summary>Empties the scene, time, input, prefs and GUI, with this level loaded.</summary>
		public static void Reset(string level)
		{
			Unload();
			destroys.Clear();
			Time.now = Time.sinceLevelLoad = 0;
			Time.timeScale = 1;
			axes.Clear();
			keys.Clear();
			keysLastFrame.Clear();
			mouseButton = false;
			mousePosition = Vector3.zero;
			PlayerPrefs.DeleteAll();
			AudioListener.volume = 1;
			gui.Clear();
			buttonToPress = null;
			fieldsToSet.Clear();
			slidersToSet.Clear();
			openedURLs.Clear();
			quit = false;
			Screen.fullScreen = true;
			levelToLoad = null;
			Application.loadedLevelName = level;
		}

		/// <summary>One frame: Awake and Start for new behaviours, one FixedUpdate step while time
		/// runs, time moves on, Update, coroutines, OnGUI, then the frame's Destroys and level load.</summary>
		public static void Frame()
		{
			frame++;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken))
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started && b.enabled))
			{
				behaviour.started = true;
				if (Call(behaviour, "Start") is IEnumerator routine)
				{
					StartCoroutine(behaviour, routine);
				}
			}
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
			}
			decimal step = (decimal)Time.fixedDeltaTime * (decimal)Time.timeScale;
			Time.now += step;
			Time.sinceLevelLoad += step;
			Each("Update");
			foreach (Routine routine in routines.ToArray())
			{
				if (routine.owner.destroyed || (Ready(routine) && !Resume(routine)))
				{
					routines.Remove(routine);
				}
			}
			gui.Clear();
			GUI.fieldCount = GUI.sliderCount = 0;
			Each("OnGUI");
			buttonToPress = null;
			fieldsToSet.Clear();
			slidersToSet.Clear();
			foreach (Object obj in destroys)
			{
				Remove(obj);
			}
			destroys.Clear();
			if (levelToLoad != null)
			{
				Unload();
				Application.loadedLevelName = levelToLoad;
				Time.sinceLevelLoad = 0;
				levelToLoad = null;
			}
			keysLastFrame = new HashSet<KeyCode>(keys);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return scene.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
		}

		/// <summary>Disabled behaviours, and those not started yet, are skipped.</summary>
		static void Each(string method)
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started && b.enabled))
			{
				Call(behaviour, method);
			}
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static object Call(MonoBehaviour target, string method, object argument = null)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return info?.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		/// <summary>The scene's objects leave it, destroyed, with their coroutines.</summary>
		static void Unload()
		{
			scene.ToList().ForEach(Remove);
			routines.Clear();
		}

		static void Remove(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				scene.Remove(gameObject);
				gameObject.components.ForEach(c => c.destroyed = true);
				scene.Where(g => ReferenceEquals(g.transform.parent, gameObject.transform)).ToList().ForEach(Remove);
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		/// <summary>Runs the routine to its first yield at once.</summary>
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine { owner = owner, body = body };
			if (Resume(routine))
			{
				routines.Add(routine);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			routines.RemoveAll(r => r.owner == owner);
		}

		/// <summary>A routine waits for its WaitForSeconds or WWW, or else for the next frame.</summary>
		static bool Ready(Routine routine)
		{
			if (routine.frame == frame)
			{
				return false;
			}
			if (routine.waitFor is decimal until)
			{
				return Time.now >= until;
			}
			return !(routine.waitFor is WWW download) || download.isDone;
		}

		static bool Resume(Routine routine)
		{
			try
			{
				if (!routine.body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return false;
			}
			routine.frame = frame;
			routine.waitFor = routine.body.Current is WaitForSeconds wait ? Time.now + (decimal)wait.seconds : routine.body.Current;
			return true;
		}
	}
}
