// Stand-in for Unity's audio (AudioClip, AudioSource) and animation (Animation, AnimationState, AnimationClip, Animator): blank clips with a name and a length, playback tracked in game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		// Unity's way to make a clip from code; here it makes a blank clip of lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, stream); }
	}

	// Plays nothing: it tracks what is playing and for how long, in game time (Time.timeDouble).
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		[NonSerialized] double playStart;
		[NonSerialized] float seek;
		[NonSerialized] int seenFrame = -10;
		float pitchValue = 1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		public float pitch
		{
			get { return pitchValue; }
			set { float t = Running ? Elapsed : 0f; pitchValue = value; if (playing) playStart = Time.timeDouble - (Speed > 0f ? t / Speed : 0f); }
		}
		float Speed { get { return Math.Abs(pitchValue); } }
		float Elapsed { get { return (float)(Time.timeDouble - playStart) * Speed; } }
		bool Running
		{
			get
			{
				if (!playing) return false;
				if (clip == null || !loop && Elapsed >= clip.length - 1e-5f) { playing = false; seek = 0f; }
				return playing;
			}
		}

		public bool isPlaying { get { return Running && enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
		public float time
		{
			get
			{
				if (!Running) return seek;
				float t = Elapsed;
				return loop && clip.length > 0f ? t % clip.length : t;
			}
			set
			{
				float t = Math.Max(0f, value);
				if (Running) playStart = Time.timeDouble - (Speed > 0f ? t / Speed : 0f);
				else seek = t;
			}
		}

		public void Play()
		{
			if (clip == null) { playing = false; return; }
			playStart = Time.timeDouble - (Speed > 0f ? seek / Speed : 0f);
			seek = 0f;
			playing = true;
		}
		public void Stop() { playing = false; seek = 0f; }
		public void Pause() { if (Running) { seek = time; playing = false; } }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
		// Not Unity API: the clips PlayOneShot played on this source, with their volume scale, for hosts that check what was heard.
		public List<KeyValuePair<AudioClip, float>> oneShots { get { return shots ?? (shots = new List<KeyValuePair<AudioClip, float>>()); } }
		[NonSerialized] List<KeyValuePair<AudioClip, float>> shots;

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * Math.Max(0.01f, Time.timeScale));
		}

		// Play On Awake: when the source enters the scene active, and again whenever it comes back after being inactive or disabled.
		internal override void OnAttachedToScene()
		{
			if (!enabledValue || !gameObject.activeInHierarchy) return;
			seenFrame = Time.frameCount;
			if (playOnAwake) Play();
		}
		internal override void EngineUpdate()
		{
			if (!enabledValue) { seenFrame = -10; return; }
			if (seenFrame < Time.frameCount - 1) { Stop(); if (playOnAwake) Play(); }
			seenFrame = Time.frameCount;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationClip : Object
	{
		public AnimationClip() { }
		public float length { get; internal set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }

		// Not Unity API: a blank clip with a name and a length, for hosts that stand in for the imported clips.
		public static AnimationClip Blank(string name, float length) { return new AnimationClip { name = name, length = length }; }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner; this.name = name; this.clip = clip; wrapMode = clip.wrapMode;
		}
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Start() { if (!enabled) time = speed < 0f ? length : 0f; enabled = true; weight = 1f; }
		internal void Halt() { enabled = false; time = 0f; weight = 0f; }
		internal void Advance(float dt)
		{
			time += dt * speed;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong) return;
			if (mode == WrapMode.ClampForever) { time = Mathf.Clamp(time, 0f, length); return; }
			if (speed >= 0f ? time >= length - 1e-5f : time <= 1e-5f) Halt();
		}
	}

	// Legacy animation: the states play in game time and stop after their clip's length unless they wrap.
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		[NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] int seenFrame = -10;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		AnimationState State(string name, bool create)
		{
			if (name == null) return null;
			if (states.TryGetValue(name, out AnimationState s)) return s;
			int i = clipNames.IndexOf(name);
			if (i < 0 && clip != null && clip.name == name) { AddClip(clip, name); i = clipNames.IndexOf(name); }
			if (i < 0)
			{
				if (!create) return null;
				AddClip(AnimationClip.Blank(name, 1f), name);
				i = clipNames.IndexOf(name);
			}
			return states[name] = new AnimationState(this, name, clips[i]);
		}
		void BuildStates() { for (int i = 0; i < clipNames.Count; i++) State(clipNames[i], false); }

		// Unity returns null for a name it has no clip for; here every name gets a blank 1 s clip so the scripts run.
		public AnimationState this[string name] { get { return State(name, true); } }
		public IEnumerator GetEnumerator() { BuildStates(); return new List<AnimationState>(states.Values).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			int i = clipNames.IndexOf(newName);
			if (i >= 0) { clips[i] = clip; states.Remove(newName); }
			else { clips.Add(clip); clipNames.Add(newName); }
		}
		public AnimationClip GetClip(string name) { int i = clipNames.IndexOf(name); return i >= 0 ? clips[i] : null; }

		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { return states.TryGetValue(name ?? "", out AnimationState s) && s.enabled; }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			// Unlike Unity, which returns false when it has no clip by that name, any name here
			// gets a blank 1 s clip, so Play reaches Start and returns true.
			AnimationState s = State(animation, true);
			if (s == null) return false;
			foreach (AnimationState o in states.Values)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Halt();
			s.Start();
			return true;
		}
		// No blending: the fade is immediate.
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored, and so is the fade in Unity's sense: other states on the
		/// layer (or all states, for StopAll) halt at once rather than blending out.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { foreach (AnimationState s in states.Values) s.Halt(); }
		public void Stop(string name) { if (states.TryGetValue(name ?? "", out AnimationState s)) s.Halt(); }

		internal override void OnAttachedToScene()
		{
			if (!enabledValue || !gameObject.activeInHierarchy) return;
			seenFrame = Time.frameCount;
			if (playAutomatically && clip != null) Play();
		}
		internal override void EngineUpdate()
		{
			if (!enabledValue) { seenFrame = -10; return; }
			if (seenFrame < Time.frameCount - 1 && playAutomatically && clip != null) Play();
			seenFrame = Time.frameCount;
			foreach (AnimationState s in new List<AnimationState>(states.Values)) if (s.enabled) s.Advance(Time.deltaTime);
		}
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal int name, tag, fullHash;
		internal float time, len;
		internal bool looping;
		public int nameHash { get { return name; } }
		public int tagHash { get { return tag; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return len; } }
		public bool loop { get { return looping; } }
		public bool IsName(string name) { return this.name != 0 && (Animator.StringToHash(name) == this.name || Animator.StringToHash(name) == fullHash); }
		public bool IsTag(string tag) { return this.tag != 0 && Animator.StringToHash(tag) == this.tag; }
	}

	// Mecanim without a state machine asset: parameters keep what is set; the current state is the one last given to Play or CrossFade.
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		[NonSerialized] string stateName;
		[NonSerialized] float stateTime;
		[NonSerialized] Dictionary<Transform, KeyValuePair<Vector3, Quaternion>> pose;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		float Get(string name) { return name != null && parameters.TryGetValue(name, out float v) ? v : 0f; }
		void Set(string name, float value) { if (name != null) parameters[name] = value; }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = Get(name);
			Set(name, dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime));
		}
		public float GetFloat(string name) { return Get(name); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public int GetInteger(string name) { return (int)Math.Round(Get(name)); }
		public void SetBool(string name, bool value) { Set(name, value ? 1f : 0f); }
		public bool GetBool(string name) { return Get(name) != 0f; }
		/// <summary>
		/// The trigger stays at 1 until ResetTrigger, because this stub has no transitions to
		/// consume it, whereas Unity clears a trigger when a transition uses it.
		/// </summary>
		public void SetTrigger(string name) { Set(name, 1f); }
		public void ResetTrigger(string name) { Set(name, 0f); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		/// <summary>
		/// The layer argument is ignored: there is a single current state. A normalizedTime of
		/// NegativeInfinity keeps the current time if the same state is played again, and otherwise
		/// resets it to 0.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime;
			else if (stateName != this.stateName) stateTime = 0f;
			this.stateName = stateName;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		/// <summary>
		/// The layer index is ignored. Unlike Unity, which reports the state's own clip and tag,
		/// length here is always 1 and loop is always true, and the tag hash equals the name hash.
		/// Because len is 1, normalizedTime is just the seconds accumulated by EngineUpdate times
		/// speed, so it can grow past 1 without wrapping.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (stateName == null) return new AnimatorStateInfo { len = 1f };
			int hash = StringToHash(stateName);
			// IsName accepts either the bare state name or the name prefixed with "Base Layer.".
			// For example, after Play("Run"), both IsName("Run") and IsName("Base Layer.Run") are
			// true.
			return new AnimatorStateInfo { name = hash, tag = hash, fullHash = StringToHash("Base Layer." + stateName), time = stateTime, len = 1f, looping = true };
		}

		// A CRC-32 of the name, as Unity's hashes are: deterministic across runs.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		internal override void EngineUpdate()
		{
			if (enabledValue && stateName != null) stateTime += Time.deltaTime * speed;
		}

		// Bound when it first comes into the scene active: the pose of the bones under it (their local places then), which it
		// gives them again every frame while enabled, after the scripts' Update as Unity's animation step does; physics moves
		// the bones of non-kinematic bodies.
		internal override void OnAttachedToScene()
		{
			if (pose != null || !gameObject.activeInHierarchy) return;
			pose = new Dictionary<Transform, KeyValuePair<Vector3, Quaternion>>();
			foreach (Transform bone in transform.SelfAndDescendants()) if (bone != transform) pose[bone] = new KeyValuePair<Vector3, Quaternion>(bone.localPosition, bone.localRotation);
		}
		internal void Pose()
		{
			if (!enabledValue) return;
			foreach (var bone in pose)
			{
				Rigidbody body = bone.Key.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic) { bone.Key.localPosition = bone.Value.Key; bone.Key.localRotation = bone.Value.Value; }
			}
		}
	}
}
