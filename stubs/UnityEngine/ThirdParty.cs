// Stand-ins for the third-party assets src/ uses (Vectrosity, iTween, UniWebView, MasterAudio, Social)
// and for the Android plug-in and the app store. They keep values; nothing is drawn, heard or bought.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Vectrosity
{
	/// <summary>A line on the vector canvas: it keeps its points, colour and width.</summary>
	public class VectorLine
	{
		static GameObject canvasObject;
		public static readonly List<VectorLine> lines = new List<VectorLine>();
		public static Canvas canvas
		{
			get
			{
				if (canvasObject == null) { canvasObject = new GameObject("VectorCanvas"); canvasObject.AddComponent<Canvas>(); lines.Clear(); }
				return canvasObject.GetComponent<Canvas>();
			}
		}
		public string name;
		public List<Vector3> points3;
		public List<Vector2> points2;
		public float lineWidth;
		public Color color = Color.white;
		public bool active = true;
		public int drawn;
		public VectorLine(string name, List<Vector3> points, float width) { this.name = name; points3 = points; lineWidth = width; Add(); }
		public VectorLine(string name, List<Vector2> points, float width) { this.name = name; points2 = points; lineWidth = width; Add(); }
		void Add() { var c = canvas; lines.Add(this); }
		public void SetColor(Color c) { color = c; }
		public void Draw() { drawn++; }
		public void Draw3D() { drawn++; }
		public static void Destroy(ref VectorLine line) { if (line != null) lines.Remove(line); line = null; }
	}
}

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio { public static void PlaySound(string name) { } }
}

public static class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}
	/// <summary>Moves at once to the end point (no tween is run).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 p = local ? target.transform.localPosition : target.transform.position;
		if (args.ContainsKey("x")) p.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) p.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) p.z = Convert.ToSingle(args["z"]);
		if (local) target.transform.localPosition = p; else target.transform.position = p;
	}
}

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { this.top = top; this.left = left; this.bottom = bottom; this.right = right; }
}
public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }
public static class UniWebViewHelper { public static int screenHeight { get { return Screen.height; } } }

/// <summary>A web view is a renderer here: Load checks that the page is there (file:///android_asset/
/// is the Resources folder's android_asset) and reports the result through OnLoadComplete.</summary>
public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public event LoadCompleteDelegate OnLoadComplete;
	public UniWebViewEdgeInsets insets;
	public bool zoomEnable;
	public string url;
	public bool shown;
	public string pageText;
	public void Load()
	{
		string error = null;
		const string asset = "file:///android_asset/";
		if (url != null && url.StartsWith(asset))
		{
			string file = Path.Combine(Engine.ResourcesDir, "android_asset", url.Substring(asset.Length));
			if (File.Exists(file)) pageText = File.ReadAllText(file); else error = "File not found: " + url;
		}
		else error = "Cannot load " + url;
		OnLoadComplete?.Invoke(this, error == null, error);
	}
	public void Show(bool fade, UniWebViewTransitionEdge edge, float duration, Action finished) { shown = true; }
	public void Hide() { shown = false; }
}

