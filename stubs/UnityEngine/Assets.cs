// Engine stand-in: art, sound, rendering and animation. They keep their values and draw and play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect = new Rect(0, 0, 100, 100);
		public Texture2D texture;
		public Vector2 pivot;
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, pivot = pivot, name = t == null ? "" : t.name }; }
	}
	public class Texture : Object { public int width = 1, height = 1; }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int w, int h) { width = w; height = h; }
		/// <summary>
		/// Pixels are not stored: GetPixel gives white whatever was set, unlike Unity.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public void Apply() { }
	}
	public class Font : Object { }
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader, where Unity returns null for a name no shader has.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Mesh : Object { }

	/// <summary>Keeps its colour, textures and values by name; nothing is drawn.</summary>
	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public int renderQueue;
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material() { }
		public Material(Material m) { if (m != null) { name = m.name; shader = m.shader; color = m.color; mainTexture = m.mainTexture; foreach (var kv in m.values) values[kv.Key] = kv.Value; } }
		public Material(Shader s) { shader = s; }
		public void SetTexture(string n, Texture t) { values[n] = t; if (n == "_MainTex") mainTexture = t; }
		public Texture GetTexture(string n) { return values.TryGetValue(n, out object v) ? v as Texture : null; }
		public void SetColor(string n, Color c) { values[n] = c; if (n == "_Color") color = c; }
		public Color GetColor(string n) { return values.TryGetValue(n, out object v) && v is Color c ? c : color; }
		public void SetFloat(string n, float f) { values[n] = f; }
		public float GetFloat(string n) { return values.TryGetValue(n, out object v) && v is float f ? f : 0; }
		public void SetTextureOffset(string n, Vector2 o) { mainTextureOffset = o; }
		/// <summary>
		/// Always true here. Unity returns false for a property the shader lacks.
		/// </summary>
		public bool HasProperty(string n) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = { new Material() };
		Material[] instances;
		/// <summary>The object's own copies of its materials, named "name (Instance)", made on first use.</summary>
		public Material[] materials
		{
			get
			{
				if (instances == null)
					instances = Array.ConvertAll(shared, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
				return instances;
			}
			set { instances = value ?? new Material[0]; }
		}
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { if (materials.Length == 0) instances = new Material[1]; instances[0] = value; } }
		public Material[] sharedMaterials { get { return shared; } set { shared = value ?? new Material[0]; instances = null; } }
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { sharedMaterials = new[] { value }; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public Color backgroundColor;
		public bool orthographic;
		public int cullingMask = -1;
		public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }
		/// <summary>
		/// Points pass through unchanged, where Unity projects them through the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
	}
	public class Light : Behaviour { public float intensity = 1; public Color color = Color.white; }

	public class AudioClip : Object { public float length = 1; }

	/// <summary>Keeps clip, volume and state; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot;
		/// <summary>
		/// isPlaying stays true until Stop. In Unity it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float v) { lastOneShot = c; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public float duration = 1;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }
	}

	/// <summary>Keeps its parameters; no animation runs.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1;
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public void SetTrigger(string n) { parameters[n] = true; }
		public void ResetTrigger(string n) { parameters.Remove(n); }
		public bool GetBool(string n) { return parameters.TryGetValue(n, out object v) && v is bool b && b; }
		public void Play(string state) { parameters["state"] = state; }
	}
	public class Animation : Behaviour
	{
		public bool isPlaying;
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string n) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}

	public static class GUI { public static Color color = Color.white; public static int depth; }
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope { Global, FriendsOnly }
	public enum TimeScope { Today, Week, AllTime }
	public struct Range { public int from, count; public Range(int from, int count) { this.from = from; this.count = count; } }
	public interface IScore { string leaderboardID { get; } long value { get; } string userID { get; } int rank { get; } }
	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		TimeScope timeScope { get; set; }
		Range range { get; set; }
		IScore[] scores { get; }
		bool loading { get; }
		void LoadScores(Action<bool> callback);
	}
}
