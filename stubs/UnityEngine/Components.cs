// Stand-in for the Unity engine (not Unity): camera, animator, audio, renderers, a minimal rigidbody, input and screen. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Play switches the animator to the named
		/// state.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { }
		public void SetTrigger(string name) { Engine.Print(this.name + ": trigger " + name); }
		public void SetBool(string name, bool value) { Engine.Print(this.name + ": " + name + " = " + (value ? "true" : "false")); }
		public void SetInteger(string name, int value) { Engine.Print(this.name + ": " + name + " = " + value); }
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		/// <summary>
		/// No sound is played in this stub, whereas Unity's AudioSource.Play starts the clip.
		/// </summary>
		public void Play() { }
		public void Play(ulong delay) { }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}

	public class Material
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public enum ForceMode { Force, Impulse }
	public enum RigidbodyConstraints { None, FreezeAll }

	/// <summary>Falls under gravity once pushed and lands on the object tagged Ground (no other collisions).</summary>
	public class Rigidbody : Component
	{
		public float mass = 1;
		public RigidbodyConstraints constraints;
		Vector3 velocity;
		bool flying;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime) * (1 / mass);
			flying = true;
		}

		internal void Simulate()
		{
			if (!flying || constraints == RigidbodyConstraints.FreezeAll) return;
			velocity.y -= 9.81f * Time.fixedDeltaTime;
			transform.position = transform.position + velocity * Time.fixedDeltaTime;
			GameObject ground = Engine.objects.FirstOrDefault(o => o.tag == "Ground");
			if (ground && velocity.y < 0 && transform.position.y <= ground.transform.position.y)
			{
				transform.position = new Vector3(transform.position.x, ground.transform.position.y, transform.position.z);
				velocity = Vector3.zero;
				flying = false;
				// Here only the landing body's own enabled behaviours get OnCollisionEnter; Unity
				// also sends it to the other object's scripts.
				foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
					Engine.Send(b, "OnCollisionEnter", new Collision { gameObject = ground });
			}
		}
	}

	public static class RenderSettings
	{
		public static bool fog = true;
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class RectTransform : Component
	{
		public Vector2 anchoredPosition;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape, Space, LeftShift, F1 }

	public class Gyroscope
	{
		public bool enabled;
		public Vector3 userAcceleration;
	}

	/// <summary>The phone's input, set by the host (or a test) before each frame.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static Gyroscope gyro = new Gyroscope();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame() { keysDown.Clear(); }

		internal static void Clear()
		{
			touches = new Touch[0];
			keysDown.Clear();
			acceleration = new Vector3(0, -1, 0);
			gyro = new Gyroscope();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 320 here, while Unity reports the device's screen density.
		/// </summary>
		public static float dpi = 320;
	}
}
