// Stand-in for the Unity engine's core: objects, components, transforms, maths, time, input, prefs, rendering and audio handles, and the frame loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objName;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return Engine.Clone(original, parent, true, position, rotation);
		}
	}

	public class GameObject : Object {
		public static List<GameObject> All = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;
		/// <summary>
		/// Any string is accepted here. Unity throws when the tag is not defined in the project's
		/// tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, false) {}
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) {
			foreach (Type c in components) if (c != typeof(RectTransform)) AddComponent(c);
		}
		internal GameObject(string name, bool rect) {
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			All.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.Activated(this);
			else if (was && !activeInHierarchy) Engine.Deactivated(this);
		}
		internal void SetActiveSilently(bool value) { active = value; }

		public T GetComponent<T>() { foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy && !Engine.Loading) Engine.Wake((MonoBehaviour)c);
			return c;
		}

		/// <summary>
		/// Only a whole name is matched here. Unity's Find also accepts a path with '/' between
		/// names.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in All) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (value == isEnabled) return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.awake || !gameObject.activeInHierarchy) return;
				if (value) Engine.Enable(mb); else Engine.Send(mb, "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal bool done;
	}

	public class YieldInstruction {}
	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;
		/// <summary>
		/// On an inactive object the coroutine just ends at Advance's first check, with no message.
		/// Unity refuses to start it and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Advance(co);
			return co;
		}
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only the constructor runs here. Unity also calls the new instance's Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			// Only world position and rotation are kept. Unity's worldPositionStays also changes
			// localScale so that the world scale stays the same.
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (!was && gameObject.activeInHierarchy) Engine.Activated(gameObject);
			else if (was && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t == null) return null; }
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public void Translate(Vector3 t) { position += rotation * t; }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
	}

	public class RectTransform : Transform {
		/// <summary>
		/// Anchors and pivot are not modelled, so this is just localPosition's x and y. In Unity it
		/// is measured from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 down { get { return new Vector2(0, -1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static float Angle(Vector2 a, Vector2 b) {
			float d = (float)Math.Sqrt((double)(a.x * a.x + a.y * a.y) * (b.x * b.x + b.y * b.y));
			return d < 1e-15f ? 0 : (float)(Math.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * 180 / Math.PI);
		}
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			double h = angle * Math.PI / 360; Vector3 n = axis.normalized; float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}
		// Unity's order: z, then x, then y.
		public static Quaternion Euler(float ex, float ey, float ez) { return AngleAxis(ey, Vector3.up) * AngleAxis(ex, Vector3.right) * AngleAxis(ez, Vector3.forward); }
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles {
			get {
				float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				double ex = Math.Asin(Mathf.Clamp(-m12, -1, 1)), ey = Math.Atan2(m02, m22), ez = Math.Atan2(m10, m11);
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}
		static float Deg(double r) { float d = (float)(r * 180 / Math.PI) % 360; if (d < 0) d += 360; return Math.Abs(d - 360) < 1e-4f ? 0 : d; }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Slerp(Quaternion a, Quaternion b, float p) {
			double dot = Dot(a, b);
			float sign = dot < 0 ? -1f : 1f;	// the short way round
			dot = Math.Abs(dot);
			// p is not clamped here. Unity's Slerp clamps it to 0..1.
			double wa = 1 - p, wb = p;
			if (dot < 0.9995) {
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = Math.Sin((1 - p) * angle) / sin;
				wb = Math.Sin(p * angle) / sin;
			}
			float fa = (float)wa, fb = (float)wb * sign;
			Quaternion q = new Quaternion(a.x * fa + b.x * fb, a.y * fa + b.y * fb, a.z * fa + b.z * fb, a.w * fa + b.w * fb);
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) {}
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity;
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0; }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The result stays below max. Unity's float Range can also return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;
		// The host names a file to keep progress between runs; without one, prefs live in memory.
		public static void UseFile(string path) {
			file = path; values.Clear();
			if (path != null && File.Exists(path))
				foreach (string line in File.ReadAllLines(path)) { int tab = line.IndexOf('\t'); if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1); }
		}
		public static IEnumerable<KeyValuePair<string, string>> All { get { return values.OrderBy(kv => kv.Key, StringComparer.Ordinal); } }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		/// <summary>
		/// Every set writes the file at once. Unity writes prefs to disk only on Save or at quit.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
		public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Line breaks become spaces, so a value read back can differ from the one set. Unity keeps
		/// the string as given.
		/// </summary>
		public static void SetString(string key, string value) { values[key] = value.Replace("\n", " "); Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static void Save() { if (file != null) File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value)); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Report("Log: " + message); }
		public static void LogError(object message) { Engine.Report("Error: " + message); }
		/// <summary>
		/// Draws nothing here. Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	public static class Application {
		public static string temporaryCachePath { get { string p = Path.Combine(Path.GetTempPath(), "JumpSquad"); Directory.CreateDirectory(p); return p; } }
		/// <summary>
		/// Records the URL in Engine.Reports instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Engine.Report("URL: " + url); }
	}

	public static class Screen {
		/// <summary>
		/// These are fixed sizes. In Unity they are the real screen's size in pixels.
		/// </summary>
		public static int width = 1080, height = 1920;
	}

	public enum TouchPhase { Began, Stationary, Ended, Canceled }
	public enum KeyCode { Mouse0 }
	public struct Touch {
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	// The host sets what the player's finger does; the scripts read it.
	public static class Input {
		public static List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;
		public static bool mouseHeld, mouseDown;
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only button 0 can report a press here. Every other button gives false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && mouseHeld; }
	}

	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
	}

	public enum TextureFormat { RGB24 }
	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		/// <summary>
		/// Nothing is copied, and Apply is empty too. Unity reads the rendered pixels into the
		/// texture, and Apply uploads them.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) {}
		public void Apply() {}
		// A blank (black) RGB PNG of the texture's size: the stand-in has no renderer to read.
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
				for (int row = 0; row < height; row++) z.Write(new byte[1 + width * 3], 0, 1 + width * 3);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8]; BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xffffffff;
			foreach (byte b in head.Skip(4).Concat(data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1; }
			byte[] tail = new byte[4]; BigEndian(tail, 0, ~crc);
			s.Write(head, 0, 8); s.Write(data, 0, data.Length); s.Write(tail, 0, 4);
		}
	}

	public class Renderer : Behaviour {
		public int sortingOrder;
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			// The camera's rotation is ignored and p.z comes back unchanged as z. In Unity, p.z is
			// a distance in front of the camera.
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, p.z);
		}
	}
	public class Canvas : Behaviour {
		public Camera worldCamera;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets the flag and Clear does nothing. No particles are emitted or removed,
		/// unlike Unity.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() {}
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		/// <summary>
		/// Play and PlayOneShot add a line to Engine.Reports instead of making sound, and Stop does
		/// nothing.
		/// </summary>
		public void Play() { Engine.Report("Sound: " + name + " plays " + (clip == null ? "nothing" : clip.name) + " at volume " + volume); }
		public void Stop() {}
		public void PlayOneShot(AudioClip c) { Engine.Report("Sound: " + name + " plays " + (c == null ? "nothing" : c.name) + " at volume " + volume); }
	}

	public class Animator : Behaviour {
		public float speed = 1;
		/// <summary>
		/// Does nothing here. Unity switches the animator to the named state.
		/// </summary>
		public void Play(string stateName) {}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) {} }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() {} public SpaceAttribute(float height) {} }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() {} public TextAreaAttribute(int minLines, int maxLines) {} }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) {} }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName, fileName; public int order; }

	// The frame loop and the lifecycle that Unity runs around the scripts.
	public static class Engine {
		public static readonly List<string> Reports = new List<string>();
		public static bool Loading;
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static float fixedTime;
		public static float FrameTime = 0.02f;

		public static void Report(string line) { Reports.Add(line); }

		// Everything built while Loading stays asleep until Activate wakes the scene, object by object.
		public static void BeginScene() { Reset(); Loading = true; }
		// startFirst: the project's script execution order, scripts whose Start runs before the others'.
		public static void Activate(params Type[] startFirst) {
			Loading = false;
			foreach (GameObject go in GameObject.All.ToArray()) if (go.activeInHierarchy) WakeObject(go);
			startQueue = startQueue.OrderBy(mb => Array.IndexOf(startFirst, mb.GetType()) < 0).ToList();
			RunStarts();
		}

		public static void Reset() {
			foreach (GameObject go in GameObject.All) go.destroyed = true;
			GameObject.All.Clear(); destroyQueue.Clear(); coroutines.Clear(); startQueue.Clear(); Reports.Clear();
			Time.timeScale = 1; Time.time = 0; Time.deltaTime = 0; fixedTime = 0;
			Input.touches.Clear(); Input.mouseDown = Input.mouseHeld = false;
			PlayerPrefs.UseFile(null);
			MEC.Timing.ResetAll();
			Physics2D.ResetAll();
			UnityEngine.Advertisements.Advertisement.ResetAll();
			Facebook.Unity.FB.ResetAll();
			Social.ResetAll();
			Loading = false;
		}

		public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Step(FrameTime); }

		public static void Step(float dt) {
			RunStarts();
			Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime;
			// Update-segment work runs before the fixed steps here. Unity runs FixedUpdate and
			// physics ahead of Update within a frame.
			MEC.Timing.Tick(MEC.Segment.Update, Time.deltaTime);
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-5f) {
				fixedTime -= Time.fixedDeltaTime;
				MEC.Timing.Tick(MEC.Segment.FixedUpdate, Time.fixedDeltaTime);
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			MEC.Timing.Tick(MEC.Segment.LateUpdate, Time.deltaTime);
			// Coroutines resume after the LateUpdate segment here. Unity resumes yield-null and
			// WaitForSeconds coroutines after Update and before LateUpdate.
			foreach (Coroutine co in coroutines.ToArray()) if (!co.done && Time.time >= co.resumeAt) Advance(co);
			coroutines.RemoveAll(c => c.done);
			MEC.Timing.Tick(MEC.Segment.EndOfFrame, Time.deltaTime);	// after the frame is drawn
			RunStarts();
			Input.mouseDown = false;
			// As in Unity a touch is Began only in the frame the finger went down, Stationary while it is held.
			for (int i = 0; i < Input.touches.Count; i++) if (Input.touches[i].phase == TouchPhase.Began) Input.touches[i] = new Touch { phase = TouchPhase.Stationary, position = Input.touches[i].position };
			foreach (var d in destroyQueue.ToArray()) if (d.Value <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}

		internal static void Advance(Coroutine co) {
			try {
				while (co.stack.Count > 0) {
					if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
					IEnumerator it = co.stack.Peek();
					if (!it.MoveNext()) { co.stack.Pop(); continue; }
					object y = it.Current;
					if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
					// Any other yielded value, such as a Coroutine, waits one frame here. Unity
					// waits for a yielded Coroutine to finish.
					co.resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : Time.time + 1e-6f;
					return;
				}
			} catch (Exception e) { Console.Error.WriteLine("Coroutine error: " + e); }
			co.done = true;
		}

		static void RunStarts() {
			while (startQueue.Count > 0) {
				MonoBehaviour mb = startQueue[0]; startQueue.RemoveAt(0);
				if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Send(mb, "Start");
			}
		}

		internal static void Wake(MonoBehaviour mb) {
			if (!mb.awake) { mb.awake = true; Send(mb, "Awake"); }
			if (mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
		}
		internal static void Enable(MonoBehaviour mb) {
			Send(mb, "OnEnable");
			if (!mb.started) startQueue.Add(mb);
		}
		static void WakeObject(GameObject go) {
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
		}
		internal static void Activated(GameObject go) {
			if (Loading || !go.activeInHierarchy) return;
			WakeObject(go);
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Activated(child.gameObject);
		}
		internal static void Deactivated(GameObject go) {
			foreach (Component c in go.components.ToArray()) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null && mb.awake && mb.isEnabled) Send(mb, "OnDisable"); }
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Deactivated(child.gameObject);
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awake) { if (active && mb.isEnabled) Send(mb, "OnDisable"); Send(mb, "OnDestroy"); }
					c.destroyed = true;
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.destroyed = true;
				GameObject.All.Remove(go);
			} else if (obj is Component && !(obj is Transform)) {
				MonoBehaviour mb = obj as MonoBehaviour;
				if (mb != null && mb.awake) { if (mb.isActiveAndEnabled) Send(mb, "OnDisable"); Send(mb, "OnDestroy"); }
				((Component)obj).gameObject.components.Remove((Component)obj);
				obj.destroyed = true;
			} else obj.destroyed = true;
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static MethodInfo FindMethod(Type t, string name, int argc) {
			string key = t.FullName + "." + name + "/" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type c = t; c != null && c != typeof(MonoBehaviour) && m == null; c = c.BaseType)
				m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[key] = m;
		}
		public static void Send(MonoBehaviour mb, string method, params object[] args) {
			MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
			if (m == null) return;
			object r;
			try { r = m.Invoke(mb, args); } catch (TargetInvocationException e) { Console.Error.WriteLine(mb.GetType().Name + "." + method + ": " + e.InnerException); return; }
			if (r is IEnumerator && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine((IEnumerator)r);
		}
		public static void Send(GameObject go, string method, params object[] args) {
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, method, args);
		}

		// Instantiate: clones the hierarchy with its field values, references inside it pointing at the clone.
		internal static T Clone<T>(T original, Transform parent, bool world, Vector3 pos, Quaternion rot) where T : Object {
			GameObject root = original is GameObject ? (GameObject)(object)original : ((Component)(object)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(root, map);
			copy.name = root.name + "(Clone)";
			copy.transform.parentT = parent;
			if (parent != null) parent.children.Add(copy.transform);
			if (world) { copy.transform.position = pos; copy.transform.rotation = rot; }
			else { copy.transform.localPosition = pos; copy.transform.localRotation = rot; }
			foreach (var pair in map.ToArray()) if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (copy.activeInHierarchy && !Loading) Activated(copy);
			return (T)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			GameObject go = new GameObject(src.name, src.transform is RectTransform);
			go.tag = src.tag; go.layer = src.layer;
			go.SetActiveSilently(src.activeSelf);
			map[src] = go; map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go; go.components.Add(n); map[c] = n;
			}
			foreach (Transform child in src.transform.children) {
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentT = t; t.children.Add(cc.transform);
			}
			return go;
		}
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			if (src is Transform) return;
			if (src is Behaviour) ((Behaviour)dst).isEnabled = ((Behaviour)src).isEnabled;
			for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
		}
		/// <summary>
		/// Private fields declared in this assembly are copied even without [SerializeField], and
		/// so are public fields declared elsewhere. Unity's Instantiate copies only serialized
		/// fields.
		/// </summary>
		static bool Serialized(FieldInfo f) {
			if (f.IsInitOnly) return false;
			return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic;
		}
		static object Remap(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			Type t = v.GetType();
			if (v is Array) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList && t.IsGenericType) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate)) {
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (!f.IsInitOnly) f.SetValue(n, Remap(f.GetValue(v), map));
				return n;
			}
			// Other reference values, such as dictionaries, end up shared by the original and the
			// clone. Unity doesn't serialize such fields, so each clone keeps what its own field
			// initializer made.
			return v;
		}
	}
}