namespace UnityEngine
{
	/// <summary>The leaderboard service: it keeps the scores reported and shows a board by printing it.</summary>
	public static class Social
	{
		class LocalUser : ILocalUser { public bool authenticated { get; set; } public string userName { get { return "player"; } } public string id { get { return "0"; } } public void Authenticate(Action<bool> cb) { authenticated = true; cb?.Invoke(true); } }
		class Score : IScore { public string leaderboardID { get; set; } public long value { get; set; } public string userID { get; set; } public int rank { get; set; } }
		class Board : ILeaderboard
		{
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public TimeScope timeScope { get; set; }
			public UnityEngine.SocialPlatforms.Range range { get; set; }
			public IScore[] scores { get; private set; } = new IScore[0];
			public bool loading { get { return false; } }
			public void LoadScores(Action<bool> cb)
			{
				var list = reported.FindAll(s => s.leaderboardID == id);
				list.Sort((a, b) => b.value.CompareTo(a.value));
				for (int i = 0; i < list.Count; i++) list[i].rank = i + 1;
				scores = list.ToArray();
				cb?.Invoke(true);
			}
		}
		static readonly List<Score> reported = new List<Score>();
		static readonly LocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static ILeaderboard CreateLeaderboard() { return new Board(); }
		public static void ReportScore(long score, string board, Action<bool> cb)
		{
			reported.RemoveAll(s => s.leaderboardID == board && s.userID == user.id);
			reported.Add(new Score { leaderboardID = board, value = score, userID = user.id });
			cb?.Invoke(true);
		}
		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("[leaderboard]");
			foreach (var s in reported) Console.WriteLine("  " + s.leaderboardID + ": " + s.userID + " " + s.value);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } void Authenticate(Action<bool> callback); }
}

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		/// <summary>The game's Java plug-in on the phone: each call answers, a frame later, through
		/// SendMessage to the object the plug-in calls back (see AndroidPlugin).</summary>
		public void Call(string method, params object[] args) { AndroidPlugin.Call(method, args); }
		public T Call<T>(string method, params object[] args) { return default(T); }
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(field); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>
	/// The phone and the store behind the Java plug-in. The device has an id and a MAC made up once
	/// (kept in persistentDataPath). The store account owns no full version and every purchase
	/// fails, unless a test sets PurchaseSucceeds. The full-version calls answer the GameManager
	/// object; the store calls answer "InAppVC".
	/// </summary>
	public static class AndroidPlugin
	{
		/// <summary>Only a test sets this: the next purchases then go through the store.</summary>
		public static bool PurchaseSucceeds;
		public static bool NetworkUp = true;
		/// <summary>The store's prices of the two cash products, as the store formats them.</summary>
		public static string[] Prices = { "$0.99", "$2.99" };

		static string device;
		static string Device
		{
			get
			{
				if (device == null)
				{
					string file = Path.Combine(Application.persistentDataPath, "device.txt");
					if (!File.Exists(file))
					{
						var r = new System.Random();
						string id = Guid.NewGuid().ToString("N").Substring(0, 16);
						string mac = string.Join(":", Array.ConvertAll(new int[6], _ => r.Next(256).ToString("X2")));
						File.WriteAllText(file, id + "` " + mac);
					}
					device = File.ReadAllText(file);
				}
				return device;
			}
		}

		static void Answer(Func<GameObject> target, string method, string value)
		{
			Engine.Post(() =>
			{
				GameObject g = target();
				if (g != null) g.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			});
		}
		static GameObject Manager() { return GameObject.FindWithTag("GameManager"); }
		static GameObject Store() { return GameObject.Find("InAppVC"); }

		public static void Call(string method, object[] args)
		{
			string state = NetworkUp ? "1" : "0";
			switch (method)
			{
				case "javaGetDeviceInfo": Answer(Manager, "DeviceInfo", Device); break;
				case "javaNetworkState":
					if (args.Length > 0 && Convert.ToInt32(args[0]) == 1) Answer(Store, "NetworkState", state);
					else Answer(Manager, "NetworkState", state);
					break;
				case "javaCheckFullVerState": Answer(Manager, "FullVerState", "0"); break;
				case "javaUpgradeFullVer":
					if (PurchaseSucceeds) Answer(Manager, "PurchasedTransaction", "game.package` full_version` " + Guid.NewGuid().ToString("N"));
					else Answer(Manager, "FailedTransaction", null);
					break;
				case "javaInAppInfo": Answer(Store, "unityInAppInfo", Prices.Length + "` " + string.Join("` ", Prices)); break;
				case "javaInAppPurchase":
					if (PurchaseSucceeds) Answer(Store, "unityInAppPurchase", "signature` {\"productId\":\"cash_" + args[0] + "\"}` payload");
					else Answer(Store, "unityInAppPurchaseFail", null);
					break;
				default: Debug.LogWarning("Android plug-in: no method " + method); break;
			}
		}
	}
}
