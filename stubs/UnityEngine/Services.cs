// Stand-in for the Unity engine's services (UnityEngine): screen, input, time, log, scenes, resources, saved settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 and 160 dpi, unlike Unity, which reports the real display.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static float dpi { get { return 160; } }
	}

	public static class Input
	{
		internal static bool held, pressed, released;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButton(int button)
		{
			// Only button 0 is ever held, pressed or released; Unity also tracks the other
			// buttons.
			return button == 0 && held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pressed;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && released;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Always one sixtieth of a second however long a frame really took, unlike Unity.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name)
		{
			Player.pendingScene = name;
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object found;
			return registered.TryGetValue(path, out found) ? found : null;
		}
	}

	// Kept in a file, one "key<TAB>value" a line, so progress lasts between runs.
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? File.ReadAllLines(path).Select(line => line.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			int value;
			return HasKey(key) && int.TryParse(Values[key], out value) ? value : 0;
		}

		public static string GetString(string key)
		{
			return HasKey(key) ? Values[key] : "";
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}
}
