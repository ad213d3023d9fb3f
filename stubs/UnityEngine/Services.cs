// Stand-in for the Unity engine's services (UnityEngine): time, random numbers, screen, input, player prefs,
// application and scene loading, logging, and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// Reseeds System.Random, so a seed gives a different sequence from the one Unity gives for
		/// it.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// max included, as in Unity
		public static float Range(float min, float max) { return min + (float)(rng.Next() / (double)(int.MaxValue - 1)) * (max - min); }

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 1136 in this stub, where Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public class Gyroscope
	{
		public Vector3 gravity { get; set; }
	}

	public enum KeyCode
	{
		None, A, D, LeftArrow, RightArrow, UpArrow, DownArrow
	}

	/// Input as the start types it: keys pressed for the next frame, the pointer, touches and the gyro.
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Gyroscope m_gyro = new Gyroscope();

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool mouseButtonDown { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Gyroscope gyro { get { return m_gyro; } }

		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// Only button 0 can be held in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseButtonDown; }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void BeginFrame()
		{
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame() { down.Clear(); }
	}

	/// Kept in a file in Application.persistentDataPath, so it outlives a run.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, int> Values()
		{
			if (values == null || loadedFrom != file)
			{
				loadedFrom = file;
				values = new Dictionary<string, int>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						int eq = line.LastIndexOf('=');
						if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
					}
				}
			}
			return values;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }

		public static int GetInt(string key)
		{
			int v;
			return Values().TryGetValue(key, out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			// Rewrites the file on every call in this stub, where Unity saves on PlayerPrefs.Save
			// or on quitting.
			Values()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Application
	{
		/// The environment variable that sets persistentDataPath.
		public const string DataPathVariable = "PERSISTENT_DATA_PATH";

		public static int targetFrameRate { get; set; } = 30;
		public static string loadedLevelName { get; internal set; }
		internal static string pendingLevel;
		/// The scene names by build index; set by the start.
		public static string[] levels = new string[0];

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable(DataPathVariable);
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "milkbox-runner");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void LoadLevel(int index) { pendingLevel = levels[index]; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources
	{
		/// <summary>
		/// Unloads nothing in this stub, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type requiredComponent;
		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}
}
