// Stands in for the Unity engine: the types and members that src/ calls, and Engine.Frame, which
// the host calls once a frame. Nothing is drawn and no physics is simulated: colliders are only
// overlap-tested, and everything rotates about z alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
		public static Vector2 operator *(float f, Vector2 a) => a * f;
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static float SignedAngle(Vector2 from, Vector2 to) =>
			MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / MathF.PI;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
	}

	/// <summary>Only the angle about z.</summary>
	public struct Quaternion
	{
		internal float z;
		public static Quaternion identity => new Quaternion();
		/// <summary>
		/// Only z is kept; Unity's Euler builds a full rotation from all three angles.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
	}

	public enum Space { World, Self }
	public enum KeyCode { Space }
	public enum ForceMode { VelocityChange }
	public sealed class SerializeField : Attribute { }

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// The maximum is never returned here, whereas Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	/// <summary>The host sets deltaTime; each frame adds it to time.</summary>
	public static class Time { public static float deltaTime, time; }
	/// <summary>The host sets the size.</summary>
	public static class Screen { public static int width = 1080, height = 1920; }
	public static class Application { public static int targetFrameRate; }
	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	/// <summary>The host sets these for one frame (a tap is mouse button 0 going down).</summary>
	public static class Input
	{
		public static bool tap, space;
		public static float horizontal;
		public static bool GetMouseButtonDown(int button) => button == 0 && tap;
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Space && space;
		public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;
	}

	/// <summary>Save writes the values to the file at path, which is read back on first use.</summary>
	public static class PlayerPrefs
	{
		static string file = "playerprefs.txt";
		static Dictionary<string, string> values;
		public static string path { set { file = value; values = null; } }
		static Dictionary<string, string> Values => values ??= File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
			: new Dictionary<string, string>();
		public static float GetFloat(string key, float defaultValue = 0) =>
			Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		/// <summary>
		/// Ints are stored as floats under the same key, so GetInt reads a value saved with
		/// SetFloat; Unity keeps the two types apart and gives the default on a mismatch.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => (int)GetFloat(key, defaultValue);
		public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetInt(string key, int value) => SetFloat(key, value);
		public static void Save() => File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
	}

	/// <summary>Stands in for the platform leaderboard: keeps every score reported.</summary>
	public static class Social
	{
		public static readonly List<long> reportedScores = new List<long>();
		/// <summary>
		/// The callback runs at once with true; Unity's platform leaderboard answers later and can
		/// report failure.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores.Add(score);
			callback(true);
		}
	}

	public class Object
	{
		/// <summary>The copy is active and awake.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			var copy = original.Copy();
			copy.transform.position = position;
			copy.transform.angle = rotation.z;
			copy.transform.parent = parent;
			Engine.Wake();
			return copy;
		}
		public static void Destroy(GameObject obj) => obj.destroyed = true;
		public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true, destroyed;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject()
		{
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public T AddComponent<T>() where T : Component, new()
		{
			// Awake waits for Engine.Wake at the end of a scene load or Instantiate; Unity calls
			// it within AddComponent on an active object.
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive(bool value) => active = value;
		internal bool Live => active && !destroyed && (transform.parent?.gameObject.Live ?? true);
		internal bool Gone => destroyed || (transform.parent?.gameObject.Gone ?? false);

		internal GameObject Copy()
		{
			var copy = new GameObject { tag = tag, layer = layer };
			copy.transform.position = transform.position;
			copy.transform.angle = transform.angle;
			foreach (var component in components.Skip(1))
			{
				// A shallow copy: a field that points at a component or object of the original
				// still points there, whereas Unity's Instantiate remaps references inside the
				// copied hierarchy to the copy.
				var clone = (Component)component.Clone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour)
					behaviour.awoken = behaviour.started = false;
				copy.components.Add(clone);
			}
			foreach (var child in transform.children)
				child.gameObject.Copy().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal object Clone() => MemberwiseClone();
	}

	/// <summary>Position is in world space; moving a transform moves its children with it.</summary>
	public class Transform : Component
	{
		Vector3 worldPosition;
		Transform parentTransform;
		internal float angle;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get => worldPosition;
			set
			{
				foreach (var child in children)
					child.position += value - worldPosition;
				worldPosition = value;
			}
		}
		public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform value) => parent = value;
		/// <summary>
		/// Only the z angle changes; x and y are ignored, unlike Unity.
		/// </summary>
		public void Rotate(float x, float y, float z) => angle += z;
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				float radians = angle * MathF.PI / 180, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
				translation = new Vector3(translation.x * cos - translation.y * sin, translation.x * sin + translation.y * cos, translation.z);
			}
			position += translation;
		}
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class Canvas : Behaviour { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera");
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>Awake, Start and Update are the scripts' own methods, found by name.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal void Call(string method) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, steps = routine });
	}

	public class ParticleSystem : Component
	{
		float velocityXMultiplier = 1;
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { system = this };
		public struct VelocityOverLifetimeModule
		{
			internal ParticleSystem system;
			public float xMultiplier { get => system.velocityXMultiplier; set => system.velocityXMultiplier = value; }
		}
	}

	public class BoxCollider2D : Component { public Vector2 size = new Vector2(1, 1); }
	public class BoxCollider : Component { public Vector3 size = new Vector3(1, 1, 1); }

	/// <summary>Keeps the velocity that scripts set and add to; it doesn't move the body.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
		public Vector2 normal;
		public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
	}

	public static class Physics2D
	{
		/// <summary>Only distance 0 is used: an overlap test against the boxes.</summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance)
		{
			foreach (var box in Object.FindObjectsOfType<BoxCollider2D>())
			{
				Vector2 center = box.transform.position;
				float dx = Physics.Outside(origin.x, center.x, box.size.x), dy = Physics.Outside(origin.y, center.y, box.size.y);
				float gap = MathF.Sqrt(dx * dx + dy * dy);
				if (gap > radius)
					continue;
				if (gap == 0) // inside: the normal points from the center
				{
					dx = origin.x - center.x;
					dy = origin.y - center.y;
					gap = MathF.Sqrt(dx * dx + dy * dy) + 1e-6f;
				}
				return new RaycastHit2D { transform = box.transform, normal = new Vector2(dx / gap, dy / gap) };
			}
			return new RaycastHit2D();
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The layer mask is honoured, but only unrotated boxes are tested; Unity checks every
		/// collider shape.
		/// </summary>
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
			Object.FindObjectsOfType<BoxCollider>().Any(box =>
			{
				Vector3 c = box.transform.position;
				float dx = Outside(position.x, c.x, box.size.x), dy = Outside(position.y, c.y, box.size.y), dz = Outside(position.z, c.z, box.size.z);
				return (layerMask & 1 << box.gameObject.layer) != 0 && dx * dx + dy * dy + dz * dz <= radius * radius;
			});

		/// <summary>How far p lies beyond a box's side on one axis.</summary>
		internal static float Outside(float p, float center, float size) => p - Math.Clamp(p, center - size / 2, center + size / 2);
	}

	/// <summary>The engine's loop: the host calls Frame once a frame.</summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float resumeTime;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(string name, LoadSceneMode mode)> loads = new List<(string, LoadSceneMode)>();
		static bool inFrame;

		/// <summary>Scripts, then coroutines and tweens; destroys and scene loads complete at the end.</summary>
		public static void Frame()
		{
			inFrame = true;
			Time.time += Time.deltaTime;
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (!behaviour.enabled || !behaviour.gameObject.Live)
					continue;
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
				behaviour.Call("Update");
			}
			foreach (var routine in routines.ToArray())
				if (Time.time >= routine.resumeTime)
					Resume(routine);
			DG.Tweening.Tweener.StepAll();
			EndFrame();
			Input.tap = Input.space = false;
			Input.horizontal = 0;
			inFrame = false;
		}

		/// <summary>Outside a frame the scene loads at once.</summary>
		internal static void Load(string name, LoadSceneMode mode)
		{
			loads.Add((name, mode));
			// Unity finishes LoadScene on a later frame; here the load happens at the end of the
			// current Frame, or at once outside one.
			if (!inFrame)
				EndFrame();
		}

		static void EndFrame()
		{
			Purge();
			foreach (var (name, mode) in loads.ToArray())
			{
				if (mode == LoadSceneMode.Single)
				{
					objects.ForEach(o => o.destroyed = true);
					Purge();
				}
				SceneManager.scenes[name]();
				Wake();
			}
			loads.Clear();
		}

		static void Purge()
		{
			routines.RemoveAll(routine => routine.owner.gameObject.Gone);
			foreach (var o in objects.Where(o => o.Gone).ToArray())
			{
				o.transform.parent?.children.Remove(o.transform);
				objects.Remove(o);
			}
		}

		internal static void Wake()
		{
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
				if (!behaviour.awoken)
				{
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
		}

		internal static void Resume(Routine routine)
		{
			routines.Remove(routine);
			if (!routine.steps.MoveNext())
				return;
			routine.resumeTime = Time.time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
			routines.Add(routine);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>The host registers how each named scene is built.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Load(sceneName, mode);
	}
}

namespace UnityEngine.iOS
{
	/// <summary>Stands in for the app store's review prompt: counts the prompts asked for.</summary>
	public static class Device
	{
		public static int reviewRequests;
		public static void RequestStoreReview() => reviewRequests++;
	}
}

// Imported by src/MonoPInvokeCallbackAttribute.cs; none of its types is called.
namespace AOT
{
	class Namespace { }
}
