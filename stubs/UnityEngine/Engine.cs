// Stand-in for the Unity engine (UnityEngine): values, time, input, physics, screen, storage and
// devices. Nothing is rendered; a device prints what it would do.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y) : this(x, y, 0) { }

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 one => new Vector3(1, 1, 1);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static int Min(int a, int b) => Math.Min(a, b);

		public static float Pow(float f, float p) => (float)Math.Pow(f, p);

		public static int FloorToInt(float f) => (int)Math.Floor(f);

		public static int CeilToInt(float f) => (int)Math.Ceiling(f);

		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// min inclusive, max exclusive.
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
	}

	public static class Debug
	{
		/// <summary>
		/// Log output goes to standard error here instead of Unity's console, which keeps it apart
		/// from the screen printed on standard output.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);

		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class Time
	{
		// Scaled time: it stands still while timeScale is 0.
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode
	{
		Escape,
	}

	public static class Input
	{
		internal static bool mouseDown, backDown;
		internal static GameObject target;

		/// <summary>
		/// This is always zero, unlike Unity, which reports the pointer's position; touches are
		/// found through Input.target instead.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && backDown;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		public static void Quit() => Host.Quit();

		public static void OpenURL(string url) => Console.WriteLine("[open] " + url);
	}

	// A phone's screen.
	public static class Screen
	{
		public static int width => 640;

		public static int height => 1136;
	}

	// No assets are packed: nothing loads.
	public static class Resources
	{
		public static void UnloadUnusedAssets() { }

		public static Object Load(string path) => null;
	}

	public struct Ray { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Host.roots)
					if (root.tag == "MainCamera" && root.activeSelf && root.GetComponent<Camera>() is Camera camera)
						return camera;
				return null;
			}
		}

		/// <summary>
		/// This is always an empty ray; the stub's Physics ignores it and hits Input.target.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray();
	}

	public class Collider : Component
	{
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	public class BoxCollider : Collider { }

	// The touched object stands for the point under the finger.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			RaycastHit[] hits = RaycastAll(ray);
			hit = hits.Length > 0 ? hits[0] : default;
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			GameObject target = Input.target;
			Collider collider = target ? target.GetComponent<Collider>() : null;
			// At most one hit comes back: the touched object's first Collider, and only if it is
			// enabled and active in the hierarchy, unlike Unity, which returns every collider
			// along the ray.
			if (collider && collider.enabled && target.activeInHierarchy)
				return new[] { new RaycastHit { collider = collider } };
			return new RaycastHit[0];
		}
	}

	// A one-second burst once played.
	public class ParticleSystem : Component
	{
		public float startSize = 1;
		public float duration = 1;
		bool playing;
		float startTime;

		public bool isStopped => !playing || time >= duration;

		public bool isPaused => false;

		public float time => playing ? Time.time - startTime : 0;

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public enum TextureFormat
	{
		RGB24,
	}

	// A blank image: no renderer draws the screen.
	public class Texture2D : Object
	{
		readonly int width, height;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		/// <summary>
		/// Unlike Unity, which encodes the texture's pixels, this always writes a PNG of the given
		/// size whose pixel bytes are all zero, since ReadPixels stores nothing.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
				zlib.Write(new byte[(width * 3 + 1) * height]);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			var number = new byte[4];
			BigEndian(number, 0, data.Length);
			png.Write(number);
			png.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(number, 0, (int)~crc);
			png.Write(number);
		}

		static void BigEndian(byte[] target, int at, int value)
		{
			for (int i = 0; i < 4; i++)
				target[at + i] = (byte)(value >> (24 - 8 * i));
		}
	}

	public class WWWForm
	{
		internal readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) => fields.Add(fieldName + "=" + value);

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) =>
			fields.Add(fieldName + "=" + fileName + " (" + contents.Length + " bytes)");
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// Kept in the file the host opens, written at every change so it survives a restart.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
					if (line.Split('\t', 2) is { Length: 2 } pair)
						values[pair[0]] = pair[1];
		}

		public static bool HasKey(string key) => values.ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) =>
			values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;

		public static string GetString(string key, string defaultValue = "") =>
			values.TryGetValue(key, out string value) ? value : defaultValue;

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void SetString(string key, string value)
		{
			values[key] = value;
			Write();
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Write();
		}

		static void Write()
		{
			if (file == null) return;
			var lines = new List<string>();
			foreach (var pair in values)
				lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	// A device: it prints what would play.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		bool looping;

		public void Play()
		{
			looping = loop;
			// Volume is ignored here, unlike Unity, which plays at the source's volume; the
			// printed line is the only sign that a clip played.
			Console.WriteLine("[sound] " + clip?.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			if (looping)
				Console.WriteLine("[sound] stop " + clip?.name);
			looping = false;
		}
	}
}
