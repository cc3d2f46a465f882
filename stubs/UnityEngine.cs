// Stand-in for the Unity engine (4.x scripting API): not the engine, only the members that src/ and the
// example call, doing their plain work in memory so that the scripts run here. Engine.Frame plays one frame;
// what the engine would show, play or load is recorded for the example to print and the tests to read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Num = System.Numerics;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<(float time, int frame, MonoBehaviour owner, string name, Action run)> timers = new List<(float, int, MonoBehaviour, string, Action)>();

		internal static void At(float delay, MonoBehaviour owner, string name, Action run) => timers.Add((Time.time + delay, Time.frameCount, owner, name, run));

		internal static void Cancel(Func<MonoBehaviour, string, bool> match) => timers.RemoveAll(t => match(t.owner, t.name));

		// One frame in the engine's order: Main and Start before a script's first frame, Update, what has come
		// due (invokes, coroutine waits, delayed destroys), LateUpdate, OnGUI; then this frame's input is gone.
		public static void Frame(float step = 0.1f)
		{
			Time.frameCount++;
			Time.deltaTime = step;
			Time.time += step;
			foreach (MonoBehaviour script in Scripts(false))
			{
				script.started = true;
				script.Send("Main");
				script.Send("Start");
			}
			Send("Update");
			foreach (var timer in timers.Where(t => t.time <= Time.time + 0.001f && t.frame < Time.frameCount).OrderBy(t => t.time).ToList())
			{
				if (timers.Remove(timer))
				{
					timer.run();
				}
			}
			Send("LateUpdate");
			GUI.drawn.Clear();
			Send("OnGUI");
			Input.pressed = null;
			GUI.click = null;
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - 0.01f; Time.time < end;)
			{
				Frame();
			}
		}

		// A scene change: every object is destroyed, pending calls are dropped, and the load and spinner
		// requests are served.
		public static void Unload()
		{
			GameObject.all.ToList().ForEach(g => g.Kill());
			timers.Clear();
			Application.loadedLevel = -1;
			Handheld.indicatorStarted = false;
		}

		// A new run, for the tests.
		public static void Reset()
		{
			Unload();
			PlayerPrefs.values.Clear();
			AudioSource.played.Clear();
			Time.time = 0f;
			Screen.sleepTimeout = 0;
			Application.openedURL = null;
			Application.quit = false;
			Input.gyro.enabled = false;
			AdsManager.instance = null;
		}

		static List<MonoBehaviour> Scripts(bool started) => GameObject.Live<MonoBehaviour>().Where(m => m.enabled && m.started == started).ToList();

		static void Send(string message)
		{
			foreach (MonoBehaviour script in Scripts(true))
			{
				GUI.matrix = Matrix4x4.identity;
				script.Send(message);
			}
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		/// <summary>
		/// Only a GameObject can be copied here, and any other Object fails the cast, whereas
		/// Unity's Instantiate clones any Object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ((GameObject)original).Clone(position, rotation);

		public static void Destroy(Object obj, float t = 0f) => Engine.At(t, null, null, obj.Kill);

		internal virtual void Kill() => destroyed = true;
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;
		public Animation animation => GetComponent<Animation>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new() => Add(new T());

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeSelf && g.name == name);

		internal static IEnumerable<T> Live<T>() => all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();

		T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal GameObject Clone(Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
			foreach (Component component in components.Skip(1))
			{
				copy.Add(component.Copy());
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		internal override void Kill()
		{
			if (destroyed)
			{
				return;
			}
			destroyed = true;
			all.Remove(this);
			components.ForEach(c => c.destroyed = true);
			Engine.Cancel((owner, name) => owner?.gameObject == this);
			components.OfType<MonoBehaviour>().Where(m => m.started).ToList().ForEach(m => m.Send("OnDestroy"));
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Animation animation => gameObject.animation;

		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}

		internal void Send(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);

		public void Invoke(string methodName, float time) => Engine.At(time, this, methodName, () => Send(methodName));

		public void CancelInvoke(string methodName) => Engine.Cancel((owner, name) => owner == this && name == methodName);

		// Runs up to the first yield now; resumes once a WaitForSeconds has passed, else the next frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				Engine.At((routine.Current as WaitForSeconds)?.seconds ?? 0f, this, null, () => StartCoroutine(routine));
			}
		}

		public void StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 forward
		{
			get => rotation * new Vector3(0f, 0f, 1f);
			set => rotation = Quaternion.LookRotation(value, Vector3.up);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		int playedFrame = -1;
		// The clip last played, for the host to read.
		public string playing;

		/// <summary>
		/// True only in the frame Play was called; in Unity isPlaying stays true while the clip
		/// runs.
		/// </summary>
		public bool isPlaying => playing != null && playedFrame == Time.frameCount;

		/// <summary>
		/// Any name gives a state, created on first use, whereas Unity returns null for a clip the
		/// Animation does not have.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : states[name] = new AnimationState();

		public void Play(string animation)
		{
			playing = animation;
			playedFrame = Time.frameCount;
		}

		public void Stop() => playing = null;

		internal override Component Copy()
		{
			Animation copy = (Animation)base.Copy();
			copy.states = new Dictionary<string, AnimationState>();
			return copy;
		}
	}

	public class AnimationState
	{
		public float speed = 1f;
		public int layer;
	}

	public class Collider : Behaviour
	{
	}

	public class CharacterController : Collider
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 force;

		/// <summary>
		/// The pushes only add up in force and nothing moves the body, whereas Unity's physics
		/// accelerates it.
		/// </summary>
		public void AddForce(Vector3 f) => force = force + f;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

		/// <summary>
		/// The viewport point is ignored and every ray starts at the camera along its facing,
		/// unlike Unity, which casts through the given point.
		/// </summary>
		public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest enabled collider whose object lies within 0.5 of the ray, ahead of its origin.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float nearest = float.MaxValue;
			Num.Vector3 direction = Num.Vector3.Normalize(ray.direction.num);
			foreach (Collider collider in GameObject.Live<Collider>().Where(c => c.enabled))
			{
				Num.Vector3 offset = collider.transform.position.num - ray.origin.num;
				float along = Num.Vector3.Dot(offset, direction);
				// Only the object's position is tested, not the collider's size or shape as in
				// Unity.
				if (along > 0f && along < nearest && (offset - direction * along).Length() <= 0.5f)
				{
					nearest = along;
					hitInfo = new RaycastHit { collider = collider, point = Vector3.of(ray.origin.num + direction * along) };
				}
			}
			return hitInfo.collider is not null;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		internal Num.Vector3 num => new Num.Vector3(x, y, z);

		internal static Vector3 of(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => of(a.num + b.num);

		public static Vector3 operator -(Vector3 a, Vector3 b) => of(a.num - b.num);

		public static Vector3 operator *(Vector3 a, float d) => of(a.num * d);

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		Num.Quaternion q;

		public static Quaternion identity => new Quaternion { q = Num.Quaternion.Identity };

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Num.Vector3 f = Num.Vector3.Normalize(forward.num), r = Num.Vector3.Normalize(Num.Vector3.Cross(upwards.num, f)), u = Num.Vector3.Cross(f, r);
			return new Quaternion { q = Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(r.X, r.Y, r.Z, 0f, u.X, u.Y, u.Z, 0f, f.X, f.Y, f.Z, 0f, 0f, 0f, 0f, 1f)) };
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = Num.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)) };

		public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.of(Num.Vector3.Transform(point.num, rotation.q));

		internal Num.Matrix4x4 matrix => Num.Matrix4x4.CreateFromQuaternion(q);
	}

	public struct Matrix4x4
	{
		internal Num.Matrix4x4 m;

		public static Matrix4x4 identity => new Matrix4x4 { m = Num.Matrix4x4.Identity };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { m = Num.Matrix4x4.CreateScale(s.num) * q.matrix * Num.Matrix4x4.CreateTranslation(pos.num) };
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static int frameCount;
	}

	public static class Screen
	{
		// Set by the host.
		public static int width = 1280;
		public static int height = 800;
		public static int sleepTimeout;
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();

		public static int Range(int min, int max) => source.Next(min, max);
	}

	public enum KeyCode
	{
		Escape
	}

	public class Gyroscope
	{
		public bool enabled;
	}

	public static class Input
	{
		// The key that the host pressed this frame.
		public static KeyCode? pressed;
		public static readonly Gyroscope gyro = new Gyroscope();

		public static bool GetKeyDown(KeyCode key) => pressed == key;
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;
		// This frame's click, set by the host: screen pixels from the top left.
		public static Vector2? click;
		public static readonly List<Texture> drawn = new List<Texture>();

		public static void DrawTexture(Rect position, Texture image) => drawn.Add(image);

		// True when this frame's click falls in the rect as GUI.matrix scales it; the click is then used up.
		public static bool Button(Rect position, object content, GUIStyle style)
		{
			Num.Matrix4x4.Invert(matrix.m, out Num.Matrix4x4 toLayout);
			Num.Vector3 at = click.HasValue ? Num.Vector3.Transform(new Num.Vector3(click.Value.x, click.Value.y, 0f), toLayout) : new Num.Vector3(-1f);
			bool pressed = at.X >= position.x && at.X <= position.x + position.width && at.Y >= position.y && at.Y <= position.y + position.height;
			click = pressed ? null : click;
			return pressed;
		}
	}

	public class Texture : Object
	{
		public int width;
	}

	public class GUIText : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	public class AnimationClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public static readonly List<AudioClip> played = new List<AudioClip>();

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add(clip);
	}

	public static class PlayerPrefs
	{
		// Kept in memory for the run.
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static string GetString(string key) => values.TryGetValue(key, out object value) ? (string)value : "";

		public static void SetString(string key, string value) => values[key] = value;

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) ? (int)value : defaultValue;

		public static void SetInt(string key, int value) => values[key] = value;

		/// <summary>
		/// Empty here, whereas Unity writes the prefs to disk.
		/// </summary>
		public static void Save()
		{
		}
	}

	/// <summary>
	/// Load never gives null and always returns a Texture, whatever type is asked for, whereas
	/// Unity returns null when no asset is at the path.
	/// </summary>
	public static class Resources
	{
		// The art is missing: a blank placeholder named after the path.
		public static Object Load(string path, Type systemTypeInstance) => new Texture { name = path };
	}

	public static class Application
	{
		public static int loadedLevel = -1;
		public static string openedURL;
		public static bool quit;

		public static void LoadLevel(int index) => loadedLevel = index;

		public static void OpenURL(string url) => openedURL = url;

		public static void Quit() => quit = true;
	}

	public enum AndroidActivityIndicatorStyle
	{
		Large
	}

	public static class Handheld
	{
		public static AndroidActivityIndicatorStyle? indicatorStyle;
		public static bool indicatorStarted;

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => indicatorStyle = style;

		public static void StartActivityIndicator() => indicatorStarted = true;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so AddComponent adds nothing with it, whereas Unity also
		/// adds the required component.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
