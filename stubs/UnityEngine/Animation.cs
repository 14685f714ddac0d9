// Stands in for the Unity engine: Animation, AnimationState, Animator, AnimationCurve (inert; states are remembered).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public sealed partial class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public float time { get; set; }
		/// <summary>
		/// Always null here; in Unity it is the state that fired the event.
		/// </summary>
		public AnimationState animationState { get { return null; } }
	}

	public partial struct Keyframe
	{
		float m_time, m_value, m_in, m_out;
		public Keyframe(float time, float value) { m_time = time; m_value = value; m_in = 0f; m_out = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { m_time = time; m_value = value; m_in = inTangent; m_out = outTangent; }
		public float time { get { return m_time; } set { m_time = value; } }
		public float value { get { return m_value; } set { m_value = value; } }
		public float inTangent { get { return m_in; } set { m_in = value; } }
		public float outTangent { get { return m_out; } set { m_out = value; } }
		public int tangentMode { get; set; }
	}

	[Serializable]
	public sealed partial class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();
		public AnimationCurve(params Keyframe[] keys) { if (keys != null) m_keys.AddRange(keys); Sort(); }
		public AnimationCurve() { }
		public Keyframe[] keys { get { return m_keys.ToArray(); } set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); } }
		public int length { get { return m_keys.Count; } }
		public Keyframe this[int index] { get { return m_keys[index]; } }
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }
		void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		/// <summary>
		/// If a key already exists at that time, this stub adds a second key, whereas Unity leaves
		/// the curve alone and returns -1.
		/// </summary>
		public int AddKey(Keyframe key) { m_keys.Add(key); Sort(); return m_keys.IndexOf(key); }
		public int MoveKey(int index, Keyframe key) { m_keys[index] = key; Sort(); return m_keys.IndexOf(key); }
		public void RemoveKey(int index) { m_keys.RemoveAt(index); }
		/// <summary>
		/// This stub leaves the tangents unchanged, whereas Unity recomputes them.
		/// </summary>
		public void SmoothTangents(int index, float weight) { }
		// Hermite interpolation between keys, clamped at the ends
		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0) return 0f;
			if (time <= m_keys[0].time) return m_keys[0].value;
			// Before the first key and after the last, the end value is held whatever preWrapMode
			// and postWrapMode say, while Unity loops or ping-pongs for those modes.
			if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
			for (int i = 0; i < n - 1; i++)
			{
				Keyframe a = m_keys[i], b = m_keys[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
				return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
			}
			return m_keys[n - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	public sealed partial class AnimationState : TrackedReference
	{
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float normalizedSpeed { get; set; } = 1f;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}
	public partial class TrackedReference { }

	public sealed partial class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }
		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public AnimationState this[string name] { get { return State(name, false); } }
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		AnimationState State(string name, bool create)
		{
			foreach (AnimationState s in m_states) if (s.name == name) return s;
			if (!create) return null;
			AnimationState n = new AnimationState(name, new AnimationClip { name = name });
			m_states.Add(n);
			return n;
		}
		public void AddClip(AnimationClip clip, string newName) { if (State(newName, false) == null) m_states.Add(new AnimationState(newName, clip)); }
		/// <summary>
		/// The frame range is ignored and the whole clip is added, whereas Unity cuts out those
		/// frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name, false); return s == null ? null : s.clip; }
		public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.enabled; }
		public bool Play() { return Play(clip == null ? "" : clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode is ignored, so every state is stopped, not only those on the same layer as with
		/// Unity's StopSameLayer.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = State(animation, false);
			if (s == null) return false;
			foreach (AnimationState o in m_states) o.enabled = false;
			s.enabled = true; s.time = 0f;
			return true;
		}
		/// <summary>
		/// There is no fade: the state switches at once, where Unity fades weights over fadeLength.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// The queued variants play at once instead of after the current animation ends. They
		/// return the named state itself, not the duplicate state Unity creates.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation) { Play(animation); return State(animation, false); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { Play(animation); return State(animation, false); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { Play(animation); return State(animation, false); }
		public AnimationState PlayQueued(string animation) { Play(animation); return State(animation, false); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return State(animation, false); }
		/// <summary>
		/// No weight is blended here, where Unity fades the state's weight toward targetWeight.
		/// </summary>
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public void Stop() { foreach (AnimationState s in m_states) s.enabled = false; }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) s.enabled = false; }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.time = 0f; }
		public void Sample() { }
		public void SyncLayer(int layer) { }
	}

	public partial class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}
	public partial class AnimatorOverrideController : RuntimeAnimatorController
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}
	public sealed partial class Avatar : Object
	{
		public bool isValid { get { return true; } }
		public bool isHuman { get { return false; } }
	}

	public partial struct AnimatorStateInfo
	{
		internal int m_hash; internal float m_time; internal bool m_loop;
		public int nameHash { get { return m_hash; } }
		public int shortNameHash { get { return m_hash; } }
		public int fullPathHash { get { return m_hash; } }
		public float normalizedTime { get { return m_time; } }
		public float length { get { return 1f; } }
		public int tagHash { get { return 0; } }
		public bool loop { get { return m_loop; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
		public bool IsTag(string tag) { return false; }
	}
	public partial struct AnimatorTransitionInfo
	{
		public int nameHash { get { return 0; } }
		public float normalizedTime { get { return 0f; } }
		public bool IsName(string name) { return false; }
	}
	public partial struct AnimatorClipInfo
	{
		public AnimationClip clip { get; set; }
		public float weight { get; set; }
	}

	// inert: remembers parameters and the last state played
	public sealed partial class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
		readonly Dictionary<int, int> m_layerState = new Dictionary<int, int>();
		float m_stateStart;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized { get { return true; } }
		public bool isHuman { get { return false; } }
		public int layerCount { get { return 1; } }
		public bool hasRootMotion { get { return false; } }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public Vector3 rootPosition { get { return transform.position; } set { } }
		public Quaternion rootRotation { get { return transform.rotation; } set { } }
		public Vector3 bodyPosition { get { return transform.position; } set { } }
		public Quaternion bodyRotation { get { return transform.rotation; } set { } }
		public bool stabilizeFeet { get; set; }
		public bool logWarnings { get; set; }
		public bool fireEvents { get; set; } = true;

		public static int StringToHash(string name)
		{
			// stable hash of the name (the engine's own function is a CRC)
			unchecked
			{
				uint h = 0xFFFFFFFF;
				foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
				{
					h ^= b;
					for (int k = 0; k < 8; k++) h = (h & 1) != 0 ? (h >> 1) ^ 0xEDB88320u : h >> 1;
				}
				return (int)~h;
			}
		}

		T Get<T>(int id) { object v; return m_params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_params[id] = value; }
		/// <summary>
		/// dampTime is ignored and the value is set at once, with no damping toward it as in Unity.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_params[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_params[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		/// <summary>
		/// The trigger stays true until ResetTrigger, whereas Unity clears it when a transition
		/// consumes it.
		/// </summary>
		public void SetTrigger(string name) { m_params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_params[id] = true; }
		public void ResetTrigger(string name) { m_params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_params[id] = false; }
		public bool IsParameterControlledByCurve(string name) { return false; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
		/// <summary>
		/// normalizedTime is ignored and the state always starts now, where Unity starts at that
		/// offset into the state.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_layerState[layer < 0 ? 0 : layer] = stateNameHash;
			m_stateStart = Time.time;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int h; m_layerState.TryGetValue(layerIndex, out h);
			// Here normalizedTime is the seconds since the last Play on any layer, and length is
			// fixed at 1. Unity gives the fraction of the clip played; 2.5 s after Play this stub
			// reads 2.5.
			return new AnimatorStateInfo { m_hash = h, m_time = Time.time - m_stateStart };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		/// <summary>
		/// Always false, since CrossFade switches at once with no transition.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : 0f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public string GetLayerName(int layerIndex) { return "Base Layer"; }
		public int GetLayerIndex(string layerName) { return 0; }
		/// <summary>
		/// Always true, where Unity answers false for a state the layer does not hold.
		/// </summary>
		public bool HasState(int layerIndex, int stateID) { return true; }
		public void Rebind() { }
		public void Update(float deltaTime) { }
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
	}
	public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18 }
}
