// Stand-in for the Unity engine: the members that src/ and example/ call. No renderer, audio or
// physics simulation; poses, raycasts against spheres and the camera's projection are real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public record struct Vector2(float x, float y);

	public record struct Vector3(float x, float y, float z) {
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
		public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion {
		public const float Deg = MathF.PI / 180;
		N.Quaternion q;
		public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { q = q };
		public static Quaternion identity => N.Quaternion.Identity;
		// Degrees, turned about z, then x, then y
		public static Quaternion Euler(float x, float y, float z) => N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg);
		public static Quaternion Inverse(Quaternion a) => N.Quaternion.Inverse(a.q);
		public static Quaternion operator *(Quaternion a, Quaternion b) => a.q * b.q;
		public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
	}

	public record struct Rect(float x, float y, float width, float height);

	public record struct Color(float r, float g, float b) {
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
	}

	public enum Space { Self }
	public enum TouchPhase { Began, Ended }

	public record struct Touch(Vector2 position, TouchPhase phase);

	public static class Screen {
		/// <summary>
		/// Fixed at 1200 by 800 pixels, unlike Unity, where these report the real display size.
		/// </summary>
		public static int width = 1200, height = 800;
	}

	public static class Time {
		/// <summary>
		/// A plain field that the host advances; in Unity it is read-only and kept by the engine.
		/// </summary>
		public static float timeSinceLevelLoad;
	}

	public static class Input {
		/// <summary>
		/// The host fills and clears this list each frame; Unity's Input.touches is a read-only
		/// array from the device.
		/// </summary>
		public static List<Touch> touches = new();
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int i) => touches[i];
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Makes a bare object with only a Transform and the clone's name; unlike Unity, it
			// copies no components or children of original.
			var o = new GameObject(original.name + "(Clone)");
			o.transform.position = position;
			o.transform.rotation = rotation;
			return o;
		}
	}

	public class GameObject : Object {
		public static List<GameObject> live = new();
		public string tag;
		public bool activeSelf = true;
		public Transform transform;
		List<Component> parts = new();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			live.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() where T : Component => parts.OfType<T>().FirstOrDefault();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { name = name, gameObject = this };
			parts.Add(c);
			return c;
		}

		// Calls the method on each enabled script; inactive objects get no messages
		public void SendMessage(string method)
		{
			foreach (var c in parts.ToArray())
			{
				if (activeSelf && c is Behaviour b && b.enabled)
				{
					c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(c, null);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	// The pose is kept relative to the parent; setting parent keeps the world pose
	public class Transform : Component {
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;
		Transform up;

		public Vector3 position {
			get => up == null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
		}

		public Quaternion rotation {
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}

		public Transform parent {
			get => up;
			set { var p = position; var r = rotation; up = value; position = p; rotation = r; }
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Transform GetChild(int i) => GameObject.live.Select(o => o.transform).Where(t => t.up == this).ElementAt(i);
		public void Translate(float x, float y, float z, Space self) { position += rotation * new Vector3(x, y, z); }
		public void Rotate(float x, float y, float z) { localRotation *= Quaternion.Euler(x, y, z); }

		public void LookAt(Transform target)
		{
			var d = target.position - position;
			rotation = Quaternion.Euler(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) / Quaternion.Deg, MathF.Atan2(d.x, d.z) / Quaternion.Deg, 0);
		}
	}

	// Its corner is the transform's position, a fraction of the screen, plus pixelInset
	public class GUITexture : Behaviour {
		public Rect pixelInset;
		public Color color;

		public bool HitTest(Vector2 p)
		{
			float x = transform.position.x * Screen.width + pixelInset.x, y = transform.position.y * Screen.height + pixelInset.y;
			return p.x >= x && p.x < x + pixelInset.width && p.y >= y && p.y < y + pixelInset.height;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake;
		public float volume, pitch;
		/// <summary>
		/// Neither call plays anything, unlike Unity's AudioSource.
		/// </summary>
		public void Play() { }
		public void PlayOneShot(AudioClip sound) { }
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
	}

	public class Rigidbody : Component {
		/// <summary>
		/// Does nothing, unlike Unity, where it pushes the body.
		/// </summary>
		public void AddForce(float x, float y, float z) { }
	}

	// A sphere around its object's position
	public class Collider : Component {
		public float radius = 1;
	}

	public class Collision {
		public Collider collider;
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Physics {
		// The nearest collider that the ray enters within maxDistance
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			var d = N.Vector3.Normalize(direction);
			var found = false;
			foreach (var c in GameObject.live.Select(o => o.GetComponent<Collider>()).Where(c => c != null))
			{
				N.Vector3 m = origin - c.transform.position;
				float b = N.Vector3.Dot(m, d), t = -b - MathF.Sqrt(b * b - m.LengthSquared() + c.radius * c.radius);
				if (t >= 0 && t <= maxDistance)
				{
					maxDistance = t;
					hit.point = N.Vector3.Add(origin, d * t);
					found = true;
				}
			}
			return found;
		}
	}

	public class Camera : Behaviour {
		public static Camera main;
		public float fieldOfView = 60;

		// Pixels from the screen's bottom left; z is the depth
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			var f = Screen.height / 2f / MathF.Tan(fieldOfView * Quaternion.Deg / 2);
			return new Vector3(Screen.width / 2f + l.x * f / l.z, Screen.height / 2f + l.y * f / l.z, l.z);
		}
	}
}
