// Stands in for the Unity engine: renderers, colliders, rigidbody, light, audio, particles, navigation, projector
// (inert components that keep what is set on them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

	public partial class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Only the enabled flag and active state count here; in Unity isVisible is true only while
		/// some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }
		public Vector4 lightmapTilingOffset { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public bool useLightProbes { get; set; }
		public Transform probeAnchor { get; set; }
		/// <summary>
		/// A zero-size box at the transform's position in this stub; Unity gives the world-space
		/// bounds of what is drawn.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material material
		{
			// Unlike Unity, which gives the renderer its own copy of the shared material on first
			// access, this returns the shared material itself. A new Material is made only for an
			// empty slot.
			get
			{
				if (m_materials.Length == 0) m_materials = new Material[] { new Material() };
				else if (m_materials[0] == null) m_materials[0] = new Material();
				return m_materials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { for (int i = 0; i < m_materials.Length; i++) if (m_materials[i] == null) m_materials[i] = new Material(); return (Material[])m_materials.Clone(); } set { sharedMaterials = value; } }
		/// <summary>
		/// Both calls do nothing here: nothing is stored, and dest is left as it was; Unity applies
		/// and reads back the block.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { }
	}

	public sealed partial class MaterialPropertyBlock
	{
		/// <summary>
		/// These methods store nothing in this stub, unlike Unity's property block.
		/// </summary>
		public void Clear() { }
		public void SetColor(string name, Color value) { }
		public void SetFloat(string name, float value) { }
		public void SetTexture(string name, Texture value) { }
		public void SetVector(string name, Vector4 value) { }
	}

	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
		public void BakeMesh(Mesh mesh) { }
	}
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public partial class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public partial class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public bool autodestruct { get; set; }
	}

	public sealed partial class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// The UI is laid out in pixels with no depth to speak of: a box collider is hit where the ray's
		// line crosses the rectangle of its box (x and y in its own space), whatever the distance.
		// Other colliders are never hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			BoxCollider box = this as BoxCollider;
			if (box == null || !enabled) return false;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 p = Math.Abs(d.z) < 1e-9f ? o : o + d * ((box.center.z - o.z) / d.z);
			if (Math.Abs(p.x - box.center.x) > Math.Abs(box.size.x) * 0.5f || Math.Abs(p.y - box.center.y) > Math.Abs(box.size.y) * 0.5f) return false;
			// distance and normal are left at their defaults here; Unity's hit fills them in.
			hitInfo = new RaycastHit { point = transform.TransformPoint(p), collider = this };
			return true;
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}
	public partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}
	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		public bool smoothSphereCollisions { get; set; }
	}
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public partial class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public Vector3 velocity { get; private set; }
		/// <summary>
		/// Always true in this stub; Unity reports true only when the last move touched the ground.
		/// </summary>
		public bool isGrounded { get { return true; } }
		public bool detectCollisions { get; set; } = true;
		public CollisionFlags collisionFlags { get { return CollisionFlags.None; } }
		/// <summary>
		/// Moves straight through everything and always reports no collision; Unity's Move stops
		/// and slides at colliders.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero; return CollisionFlags.None; }
		/// <summary>
		/// The full speed, y included, is applied with no gravity, and the result is always true;
		/// Unity ignores the y speed, adds gravity, and reports whether the controller is grounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed) { transform.position += speed * Time.deltaTime; velocity = speed; return true; }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public sealed partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Sets the transform at once; Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		/// <summary>
		/// The force and torque methods have empty bodies, so velocity changes only when it is set
		/// directly.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddForce(float x, float y, float z) { }
		public void AddTorque(Vector3 torque) { }
		public void AddExplosionForce(float force, Vector3 position, float radius) { }
		public void Sleep() { }
		public void WakeUp() { }
		public bool IsSleeping() { return true; }
	}

	public partial class Collision
	{
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Rigidbody rigidbody { get; set; }
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}
	public partial struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}
	public partial struct ControllerColliderHit { }

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public sealed partial class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
		public LightRenderMode renderMode { get; set; }
		public Texture cookie { get; set; }
		public Flare flare { get; set; }
	}
	public sealed partial class Flare : Object { }

	public sealed partial class Projector : Behaviour
	{
		public float nearClipPlane { get; set; } = 0.1f;
		public float farClipPlane { get; set; } = 100f;
		public float fieldOfView { get; set; } = 60f;
		public float aspectRatio { get; set; } = 1f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 10f;
		public int ignoreLayers { get; set; }
		public Material material { get; set; }
	}

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public sealed partial class AudioSource : Behaviour
	{
		bool m_playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool bypassEffects { get; set; }
		public int priority { get; set; } = 128;
		public float time { get; set; }
		public int timeSamples { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float panLevel { get; set; } = 1f;
		public float pan { get; set; }
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		/// <summary>
		/// Reads false for a clip that does not loop, even right after Play; Unity reports true
		/// until the clip ends.
		/// </summary>
		public bool isPlaying { get { return m_playing && clip != null && loop; } }
		public void Play() { m_playing = true; }
		public void Play(ulong delay) { m_playing = true; }
		public void PlayDelayed(float delay) { m_playing = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
		public void UnPause() { m_playing = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		/// <summary>
		/// Leaves samples as it is; Unity fills the array with output or spectrum data.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { }
	}
	public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }
	public sealed partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
	public sealed partial class ParticleSystem : Component
	{
		bool m_playing, m_paused;
		float m_startedAt;
		// a system that does not loop stops after its duration and the last particles' lifetime
		public bool isPlaying { get { if (m_playing && !loop && Time.time >= m_startedAt + startDelay + duration + startLifetime) m_playing = false; return m_playing; } }
		public bool isStopped { get { return !isPlaying && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float time { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float gravityModifier { get; set; }
		public int maxParticles { get; set; } = 1000;
		/// <summary>
		/// Always 0 here, since no particles are simulated; Clear, Simulate and Emit below have
		/// empty bodies.
		/// </summary>
		public int particleCount { get { return 0; } }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public uint randomSeed { get; set; }
		public void Play() { Play(true); }
		/// <summary>
		/// withChildren is ignored and child systems are not started; Unity plays them too.
		/// </summary>
		public void Play(bool withChildren) { if (!m_playing) m_startedAt = Time.time; m_playing = true; m_paused = false; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_playing = false; m_paused = false; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { m_playing = false; m_paused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}
	public sealed partial class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
		public Mesh mesh { get; set; }
		public float lengthScale { get; set; } = 2f;
		public float velocityScale { get; set; }
		public float cameraVelocityScale { get; set; }
		public float maxParticleSize { get; set; } = 0.5f;
	}

	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public sealed partial class NavMeshPath
	{
		public Vector3[] corners { get; set; } = new Vector3[0];
		public NavMeshPathStatus status { get; set; }
		public void ClearCorners() { corners = new Vector3[0]; }
	}
	public partial struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}
	// inert: no navigation mesh; the agent stands where it is put
	public sealed partial class NavMeshAgent : Behaviour
	{
		Vector3 m_destination;
		public Vector3 destination { get { return m_destination; } set { m_destination = value; } }
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float baseOffset { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool autoBraking { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public int avoidancePriority { get; set; } = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public int walkableMask { get; set; } = -1;
		public Vector3 velocity { get; set; }
		public Vector3 desiredVelocity { get { return Vector3.zero; } }
		public Vector3 nextPosition { get { return transform.position; } set { } }
		public Vector3 steeringTarget { get { return m_destination; } }
		/// <summary>
		/// Fixed values in this stub, so code that waits for remainingDistance to reach
		/// stoppingDistance goes on at once; Unity computes them from the agent's path.
		/// </summary>
		public float remainingDistance { get { return 0f; } }
		public bool hasPath { get { return false; } }
		public bool pathPending { get { return false; } }
		public bool isPathStale { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public bool isStopped { get; set; }
		public NavMeshPath path { get; set; } = new NavMeshPath();
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public bool SetDestination(Vector3 target) { m_destination = target; return true; }
		/// <summary>
		/// A straight path with two corners, from the agent to the target, and always true; Unity
		/// routes the path along the navigation mesh.
		/// </summary>
		public bool CalculatePath(Vector3 target, NavMeshPath p) { if (p != null) p.corners = new Vector3[] { transform.position, target }; return true; }
		public bool SetPath(NavMeshPath p) { path = p; return true; }
		public void ResetPath() { }
		public void Stop() { isStopped = true; }
		public void Stop(bool stopUpdates) { isStopped = true; }
		public void Resume() { isStopped = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
		public void Move(Vector3 offset) { transform.position += offset; }
		public bool SamplePathPosition(int passableMask, float maxDistance, out NavMeshHit hit) { hit = new NavMeshHit { position = transform.position }; return false; }
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) { hit = new NavMeshHit { position = targetPosition }; return false; }
		public bool FindClosestEdge(out NavMeshHit hit) { hit = new NavMeshHit { position = transform.position }; return false; }
	}
	public sealed partial class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// Always succeeds, at the source point itself, whatever the distance or mask; Unity finds
		/// the nearest point on the mesh or fails.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = sourcePosition, hit = true }; return true; }
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path) { if (path != null) path.corners = new Vector3[] { sourcePosition, targetPosition }; return true; }
		/// <summary>
		/// Always false, meaning nothing is in the way, with the hit placed at the target.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask) { hit = new NavMeshHit { position = targetPosition }; return false; }
	}
}
