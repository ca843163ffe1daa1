// Stand-in for the Unity engine: the types and members the scripts call, and the frame a host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
	public static Vector2 up => new(0, 1);
	public static Vector2 zero => default;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
}

public record struct Vector3(float x, float y, float z)
{
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
	public static Vector3 operator -(Vector3 a) => a * -1;
	public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public record struct Color(float r, float g, float b, float a)
{
	public static Color yellow => new(1, 0.92f, 0.016f, 1);
	public static Color white => new(1, 1, 1, 1);
}

public static class Mathf
{
	public static float Abs(float f) => Math.Abs(f);
}

public static class Time
{
	/// <summary>
	/// Both are writable fields here, advanced only by Engine.Frame; in Unity, Time.time and
	/// Time.deltaTime are read-only.
	/// </summary>
	public static float deltaTime, time;
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
	public static int quitCount;
	/// <summary>
	/// Only counts the call, whereas Unity closes the running player.
	/// </summary>
	public static void Quit() => quitCount++;
}

public static class Input
{
	public static Dictionary<string, float> axes = new();
	public static HashSet<string> buttons = new(), last = new();
	/// <summary>
	/// Returns the stored value unsmoothed, or 0 for an unknown name; Unity smooths keyboard axes
	/// and throws for an axis that is not set up in the Input Manager.
	/// </summary>
	public static float GetAxis(string name) => axes.GetValueOrDefault(name);
	public static bool GetButton(string name) => buttons.Contains(name);
	public static bool GetButtonDown(string name) => buttons.Contains(name) && !last.Contains(name);
}

public class GameObject
{
	public string name, tag;
	public Transform transform;
	public List<Component> components = new();

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.objects.Add(this);
	}

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag).ToArray();
}

public class Component
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool started;
	public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public class Transform : Component
{
	public Vector3 localPosition;
	Transform parentTransform;
	Vector3 origin => parentTransform?.position ?? default;
	public Vector3 position { get => origin + localPosition; set => localPosition = value - origin; }

	public Transform parent { get => parentTransform; set { var p = position; parentTransform = value; position = p; } }

	public void Translate(Vector3 v) => position += v;
}

public class Camera : Behaviour
{
	public float orthographicSize;
}

public class SpriteRenderer : Behaviour
{
	public Color color;
	public bool flipX;
}

public class Animator : Behaviour
{
	Dictionary<string, bool> bools = new();
	public void SetBool(string name, bool value) => bools[name] = value;
	public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

public class Rigidbody2D : Component
{
	public Vector2 velocity;
}

public class Collider2D : Behaviour
{
	public bool isTrigger;
	public Vector2 size = new(1, 1);
}

/// <summary>
/// Overlap tests this collider as a box of its inherited size, unlike Unity, whose CircleCollider2D
/// uses a radius.
/// </summary>
public class CircleCollider2D : Collider2D { }

public record Collision2D(Transform transform);

public record AudioClip(float length);

public class AudioSource : Behaviour
{
	public AudioClip clip;
	float until;
	public bool isPlaying => Time.time < until;
	public void Play() => PlayOneShot(clip);
	public void PlayOneShot(AudioClip clip) => until = Math.Max(until, Time.time + clip.length);
	public void Stop() => until = 0;
}

public record WaitForSeconds(float seconds);

public static class Engine
{
	public static List<GameObject> objects = new();
	static HashSet<(Collider2D, Collider2D)> contacts = new();
	static List<(IEnumerator routine, float at)> waits = new();
	const float skin = 0.01f;

	public static void Reset()
	{
		objects.Clear();
		contacts.Clear();
		waits.Clear();
		Input.axes.Clear();
		Input.buttons.Clear();
		Input.last.Clear();
		Time.time = 0;
		Application.quitCount = 0;
	}

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		var scripts = All<MonoBehaviour>();
		foreach (var m in scripts.Where(m => m.enabled && !m.started)) {
			m.started = true;
			Call(m, "Start");
		}
		foreach (var body in All<Rigidbody2D>())
			Move(body);
		Touch();
		foreach (var m in scripts.Where(m => m.enabled))
			Call(m, "Update");
		foreach (var w in waits.FindAll(w => w.at <= Time.time)) {
			waits.Remove(w);
			Resume(w.routine);
		}
		Input.last = new(Input.buttons);
	}

	internal static void Resume(IEnumerator routine)
	{
		// Only WaitForSeconds yields work here, because a yielded null makes the seconds lookup
		// throw; Unity resumes such a routine on the next frame.
		if (routine.MoveNext())
			waits.Add((routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
	}

	static List<T> All<T>() => objects.SelectMany(g => g.components).OfType<T>().ToList();

	static void Call(MonoBehaviour m, string method, params object[] args) =>
		m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, args);

	static bool Overlap(Collider2D a, Collider2D b)
	{
		var d = a.transform.position - b.transform.position;
		return Mathf.Abs(d.x) <= (a.size.x + b.size.x) / 2 + skin && Mathf.Abs(d.y) <= (a.size.y + b.size.y) / 2 + skin;
	}

	/// <summary>
	/// Only lands falling bodies on the tops of solid colliders; Unity's physics also blocks
	/// sideways and upward movement.
	/// </summary>
	static void Move(Rigidbody2D body)
	{
		var t = body.transform;
		var c = body.GetComponent<Collider2D>();
		float bottom = t.position.y - c.size.y / 2;
		body.velocity.y -= 9.81f * Time.deltaTime;
		t.position += new Vector3(body.velocity.x, body.velocity.y, 0) * Time.deltaTime;
		if (body.velocity.y > 0) return;
		foreach (var o in All<Collider2D>()) {
			float top = o.transform.position.y + o.size.y / 2;
			if (o != c && o.enabled && !o.isTrigger && bottom >= top - skin && Overlap(c, o)) {
				t.position = t.position with { y = top + c.size.y / 2 };
				body.velocity.y = 0;
			}
		}
	}

	static void Touch()
	{
		var cols = All<Collider2D>().FindAll(c => c.enabled);
		var now = cols.SelectMany((a, i) => cols.Skip(i + 1).Select(b => (a, b))).Where(p => p.a.gameObject != p.b.gameObject
			&& (p.a.GetComponent<Rigidbody2D>() ?? p.b.GetComponent<Rigidbody2D>()) != null && Overlap(p.a, p.b)).ToHashSet();
		foreach (var (a, b) in contacts.Union(now).ToList()) {
			string message = (a.isTrigger || b.isTrigger ? "OnTrigger" : "OnCollision")
				+ (!contacts.Contains((a, b)) ? "Enter" : now.Contains((a, b)) ? "Stay" : "Exit") + "2D";
			Tell(a, b, message);
			Tell(b, a, message);
		}
		contacts = now;
	}

	static void Tell(Collider2D self, Collider2D other, string message)
	{
		foreach (var m in self.gameObject.components.OfType<MonoBehaviour>())
			Call(m, message, message.StartsWith("OnTrigger") ? other : new Collision2D(other.transform));
	}
}
