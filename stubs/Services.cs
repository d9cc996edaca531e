// Stand-in for Unity's static services and plain assets: Time, Debug, Application, PlayerPrefs
// (kept in a file in persistentDataPath), Resources (files under the Resources folder next to the
// program), Screen, and the asset types TextAsset, AudioClip, Sprite and Texture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's static services and plain assets: game time that PlayerLoop advances once
	/// per frame, console logging, PlayerPrefs kept in a JSON file, and Resources loaded from files
	/// next to the program.
	/// </summary>
	public static class Time
	{
		static float m_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static int frameCount { get; private set; }

		// 0 stops game time (time, deltaTime, WaitForSeconds)
		public static float timeScale
		{
			get { return m_timeScale; }
			set { m_timeScale = value; }
		}

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds * m_timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
			m_timeScale = 1f;
		}
	}

	// Prints to standard output.
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("Error: " + message);
		}

		internal static void LogException(Exception e)
		{
			Console.Out.WriteLine("Exception: " + e);
		}

		/// <summary>
		/// Draws nothing in this stub; Unity draws the ray as a line in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public static class Application
	{
		// the folder named by GAME_DATA_DIR, else one under the user's home
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void Quit()
		{
			PlayerLoop.Quit();
		}
	}

	// A store of ints and strings, written to persistentDataPath/playerprefs.json on every
	// change; read again when persistentDataPath changes.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loaded_from;

		static Dictionary<string, string> Store
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (file != loaded_from)
				{
					loaded_from = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type)
		{
			string v;
			return Store.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value)
		{
			Store[key] = type + ":" + value;
			// Writes the file on every set, unlike Unity, which keeps changes in memory until Save
			// is called or the application quits.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v = Get(key, 's');
			return v == null ? defaultValue : v;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		public static void DeleteAll()
		{
			Store.Clear();
			Save();
		}

		public static void Save()
		{
			string json = JsonSerializer.Serialize(Store);
			File.WriteAllText(loaded_from, json);
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// The file under <program folder>/Resources whose path without extension is path; null if none.
		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset))
				return asset;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) != name)
					continue;
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					case ".txt":
					case ".xml":
					case ".json":
					case ".csv":
						asset = new TextAsset(File.ReadAllBytes(file));
						break;
					case ".wav":
						asset = new AudioClip { m_length = WavLength(File.ReadAllBytes(file)) };
						break;
					case ".png":
						asset = new Sprite();
						break;
					default:
						continue;
				}
				asset.name = name;
				loaded[path] = asset;
				return asset;
			}
			return null;
		}

		// seconds of sound in a RIFF/WAVE file (0 for an empty placeholder)
		static float WavLength(byte[] b)
		{
			int channels = 0, rate = 0, bits = 0, data = 0;
			for (int i = 12; i + 8 <= b.Length; )
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt ")
				{
					channels = BitConverter.ToInt16(b, i + 10);
					rate = BitConverter.ToInt32(b, i + 12);
					bits = BitConverter.ToInt16(b, i + 22);
				}
				else if (id == "data")
					data = size;
				i += 8 + size + (size & 1);
			}
			int bytesPerSecond = channels * rate * bits / 8;
			return bytesPerSecond == 0 ? 0f : (float)data / bytesPerSecond;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
	}

	public class AudioClip : Object
	{
		internal float m_length;

		// seconds
		public float length { get { return m_length; } }
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}
}
