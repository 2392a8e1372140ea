// A stand-in for the Unity engine, not Unity: time, input, screen, application, prefs, log,
// downloads and the immediate-mode GUI, driven by the host through Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		// Kept as decimals so that fifty steps of 0.02 make exactly one second.
		internal static decimal now;
		internal static decimal sinceLevelLoad;

		public static float time => (float)now;
		public static float timeSinceLevelLoad => (float)sinceLevelLoad;
		public static float fixedDeltaTime => 0.02f;
		public static float deltaTime => fixedDeltaTime * timeScale;
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		Space,
		F,
		V,
		Escape,
		LeftShift,
		RightShift
	}

	public static class Input
	{
		public static Vector3 mousePosition => Host.mousePosition;

		public static float GetAxis(string axisName)
		{
			return Host.axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		public static bool GetKey(KeyCode key)
		{
			return Host.keys.Contains(key);
		}

		/// <summary>True in the first frame the key is held.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return GetKey(key) && !Host.keysLastFrame.Contains(key);
		}

		/// <summary>True in the first frame after the key is released.</summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return !GetKey(key) && Host.keysLastFrame.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Host.mouseButton;
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 480;
		public static bool fullScreen = true;
	}

	public static class Application
	{
		public static bool isWebPlayer => false;
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "GooBallPersistent");
		public static string dataPath = AppContext.BaseDirectory;

		/// <summary>At the end of the frame the level becomes the loaded one, its time starts at
		/// 0 and the old level's objects leave the scene; the host builds the new level's.</summary>
		public static void LoadLevel(string name)
		{
			Host.levelToLoad = name;
		}

		public static void Quit()
		{
			Host.quit = true;
		}

		/// <summary>Recorded for the host; no browser opens.</summary>
		public static void OpenURL(string url)
		{
			Host.openedURLs.Add(url);
		}
	}

	/// <summary>Kept in memory.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			return prefs.TryGetValue(key, out object value) && value is T found ? found : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();

		public static void Save()
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>A real HTTP GET, begun at once, through the proxy that HttpClient.DefaultProxy
	/// names. A coroutine that yields it waits until it is done.</summary>
	public class WWW
	{
		volatile bool done;

		public string error { get; private set; }
		public string text { get; private set; }
		public bool isDone => done;

		public WWW(string url)
		{
			Fetch(url);
		}

		async void Fetch(string url)
		{
			try
			{
				using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
				using HttpResponseMessage response = await client.GetAsync(url);
				string body = await response.Content.ReadAsStringAsync();
				if (response.IsSuccessStatusCode)
				{
					text = body;
				}
				else
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			done = true;
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	/// <summary>Waits in scaled time.</summary>
	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>A string converts to a style; a null style is fine.</summary>
	public class GUIStyle
	{
		public string name;

		public static implicit operator GUIStyle(string name) => new GUIStyle { name = name };
	}

	/// <summary>Nothing is drawn: each pass records the texts it shows, in order, in Host.gui.
	/// A button the host pressed by its text, and fields and sliders it set by their order,
	/// answer in the next pass.</summary>
	public static class GUI
	{
		internal static int fieldCount;
		internal static int sliderCount;

		public static void Label(Rect position, string text, GUIStyle style = null)
		{
			Host.gui.Add(text);
		}

		public static void Box(Rect position, string text, GUIStyle style = null)
		{
			Host.gui.Add(text);
		}

		public static bool Button(Rect position, string text)
		{
			Host.gui.Add(text);
			if (text != Host.buttonToPress)
			{
				return false;
			}
			Host.buttonToPress = null;
			return true;
		}

		public static string TextField(Rect position, string text, int maxLength = int.MaxValue)
		{
			if (Host.fieldsToSet.TryGetValue(fieldCount++, out string typed))
			{
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			}
			Host.gui.Add(text);
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return Host.slidersToSet.TryGetValue(sliderCount++, out float set) ? Math.Clamp(set, leftValue, rightValue) : value;
		}
	}
}
