// Stand-in for the Unity engine (UnityEngine): renderer, physics, audio, animation, camera, particles, GUI and the Android bridge.
// Plain: they keep what is set and answer what is read; nothing is drawn, simulated or played. Art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void Apply() { }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public void SetFloat(string propertyName, float value) { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		public Material[] materials { get; set; } = { new Material() };
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { velocity = velocity + force * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque * Time.fixedDeltaTime; }
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rotation) { this.rotation = rotation; }
	}
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider { }
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}
	/// <summary>No scene geometry is written, so a ray hits nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play(string animation) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
	}
	public class Animator : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}
	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; } = true;
		public float startSize { get; set; }
		public float startSpeed { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera))) if (c.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class GUITexture : Behaviour
	{
		/// <summary>No screen is drawn, so no point is on the texture.</summary>
		public bool HitTest(Vector3 screenPosition) { return false; }
	}
	public static class GUI
	{
		public static string TextArea(Rect position, string text) { return text; }
	}

	public delegate void AndroidJavaRunnable();
	/// <summary>No Java VM: an object keeps its class name and the calls made on it; a static field read as an object is another such object, as a string its name.</summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Stand-in only: every call made on a Java object, as "class.method(arguments)", for a host or test to read.</summary>
		public static readonly List<string> calls = new List<string>();
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public override string ToString() { return className; }
		void Record(string methodName, object[] args) { calls.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { Record(methodName, args); return default(ReturnType); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { Record(methodName, args); return default(ReturnType); }
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			object value = typeof(FieldType) == typeof(string) ? fieldName : typeof(FieldType) == typeof(AndroidJavaObject) ? new AndroidJavaObject(fieldName) : null;
			return (FieldType)value;
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI { internal static class NamespacePlaceholder { } }
