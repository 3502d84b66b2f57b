// Stand-in for Unity's engine components (particles, audio, rendering, lights, physics, camera): they keep their values and do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct Particle
		{
			public Vector3 position, velocity;
			public Color32 color;
			public float remainingLifetime, startLifetime, size, rotation;
		}
		// Modules are views on their system, as in Unity: changes to a copy change the system.
		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.m_emissionEnabled; } set { ps.m_emissionEnabled = value; } }
			public MinMaxCurve rate { get { return ps.m_rate; } set { ps.m_rate = value; } }
			public MinMaxCurve rateOverTime { get { return ps.m_rate; } set { ps.m_rate = value; } }
		}
		public struct RotationOverLifetimeModule
		{
			readonly ParticleSystem ps;
			internal RotationOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.m_rotEnabled; } set { ps.m_rotEnabled = value; } }
			public MinMaxCurve z { get { return ps.m_rotZ; } set { ps.m_rotZ = value; } }
		}
		public struct ForceOverLifetimeModule
		{
			readonly ParticleSystem ps;
			internal ForceOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
			public bool enabled { get { return ps.m_forceEnabled; } set { ps.m_forceEnabled = value; } }
		}

		bool m_emissionEnabled = true, m_rotEnabled, m_forceEnabled;
		MinMaxCurve m_rate = new MinMaxCurve(10f), m_rotZ;
		bool m_playing = true;   // playOnAwake

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }
		public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }
		public float emissionRate { get { return m_rate.constantMax; } set { m_rate = new MinMaxCurve(value); } }
		public Color startColor { get; set; } = Color.white;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public int maxParticles { get; set; } = 1000;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		/// <summary>
		/// The parameterless Play and Stop here change only this system, while Unity's versions
		/// also play or stop the child systems.
		/// </summary>
		public void Play() { m_playing = true; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.m_playing = false; }
		/// <summary>
		/// Clear does nothing, GetParticles always returns 0 and SetParticles ignores its input,
		/// while in Unity these read and write the live particles.
		/// </summary>
		public void Clear() { }
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public float time { get; set; }
		public void Play() { isPlaying = clip != null; }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// Both PlayOneShot overloads play nothing and leave isPlaying as it was, while in Unity
		/// they play the clip on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float lowpassResonanceQ { get; set; } = 1f;
	}
	public sealed class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; } = 0.5f;
	}
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	/// <summary>Editor scene-view drawing: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Renderer : Component
	{
		Material m_material;
		public bool enabled { get; set; } = true;
		/// <summary>The renderer's own material (made from the shared one on first use, as Unity does).</summary>
		public Material material
		{
			get { if (m_material == null) m_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null) { name = name }; return m_material; }
			set { m_material = value; sharedMaterial = value; }
		}
		public Material sharedMaterial { get; set; }
		public Material[] materials { get { return new[] { material }; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }
		/// <summary>
		/// These bounds are a box at the transform's position sized by its lossy scale, not the
		/// mesh's world-space box as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Visibility here means only enabled on an active object; in Unity it means some camera
		/// renders it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class ParticleSystemRenderer : Renderer { public Mesh mesh { get; set; } }
	public class ParticleRenderer : Renderer { }
	/// <summary>Legacy particles.</summary>
	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public int particleCount { get { return 0; } }
	}
	public sealed class ParticleAnimator : Component
	{
		public Color[] colorAnimation { get; set; } = { Color.white, Color.white, Color.white, Color.white, Color.white };
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public LightType type { get; set; } = LightType.Directional;
		public LightShadows shadows { get; set; }
	}

	public sealed class Projector : Behaviour
	{
		public Material material { get; set; }
		public float orthographicSize { get; set; } = 10f;
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	/// <summary>Of mass 1.</summary>
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Only ForceMode.Force is scaled by fixedDeltaTime here, so Acceleration acts like
		/// VelocityChange, while Unity also scales Acceleration by the step; nothing ever moves the
		/// body either.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force; }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += mode == ForceMode.Force ? torque * Time.fixedDeltaTime : torque; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>No physics world: rays hit nothing.</summary>
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>The enabled camera tagged MainCamera; the scene always has one, so a blank one is supplied on demand.</summary>
		public static Camera main
		{
			// Where Unity returns null when no enabled camera is tagged MainCamera, this getter
			// makes a new camera object at (0, 1, -10).
			get
			{
				foreach (GameObject go in Scene.Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						var c = (Camera)go.GetComponent(typeof(Camera), false);
						if (c != null && c.enabled) return c;
					}
				var cam = new GameObject("Main Camera") { tag = "MainCamera" };
				cam.transform.position = new Vector3(0, 1, -10);
				return cam.AddComponent<Camera>();
			}
		}
		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p)
		{
			// The ray is always a perspective one through the full screen; orthographic and the
			// camera's viewport are ignored, unlike Unity.
			float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 d = new Vector3((p.x / Screen.width * 2f - 1f) * t * aspect, (p.y / Screen.height * 2f - 1f) * t, 1f);
			return new Ray(transform.position, transform.TransformDirection(d));
		}
	}
}

// The game names these namespaces in using directives only; a namespace exists once it holds a type.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.Events { internal static class Namespace { } }
