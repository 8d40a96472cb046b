// Stand-in for Unity's runtime services: Time, Input (fed by the host), Debug, Application, PlayerPrefs, Screen, Caching, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime;
	}

	public enum KeyCode { None, Escape, Space, Return, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Touch[] _touches = new Touch[0];
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static Touch[] touches => (Touch[])_touches.Clone();
		public static int touchCount => _touches.Length;
		public static Touch GetTouch(int i) => _touches[i];

		public static void pressKey(KeyCode k) { held.Add(k); down.Add(k); }
		public static void releaseKey(KeyCode k) { held.Remove(k); }
		public static void setTouches(params Touch[] t) { _touches = t; }
		internal static void endFrame() { down.Clear(); }
		internal static void clear() { held.Clear(); down.Clear(); _touches = new Touch[0]; mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		public static List<string> messages = new List<string>();
		public static bool echo = true;

		static void write(string s)
		{
			lock (messages)
				messages.Add(s);
			if (echo)
				Console.WriteLine(s);
		}
		public static void Log(object message) { write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { write("Warning: " + message); }
		public static void LogError(object message) { write("Error: " + message); }
		public static void LogException(Exception e) { write("Exception: " + e); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool quitRequested;

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (c.TwoLetterISOLanguageName == "zh")
					return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				switch (c.TwoLetterISOLanguageName) {
				case "en": return SystemLanguage.English;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "ja": return SystemLanguage.Japanese;
				case "ko": return SystemLanguage.Korean;
				case "ru": return SystemLanguage.Russian;
				case "es": return SystemLanguage.Spanish;
				}
				return SystemLanguage.Unknown;
			}
		}

		public static void Quit()
		{
			Engine.sendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			quitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> prefs;
		static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> all
		{
			get
			{
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file)) {
							int i = line.IndexOf('\t');
							if (i > 0)
								prefs[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int def = 0) { string v; return all.TryGetValue(key, out v) ? int.Parse(v) : def; }
		public static float GetFloat(string key, float def = 0) { string v; return all.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : def; }
		public static string GetString(string key, string def = "") { string v; return all.TryGetValue(key, out v) ? v : def; }
		public static void SetInt(string key, int v) { all[key] = v.ToString(); }
		public static void SetFloat(string key, float v) { all[key] = v.ToString(CultureInfo.InvariantCulture); }

		public static void Save()
		{
			if (prefs == null)
				return;
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (var p in prefs)
				lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Caching
	{
		public static long maximumAvailableDiskSpace;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Dictionary<string, System.Action> layouts = new Dictionary<string, System.Action>();
		static List<KeyValuePair<string, LoadSceneMode?>> pending = new List<KeyValuePair<string, LoadSceneMode?>>();
		static string active = "";

		/// The host registers each scene's layout: code that builds its objects and wires their fields.
		public static void register(string name, System.Action build) { layouts[name] = build; }

		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (!layouts.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pending.Add(new KeyValuePair<string, LoadSceneMode?>(name, mode));
		}

		public static AsyncOperation UnloadSceneAsync(string name)
		{
			pending.Add(new KeyValuePair<string, LoadSceneMode?>(name, null));
			return new AsyncOperation();
		}

		public static Scene GetActiveScene() => new Scene { name = active };

		internal static void reset() { pending.Clear(); active = ""; Engine.sceneForNewObjects = ""; }

		internal static void processPending()
		{
			while (pending.Count > 0) {
				var op = pending[0];
				pending.RemoveAt(0);
				if (op.Value == null) {
					foreach (GameObject go in Engine.objects.ToArray())
						if (go.scene == op.Key && go.transform.parent is null)
							Engine.destroyNow(go);
					continue;
				}
				if (op.Value == LoadSceneMode.Single) {
					foreach (GameObject go in Engine.objects.ToArray())
						if (!go.dontDestroy && go.transform.parent is null)
							Engine.destroyNow(go);
					active = op.Key;
				}
				Engine.sceneForNewObjects = op.Key;
				Engine.build(layouts[op.Key]);
				Engine.sceneForNewObjects = active;
			}
		}
	}
}
