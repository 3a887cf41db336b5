// Engine stand-in: time, device values, logging, preferences, resources, scenes and the web request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Time advances a fixed 1/30 s a frame, so runs are repeatable.</summary>
	public static class Time
	{
		/// <summary>
		/// deltaTime ignores timeScale, so setting timeScale to 0 pauses nothing here, unlike
		/// Unity, which scales deltaTime by it.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get { return time; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeScale = 1f;
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get { return (int)Engine.frameCount; } }
		internal static void Advance() { time += deltaTime; }
		internal static void Reset() { time = 0; levelLoadTime = 0; }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 320;
		public static bool fullScreen = true;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Menu, Home, Mouse0 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	/// <summary>No key is ever down. A finger touches only where the host puts it, one frame at a
	/// time (Touch): Fire1 and the first mouse button follow it, as a one-finger touch.</summary>
	public static class Input
	{
		static long frame = -1;
		static TouchPhase phase;
		static Vector2 position;
		/// <summary>The finger's state in the next frame.</summary>
		public static void Touch(TouchPhase p, Vector2 at) { frame = Engine.frameCount + 1; phase = p; position = at; }
		public static void Press() { Touch(TouchPhase.Began, Vector2.zero); }
		public static void Release() { Touch(TouchPhase.Ended, position); }
		static bool On { get { return Engine.frameCount == frame; } }
		public static int touchCount { get { return On ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and never checked, unlike Unity, which throws for an index at or
		/// above touchCount.
		/// </summary>
		public static Touch GetTouch(int i) { return new Touch { phase = phase, position = position, tapCount = 1 }; }
		public static Touch[] touches { get { return On ? new[] { GetTouch(0) } : new Touch[0]; } }
		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButton(int b) { return b == 0 && On && phase != TouchPhase.Ended && phase != TouchPhase.Canceled; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && On && phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && On && phase == TouchPhase.Ended; }
		public static bool GetKeyDown(KeyCode k) { return false; }
		public static bool GetKey(KeyCode k) { return false; }
		public static bool GetKeyUp(KeyCode k) { return false; }
		public static float GetAxis(string name) { return 0; }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
		public static bool GetButton(string name) { return name == "Fire1" && GetMouseButton(0); }
		public static bool multiTouchEnabled { get; set; }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize = 2048;
		public static string deviceUniqueIdentifier { get { return "device"; } }
		public static string deviceModel { get { return "stand-in"; } }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string version { get { return "1.0"; } }
		/// <summary>The folder named by GAME_DATA_DIR, else a folder in the temp directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>Nothing is opened: the URL is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
		public static void Quit() { Console.WriteLine("[quit]"); }
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int l) { level = l; }
		public static void SetQualityLevel(int l, bool apply) { level = l; }
		public static string[] names { get { return new[] { "Low", "Normal", "High" }; } }
	}

	public static class Debug
	{
		/// <summary>Set GAME_LOG=1 to see the game's own log lines; warnings and errors always go to stderr.</summary>
		public static bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		public static readonly List<string> errors = new List<string>();
		public static void Log(object m) { if (verbose) Console.Error.WriteLine("[log] " + m); }
		/// <summary>
		/// Warnings print only when verbose is set, as Log lines do, unlike Unity, which always
		/// logs them.
		/// </summary>
		public static void LogWarning(object m) { if (verbose) Console.Error.WriteLine("[warning] " + m); }
		public static void LogError(object m) { errors.Add(m + ""); Console.Error.WriteLine("[error] " + m); }
		public static void LogException(Exception e) { errors.Add(e.ToString()); Console.Error.WriteLine("[exception] " + e); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	/// <summary>Preferences kept in a file in persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath))
						{
							int i = line.IndexOf('\t');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return values;
			}
		}
		/// <summary>Forgets the values read, so the next call reads the file again (a new start).</summary>
		public static void Reload() { values = null; }
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value)); }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
		public static void SetFloat(string key, float v) { Set(key, v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float def) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { return Values.TryGetValue(key, out string v) ? v : def; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	/// <summary>Prefabs come from the host's table, text assets from the Resources folder, and any
	/// other asset, or a prefab the table lacks, is a blank placeholder named after the path.</summary>
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				if (type == typeof(Object) && !Engine.Prefabs.ContainsKey(path) && ReadText(path) is TextAsset t) return t;
				return Engine.LoadPrefab(path);
			}
			if (type == typeof(TextAsset)) return ReadText(path);
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = path;
			return o;
		}

		static TextAsset ReadText(string path)
		{
			foreach (var ext in textExtensions)
			{
				string file = Path.Combine(Engine.ResourcesDir, path + ext);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation = true;
	}

	/// <summary>A real HTTP POST (or GET without data) made with HttpClient; isDone, error and text as the engine's.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<HttpResponseMessage> request;
		string body, err;
		bool finished;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// Only this machine is reached: any other host fails at once, as with no network.
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.IsLoopback)
			{
				err = "Couldn't resolve host " + (uri == null ? url : uri.Host);
				finished = true;
				return;
			}
			try
			{
				var msg = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					msg.Content = new ByteArrayContent(postData);
					msg.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (msg.Content != null) { msg.Content.Headers.Remove("Content-Type"); msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); } }
						else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
				request = client.SendAsync(msg);
			}
			catch (Exception e) { err = e.Message; finished = true; }
		}

		void Finish()
		{
			if (finished || request == null || !request.IsCompleted) return;
			finished = true;
			if (request.IsFaulted || request.IsCanceled) { err = request.Exception?.GetBaseException().Message ?? "canceled"; return; }
			var r = request.Result;
			body = r.Content.ReadAsStringAsync().Result;
			if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
		}

		/// <summary>Waits a moment for the reply, so a frame loop that polls it does not spin for long.</summary>
		public bool isDone { get { if (!finished && request != null) { try { request.Wait(5); } catch { } } Finish(); return finished; } }
		public string error { get { Finish(); return err; } }
		public string text { get { Finish(); return body ?? ""; } }
		/// <summary>
		/// The text is encoded again as UTF-8, so a binary body comes back altered, unlike Unity,
		/// whose bytes are the raw download.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		/// <summary>
		/// Nothing is aborted, so a request still running carries on, unlike Unity, where Dispose
		/// stops it.
		/// </summary>
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return true; } }
	}

	/// <summary>Loads take effect at the end of the frame, building the scene from the host's table.</summary>
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
		public static void LoadScene(string name) { Engine.LoadScene(name, LoadSceneMode.Single, null); }
		public static void LoadScene(string name, LoadSceneMode mode) { Engine.LoadScene(name, mode, null); }
		public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Engine.LoadScene(name, mode, op);
			return op;
		}
	}
}
