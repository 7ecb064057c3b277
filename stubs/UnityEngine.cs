// Stand-in for the Unity engine: the members that the scripts call, and PlayerLoop, which runs their
// Start, Update and coroutines on fixed game time. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine {

public enum KeyCode { Escape }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
public struct Quaternion { }
public struct Color { public static Color white; }

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new(0, 0, 0);
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
}

public static class Mathf {
	public static float Cos(float f) => (float)Math.Cos(f);
}

public static class Random {
	static System.Random r = new();
	public static float value => (float)r.NextDouble();
	public static float Range(float min, float max) => min + value * (max - min);
	public static int Range(int min, int max) => r.Next(min, max);
}

public static class Time {
	public static float time, deltaTime = 0.05f;
}

public static class PlayerPrefs {
	/// <summary>
	/// Kept only in memory for the process, unlike Unity, which saves these to disk.
	/// </summary>
	internal static Dictionary<string, int> ints = new();
	public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
	public static void SetInt(string key, int value) { ints[key] = value; }
}

public static class Input {
	// Keys released this frame; cleared at the end of each frame.
	public static HashSet<KeyCode> released = new();
	public static bool GetKeyUp(KeyCode key) => released.Contains(key);
}

public static class Application {
	// Builds the named scene; set by the start.
	public static Action<string> builder;
	public static void LoadLevel(string name) {
		// Destroys every object and builds the new scene at once, within the call; Unity finishes
		// loading at the next frame and keeps DontDestroyOnLoad objects.
		foreach (var g in GameObject.scene.ToArray()) g.Kill();
		Console.WriteLine("LoadLevel " + name);
		builder(name);
	}
}

public static class SystemInfo {
	/// <summary>
	/// Fixed to the machine name and the OS version string, unlike Unity, which reports the
	/// device's own identifier and model.
	/// </summary>
	public static string deviceUniqueIdentifier = Environment.MachineName;
	public static string deviceModel = Environment.OSVersion.VersionString;
}

public class Object {
	public string name;
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		// Only a GameObject can be cloned, and only its own components, shallowly; Unity also
		// accepts a component and clones the whole hierarchy, children included.
		var o = (GameObject)original;
		var g = new GameObject(o.name + "(Clone)") { layer = o.layer, tag = o.tag, activeSelf = o.activeSelf };
		foreach (var c in o.components) {
			var k = (Component)c.MemberwiseClone();
			k.gameObject = g;
			if (k is MonoBehaviour b) b.started = false;
			g.components.Add(k);
		}
		g.transform.localScale = o.transform.localScale;
		g.transform.position = position;
		g.transform.rotation = rotation;
		return g;
	}
	/// <summary>
	/// Only a GameObject is removed when due; a component passed here is left in place, where Unity
	/// would remove it.
	/// </summary>
	public static void Destroy(Object obj, float t = 0) { PlayerLoop.destroys.Add((obj, Time.time + t)); }
}

public class GameObject : Object {
	internal static List<GameObject> scene = new();
	internal List<Component> components = new();
	internal bool alive = true;
	public Transform transform;
	public int layer;
	public string tag = "Untagged";
	public bool activeSelf { get; internal set; } = true;
	public bool activeInHierarchy => alive && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public GameObject(string name = "New Game Object") {
		this.name = name;
		transform = new Transform { gameObject = this };
		scene.Add(this);
	}
	public void SetActive(bool value) { activeSelf = value; }
	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		// Unity's serializer leaves public array fields as empty arrays.
		foreach (var f in typeof(T).GetFields())
			if (f.FieldType.IsArray) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
		components.Add(c);
		return c;
	}
	public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		var args = value == null ? new object[0] : new[] { value };
		bool received = false;
		foreach (var b in components.OfType<MonoBehaviour>().ToArray()) received |= b.Call(methodName, args);
		if (!received && options == SendMessageOptions.RequireReceiver) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
	}
	internal void Kill() {
		alive = false;
		scene.Remove(this);
		foreach (Transform c in transform) c.gameObject.Kill();
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component, IEnumerable {
	Transform _parent;
	List<Transform> children = new();
	public Vector3 localPosition, localScale = new(1, 1, 1);
	public Quaternion rotation;
	public Transform parent {
		get => _parent;
		set {
			var p = position;
			_parent?.children.Remove(this);
			_parent = value;
			_parent?.children.Add(this);
			position = p;
		}
	}
	// Parents carry no rotation or scale here.
	public Vector3 position {
		get => _parent == null ? localPosition : _parent.position + localPosition;
		set => localPosition = _parent == null ? value : value - _parent.position;
	}
	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		// Rodrigues' rotation of the offset from point (clockwise seen from the axis' tip, as in Unity).
		Vector3 v = position - point, k = axis;
		float a = angle * (float)Math.PI / 180, c = (float)Math.Cos(a), s = (float)Math.Sin(a), d = (k.x * v.x + k.y * v.y + k.z * v.z) * (1 - c);
		var kv = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
		position = point + v * c + kv * s + k * d;
	}
	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class MonoBehaviour : Component {
	internal bool started;
	public static void print(object message) { Console.WriteLine(message); }
	public void StartCoroutine(IEnumerator routine) { PlayerLoop.Step(new PlayerLoop.Routine { owner = this, body = routine }); }
	public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(Repeat(methodName, time, repeatRate)); }
	IEnumerator Repeat(string methodName, float time, float repeatRate) {
		yield return new WaitForSeconds(time);
		while (true) {
			Call(methodName);
			yield return new WaitForSeconds(repeatRate);
		}
	}
	// A method that returns IEnumerator runs as a coroutine.
	internal bool Call(string methodName, params object[] args) {
		var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= args.Length);
		if (m == null) return false;
		if (m.Invoke(this, args.Take(m.GetParameters().Length).ToArray()) is IEnumerator e) StartCoroutine(e);
		return true;
	}
}

