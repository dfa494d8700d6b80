// Stand-in for Unity's ParticleSystem and legacy ParticleEmitter: play state, timing and particle counts are kept per frame; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	// Particles as batches (birth time, count, lifetime) on a component's own clock.
	internal sealed class ParticleBatches
	{
		readonly List<Vector3> items = new List<Vector3>();
		internal void Add(float clock, float count, float lifetime, int max)
		{
			count = Mathf.Min(count, max - Total(clock));
			if (count > 0f && lifetime > 0f) items.Add(new Vector3(clock, count, lifetime));
		}
		internal void Prune(float clock) { items.RemoveAll(b => clock >= b.x + b.z); }
		internal void Clear() { items.Clear(); }
		internal float Total(float clock)
		{
			float n = 0f;
			foreach (Vector3 b in items) if (clock < b.x + b.z) n += b.y;
			return n;
		}
		internal int Count(float clock) { return Mathf.FloorToInt(Total(clock) + 1e-3f); }
	}

	public sealed class ParticleSystem : Component
	{
		enum State { Stopped, Playing, Paused }
		[NonSerialized] State state;
		[NonSerialized] float elapsed, clock;
		[NonSerialized] int lastFrame = int.MinValue;
		[NonSerialized] ParticleBatches particles = new ParticleBatches();
		[NonSerialized] bool autoStarted;
		bool playOnAwakeValue = true;

		// Turning it off before the first frame also undoes the start it made when the system entered the scene.
		public bool playOnAwake
		{
			get { return playOnAwakeValue; }
			set { playOnAwakeValue = value; if (!value && autoStarted) { state = State.Stopped; elapsed = 0f; autoStarted = false; } }
		}
		public bool loop { get; set; } = true;
		// Read-only in Unity 4 (set in the inspector); settable here so the host can build systems.
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float startRotation { get; set; }
		public float gravityModifier { get; set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public int maxParticles { get; set; } = 1000;
		public float playbackSpeed { get; set; } = 1f;

		public bool isPlaying { get { return state == State.Playing; } }
		public bool isPaused { get { return state == State.Paused; } }
		public bool isStopped { get { return state == State.Stopped; } }
		// Live particles: emitted at emissionRate while playing (until duration when not looping), each living startLifetime.
		public int particleCount { get { return particles.Count(clock); } }
		public float time
		{
			get { return loop ? (duration > 0f ? elapsed % duration : 0f) : Mathf.Min(elapsed, duration); }
			set { elapsed = Mathf.Max(0f, value); }
		}

		// withChildren (the default) also drives the particle systems of active children.
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.autoStarted = false; p.Begin(); } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.state = State.Stopped; p.elapsed = 0f; p.autoStarted = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.state == State.Playing) p.state = State.Paused; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.particles.Clear(); }
		public void Emit(int count) { particles.Add(clock, count, startLifetime, maxParticles); }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			yield return this;
			if (!withChildren || gameObject == null) yield break;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) yield return p;
		}
		void Begin()
		{
			if (state == State.Playing) return;
			if (state == State.Stopped) elapsed = 0f;
			state = State.Playing;
		}

		// When it enters the scene active, and when its object becomes active again (before the scripts' Start): particles gone, Play On Awake starts anew.
		internal override void OnAttachedToScene()
		{
			if (!gameObject.activeInHierarchy) return;
			lastFrame = Time.frameCount;
			particles.Clear();
			if (playOnAwake) { state = State.Stopped; Begin(); autoStarted = true; }
		}

		internal override void EngineUpdate()
		{
			int f = Time.frameCount;
			if (lastFrame != f - 1 && lastFrame != f)
			{
				// First frame active, or active again after being inactive: particles were gone; playOnAwake starts anew.
				particles.Clear();
				if (playOnAwake) { state = State.Stopped; Begin(); }
			}
			lastFrame = f;
			autoStarted = false;
			if (state == State.Paused) return;
			float dt = Time.deltaTime * playbackSpeed;
			clock += dt;
			particles.Prune(clock);
			if (state != State.Playing) return;
			float before = elapsed;
			elapsed += dt;
			if (enableEmission)
			{
				float from = loop ? before : Mathf.Min(before, duration), to = loop ? elapsed : Mathf.Min(elapsed, duration);
				if (to > from) particles.Add(clock, emissionRate * (to - from), startLifetime, maxParticles);
			}
			if (!loop && elapsed >= duration + startLifetime - 1e-4f) { state = State.Stopped; elapsed = 0f; }
		}
	}

	public class ParticleEmitter : Component
	{
		[NonSerialized] float clock;
		[NonSerialized] ParticleBatches particles = new ParticleBatches();

		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;

		public int particleCount { get { return particles.Count(clock); } }
		public void Emit() { Emit(Mathf.FloorToInt((minEmission + maxEmission) * 0.5f)); }
		public void Emit(int count) { particles.Add(clock, count, (minEnergy + maxEnergy) * 0.5f, int.MaxValue); }
		public void ClearParticles() { particles.Clear(); }

		// While emit is on, particles come at the mean emission rate and live the mean energy.
		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			clock += dt;
			particles.Prune(clock);
			if (emit) particles.Add(clock, (minEmission + maxEmission) * 0.5f * dt, (minEnergy + maxEnergy) * 0.5f, int.MaxValue);
		}
	}
}
