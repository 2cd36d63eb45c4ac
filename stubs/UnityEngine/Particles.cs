// Stand-in for the Unity engine's particle types (legacy ParticleEmitter/ParticleAnimator/Particle
// and ParticleSystem): they count and move their particles; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		Particle[] list = new Particle[0];
		float toEmit;
		public bool emit = true, enabled = true, useWorldSpace = true, rndRotation;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f, emitterVelocityScale = 0.05f, angularVelocity, rndAngularVelocity;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = (Particle[])value.Clone(); } }
		public int particleCount { get { return list.Length; } }
		public void ClearParticles() { list = new Particle[0]; }
		public void Simulate(float deltaTime) { for (int i = 0; i < list.Length; i++) { list[i].position += list[i].velocity * deltaTime; list[i].energy -= deltaTime; } list = list.Where(p => p.energy > 0f).ToArray(); }
		public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }

		public void Emit(int count)
		{
			var l = list.ToList();
			for (int i = 0; i < count; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				// New particles take only worldVelocity plus the rotated localVelocity. The
				// rndVelocity, rndRotation, rndAngularVelocity, angularVelocity and
				// emitterVelocityScale fields never affect them here, unlike the legacy Unity
				// emitter.
				l.Add(new Particle { position = transform.position, velocity = worldVelocity + transform.TransformDirection(localVelocity), energy = e, startEnergy = e, size = Random.Range(minSize, maxSize), color = Color.white });
			}
			list = l.ToArray();
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			var l = list.ToList();
			l.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
			list = l.ToArray();
		}

		void Update()
		{
			if (!enabled)
				return;
			if (emit)
			{
				toEmit += Random.Range(minEmission, maxEmission) * Time.deltaTime;
				if (toEmit >= 1f)
				{
					Emit((int)toEmit);
					toEmit -= (int)toEmit;
				}
			}
			for (int i = 0; i < list.Length; i++)
			{
				list[i].position += list[i].velocity * Time.deltaTime;
				list[i].energy -= Time.deltaTime;
			}
			list = list.Where(p => p.energy > 0f).ToArray();
		}
	}

	/// <summary>
	/// Nothing in this stub reads these fields, so particles get no colour animation, force,
	/// damping, growth or autodestruct.
	/// </summary>
	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true, autodestruct;
		public Color[] colorAnimation = new Color[5];
		public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
		public float sizeGrow, damping = 1f;
	}

	public class ParticleRenderer : Renderer
	{
		public float lengthScale, velocityScale, maxParticleSize = 0.25f;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
		}

		readonly List<Particle> live = new List<Particle>();
		bool playing;
		float toEmit;
		public float startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier, playbackSpeed = 1f, duration = 5f;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public float time;
		public int maxParticles = 1000;
		public int particleCount { get { return live.Count; } }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing && live.Count == 0; } }
		public bool isPaused { get { return false; } }
		public bool IsAlive() { return playing || live.Count > 0; }
		/// <summary>
		/// withChildren is ignored here, and Pause(bool) and Clear(bool) below ignore it too; Unity
		/// also acts on child systems.
		/// </summary>
		public bool IsAlive(bool withChildren) { return IsAlive(); }
		public void Play() { playing = true; time = 0f; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) c.playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) c.playing = false; }
		/// <summary>
		/// Pausing only stops playback, so isPaused stays false. The next Play resets time to 0
		/// instead of resuming as Unity does.
		/// </summary>
		public void Pause() { playing = false; }
		public void Pause(bool withChildren) { Pause(); }
		public void Clear() { live.Clear(); }
		public void Clear(bool withChildren) { Clear(); }
		/// <summary>
		/// This method has an empty body; Unity advances the system by the given time.
		/// </summary>
		public void Simulate(float t) { }

		public void Emit(int count)
		{
			for (int i = 0; i < count && live.Count < maxParticles; i++)
				live.Add(new Particle { position = transform.position, velocity = transform.forward * startSpeed, lifetime = startLifetime, startLifetime = startLifetime, size = startSize, color = startColor });
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			live.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color });
		}

		public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, live.Count); live.CopyTo(0, particles, 0, n); return n; }
		public void SetParticles(Particle[] particles, int size) { live.Clear(); live.AddRange(particles.Take(size)); }

		void Awake() { playing = playOnAwake; }

		void Update()
		{
			// startDelay and gravityModifier are never applied in this Update.
			float dt = Time.deltaTime * playbackSpeed;
			for (int i = 0; i < live.Count; i++)
			{
				Particle p = live[i];
				p.position += p.velocity * dt;
				p.lifetime -= dt;
				live[i] = p;
			}
			live.RemoveAll(p => p.lifetime <= 0f);
			if (!playing)
				return;
			time += dt;
			if (!loop && time >= duration)
				playing = false;
			if (enableEmission)
			{
				toEmit += emissionRate * dt;
				Emit((int)toEmit);
				toEmit -= (int)toEmit;
			}
		}
	}
}