public class WaitForSeconds {
	public float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// A real HTTP GET; error is set when it fails.
public class WWW {
	static HttpClient http = new() { Timeout = TimeSpan.FromSeconds(10) };
	internal Task task;
	public string error;
	public WWW(string url) {
		task = Task.Run(async () => {
			try { await http.GetStringAsync(url); } catch (Exception e) { error = e.Message; }
		});
	}
}

// Looks along +z, with a 60 degree field of view and a square view.
public class Camera : Component {
	const float tan = 0.57735f;
	public Vector3 WorldToViewportPoint(Vector3 p) {
		var d = p - transform.position;
		return new Vector3(d.x / (2 * tan * d.z) + 0.5f, d.y / (2 * tan * d.z) + 0.5f, d.z);
	}
	public Vector3 ViewportToWorldPoint(Vector3 v) =>
		transform.position + new Vector3((v.x - 0.5f) * 2 * tan * v.z, (v.y - 0.5f) * 2 * tan * v.z, v.z);
}

// These keep what they were asked.
public class ParticleEmitter : Component {
	public List<Vector3> emitted = new();
	public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation = 0, float angularVelocity = 0) { emitted.Add(pos); }
}

public class AudioClip : Object { }

public class AudioSource : Component {
	public static List<(AudioClip clip, Vector3 position, float volume)> played = new();
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { played.Add((clip, position, volume)); }
}

public class Rigidbody : Component {
	public float drag;
	public bool useGravity;
	public Vector3 force;
	/// <summary>
	/// The force is only summed; nothing moves the body, unlike Unity's physics.
	/// </summary>
	public void AddForce(Vector3 f) { force += f; }
}

public class TrailRenderer : Component {
	public float startWidth, endWidth, time;
	public bool enabled;
}

// Each frame: Start for new components, Update, coroutines, then due Destroys.
public static class PlayerLoop {
	internal class Routine { internal MonoBehaviour owner; internal IEnumerator body; internal Func<bool> ready; }
	static List<Routine> routines = new();
	internal static List<(Object obj, float time)> destroys = new();
	static int frame;

	public static void Frame() {
		Time.time = ++frame * Time.deltaTime;
		var waiting = routines.ToArray();
		var live = GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		foreach (var b in live)
			if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; b.Call("Start"); }
		foreach (var b in live)
			if (b.started && b.gameObject.activeInHierarchy) b.Call("Update");
		foreach (var r in waiting)
			if (!r.owner.gameObject.alive || r.ready()) Step(r);
		foreach (var d in destroys.ToArray())
			if (d.time <= Time.time) { destroys.Remove(d); (d.obj as GameObject)?.Kill(); }
		Input.released.Clear();
	}

	public static void Run(float seconds) {
		for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) Frame();
	}

	// Runs a coroutine to its next yield; a WWW resumes it once the request ends.
	internal static void Step(Routine r) {
		routines.Remove(r);
		if (!r.owner.gameObject.alive || !r.body.MoveNext()) return;
		var y = r.body.Current;
		float wake = Time.time + ((y as WaitForSeconds)?.seconds ?? 0);
		// A yielded WWW blocks the whole frame until the request ends, where Unity keeps running
		// frames meanwhile.
		r.ready = y is WWW w ? () => w.task.Wait(-1) : () => Time.time >= wake;
		routines.Add(r);
	}

	public static void Reset() {
		foreach (var g in GameObject.scene.ToArray()) g.Kill();
		routines.Clear();
		destroys.Clear();
		frame = 0;
		Time.time = 0;
		PlayerPrefs.ints.Clear();
		AudioSource.played.Clear();
		AndroidJavaClass.calls.Clear();
	}
}

}
