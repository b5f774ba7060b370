// Engine stand-in: time, logging, prefs, resources, scenes, screen, platform, input, maths, values, animator,
// colliders, textures, web requests, and audio/vibration (which only record what was played).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at one thirtieth of a second, so every frame lasts the same time; Unity measures
		/// the real time since the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + (message ?? "Null")); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + (message ?? "Null")); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + (message ?? "Null")); }
	}

	// In memory only; Save keeps nothing on disk.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static void Save() { }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	// Reads the game's Resources folder: text files become TextAssets, ".prefab" files (one component class a line,
	// "child: Class" for a named child, "Tween.list: Behaviour.method", or "Component.list: text" for a list of text)
	// become template objects outside the scene.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		private static string folder;

		private static string findFolder()
		{
			string here = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (Directory.Exists(here)) return here;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					string p = Path.Combine(d.FullName, "src", "Resources");
					if (Directory.Exists(p)) return p;
				}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object cached)) return cached;
			folder = folder ?? findFolder();
			if (folder == null) return null;
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			if (file.EndsWith(".prefab")) {
				GameObject go = new GameObject(name, false);
				foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))) {
					// "child: Class" puts the component on a child of that name.
					string[] part = line.Split(':');
					// "Tween.list: Behaviour.method" adds a call of that method to the tween's list, e.g. onFinished: the
					// behaviour on the root, or else the one on the nearest parent once a copy stands in a scene.
					string[] from = part[0].Split('.'), to = part[part.Length - 1].Trim().Split('.');
					if (part.Length == 2 && from.Length == 2) {
						Component tw = go.components.FirstOrDefault(c => c.GetType().Name == from[0].Trim());
						MonoBehaviour mb = go.components.OfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == to[0]);
						object field = tw?.GetType().GetField(from[1].Trim())?.GetValue(tw);
						if (field is List<EventDelegate> list && to.Length == 2)
							list.Add(mb != null ? new EventDelegate(mb, to[1]) : new EventDelegate(null, to[1]) { targetClass = to[0] });
						else if (field is List<string> texts) texts.Add(part[1].Trim());
						else Debug.LogError("Prefab " + path + ": can't wire " + line);
						continue;
					}
					GameObject target = go;
					if (part.Length == 2) {
						target = go.transform.Find(part[0].Trim())?.gameObject ?? new GameObject(part[0].Trim(), false);
						target.transform.SetParent(go.transform, false);
					}
					Type t = SceneRuntime.findType(part[part.Length - 1].Trim());
					if (t == null) Debug.LogError("Prefab " + path + ": no class " + line);
					else SceneRuntime.addComponent(target, t, false);
				}
				asset = go;
			} else asset = new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
			cache[path] = asset;
			return asset;
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		/// <summary>
		/// Always 1280 by 720 in this stub, whereas Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer here, whatever the host; Unity reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Only prints the address; Unity opens it in the browser or the app that handles it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}

	public static class SystemInfo
	{
		private static string id;
		// Stable per machine: a hash of the machine id (or the host name).
		public static string deviceUniqueIdentifier
		{
			get {
				if (id == null) {
					string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
				}
				return id;
			}
		}
	}

	public struct Touch { public Vector2 position; }

	// No touch screen: there are never touches; the mouse stays at the origin.
	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public static class Random
	{
		private static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The maximum is never returned here, since NextDouble stays below 1; Unity's float Range
		/// can also return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public struct Vector2
	{
		public float x, y;
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0f) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Compares components exactly; Unity's Vector3 equality treats vectors that differ only by
		/// a tiny amount as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	// Keeps its parameters and the last state played. Its clips (prefab lines "Animator.clips: <int parameter>=<n> or
	// !=<n> <seconds> once|loop <Behaviour>.<method>") stand in for the controller's states: the first clip whose condition
	// holds plays, from its start whenever the parameter changes; at its end the method of that behaviour, on this object
	// or its nearest parent, is called (an animation event), and a looping clip plays again.
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string currentState;
		public List<string> clips = new List<string>();
		private string playing;
		private object playingValue;
		private float clipTime;
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void Play(string stateName) { currentState = stateName; }

		internal void tick(float deltaTime)
		{
			foreach (string clip in clips) {
				string[] w = clip.Split(' ', StringSplitOptions.RemoveEmptyEntries), condition = w[0].Split(new[] { "!=", "=" }, StringSplitOptions.None);
				if (!parameters.TryGetValue(condition[0], out object value) || (value.ToString() == condition[1]) == w[0].Contains("!=")) continue;
				if (clip != playing || !value.Equals(playingValue)) { playing = clip; playingValue = value; clipTime = 0f; }
				float length = float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
				if (clipTime >= length) return;
				clipTime += deltaTime;
				if (clipTime + 1e-4f < length) return;
				if (w[2] == "loop") clipTime = 0f;
				string[] call = w[w.Length - 1].Split('.');
				MonoBehaviour mb = SceneRuntime.nearest(transform, call[0]);
				if (mb != null) SceneRuntime.send(mb, call[1]);
				return;
			}
			playing = null;
		}
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { }

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// Keeps the image bytes it was given; PNG sizes are read from the header.
	public class Texture2D : Texture
	{
		private byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P') {
				width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			// Returns true even for bytes that are not an image, and data that isn't PNG leaves
			// the size as constructed; Unity returns false when it can't decode the data.
			return true;
		}
		/// <summary>
		/// Returns the loaded bytes unchanged, or an empty array, not a fresh PNG encoding of the
		/// pixels as Unity produces.
		/// </summary>
		public byte[] EncodeToPNG() { return data ?? new byte[0]; }
	}

	public class WWWForm
	{
		internal readonly MultipartFormDataContent content = new MultipartFormDataContent();
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			ByteArrayContent part = new ByteArrayContent(contents);
			part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
			content.Add(part, fieldName, fileName);
		}
	}

	// A real HTTP request (GET, or POST of a form) started at once; a failed one ends too, with error set.
	public class WWW : IDisposable
	{
		private static readonly HttpClient http = new HttpClient();
		private volatile bool done;
		private byte[] data = new byte[0];
		private string err;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			Task.Run(async () => {
				try {
					using HttpResponseMessage r = form == null ? await http.GetAsync(url) : await http.PostAsync(url, form.content);
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				} catch (Exception e) { err = e.Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public int bytesDownloaded { get { return done ? data.Length : 0; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public string error { get { return err; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(8, 8); t.LoadImage(data); return t; } }
		public void Dispose() { }
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// The sample count, channels, frequency and stream flag are ignored and the clip holds
			// only its name, unlike Unity's clip of that length and format.
			return new AudioClip { name = name };
		}
	}

	// Plays nothing: every Play/PlayOneShot is recorded in `played` as "play:<clip>" / "oneShot:<clip>".
	public class AudioSource : Behaviour
	{
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public bool loop;
		public void Play() { played.Add("play:" + clip?.name); }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { played.Add("oneShot:" + clip?.name); }
	}

	public static class Handheld
	{
		public static int vibrateCount;
		public static void Vibrate() { vibrateCount++; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		// Loaded by the runtime at the end of the frame.
		public static void LoadScene(string sceneName) { SceneRuntime.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = SceneRuntime.activeScene }; }
	}
}
