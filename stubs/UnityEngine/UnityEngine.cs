// A stand-in for the Unity engine, not the engine itself: the UnityEngine members that the scripts in
// src/ call, each doing that work in plain C#, and what a host needs to lay out a scene and run its frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);
	}

	public class Component : Object
	{
		internal GameObject gameObject;

		// Nothing is drawn here, so hiding an object only clears this flag.
		public bool active = true;

		public Transform transform => gameObject.transform;

		public Rigidbody rigidbody => gameObject.components.OfType<Rigidbody>().FirstOrDefault();
	}

	public class MonoBehaviour : Component
	{
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> scene = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		readonly string name;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		// Host: unloads the scene before the next one is laid out.
		public static void ClearScene() => scene.Clear();

		public static GameObject Find(string name) => scene.Find(found => found.name == name);

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		// The object's own components first, then its children's in order, hidden ones included.
		public Component[] GetComponentsInChildren(Type type)
		{
			var found = components.Where(type.IsInstanceOfType).ToList();
			foreach (var child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren(type));
			return found.ToArray();
		}

		internal static IEnumerable<Rigidbody> Rigidbodies() => scene.SelectMany(found => found.components.OfType<Rigidbody>());
	}

	public class Transform : Component
	{
		// World values throughout: a parent only groups its children, in the order they were added.
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		// Moves along the object's own axes.
		public void Translate(Vector3 translation) => position = position + rotation * translation;
	}

	public enum ForceMode
	{
		Acceleration
	}

	public class Rigidbody : Component
	{
		// Nothing here turns a body, so the flag is only kept.
		public bool freezeRotation;
		public float drag;
		internal Vector3 velocity;
		internal Vector3 acceleration;

		// Acceleration, the only mode here, changes the velocity by this much a second, whatever the mass.
		public void AddRelativeForce(float x, float y, float z, ForceMode mode) => acceleration = acceleration + transform.rotation * new Vector3(x, y, z);
	}

	public static class Physics
	{
		// One step for every Rigidbody: the forces added since the last step change its velocity, drag slows
		// it, then it moves. No gravity, no collisions.
		public static void Simulate(float step)
		{
			foreach (var body in GameObject.Rigidbodies())
			{
				body.velocity = (body.velocity + body.acceleration * step) * (1 / (1 + body.drag * step));
				body.acceleration = new Vector3();
				body.transform.position = body.transform.position + body.velocity * step;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Turns about z, then x, then y: the product of the three turns in the order y * x * z.
		public static Quaternion Euler(float x, float y, float z)
		{
			double toHalfRadians = Math.PI / 360;
			float cx = (float)Math.Cos(x * toHalfRadians), sx = (float)Math.Sin(x * toHalfRadians);
			float cy = (float)Math.Cos(y * toHalfRadians), sy = (float)Math.Sin(y * toHalfRadians);
			float cz = (float)Math.Cos(z * toHalfRadians), sz = (float)Math.Sin(z * toHalfRadians);
			return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}

		// Degrees in [0, 360), read back from the rotation matrix of Euler's order.
		public Vector3 eulerAngles => new Vector3(
			Degrees(Math.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		// Points z along forward with no roll; a zero vector gives no turn.
		public static Quaternion LookRotation(Vector3 forward)
		{
			float length = Vector3.Distance(forward, new Vector3());
			if (length == 0)
				return Euler(0, 0, 0);
			return Euler(Degrees(Math.Asin(-forward.y / length)), Degrees(Math.Atan2(forward.x, forward.z)), 0);
		}

		// Along the shorter way, t held between 0 and 1, normalised.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			float sign = Dot(a, b) < 0 ? -1 : 1;
			var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			float length = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		public static float Angle(Quaternion a, Quaternion b) => Degrees(2 * Math.Acos(Math.Min(Math.Abs(Dot(a, b)), 1)));

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			var axis = new Vector3(rotation.x, rotation.y, rotation.z);
			var twice = Cross(axis, point) * 2;
			return point + twice * rotation.w + Cross(axis, twice);
		}

		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public enum KeyCode
	{
		F1
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static ICollection<string> held = new HashSet<string>();
		static ICollection<string> released = new HashSet<string>();

		// Host: the axes and the held buttons and keys of the next frame; what is not named is let go.
		public static void SetFrame(Dictionary<string, float> frameAxes, ICollection<string> frameHeld)
		{
			released = held.Except(frameHeld).ToList();
			axes = frameAxes;
			held = frameHeld;
		}

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;

		public static bool GetButton(string buttonName) => held.Contains(buttonName);

		// True only on the frame the button is let go.
		public static bool GetButtonUp(string buttonName) => released.Contains(buttonName);

		public static bool GetKey(string name) => held.Contains(name);

		public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
	}

	public static class Time
	{
		// Set by the host for each frame.
		public static float deltaTime { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class GUILayout
	{
		// Standard output is this stand-in's screen: each label is a line on it.
		public static void Label(string text) => Console.WriteLine(text);
	}
}
