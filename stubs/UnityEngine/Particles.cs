// Stand-in for UnityEngine.ParticleSystem (through the legacy members the game uses): nothing is drawn; while its
// object is active it emits at its rate (when emission is on), and its particles move and age with scaled frame time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Particles start at the object's position and fly straight along its forward axis at
    /// startSpeed, without the spread of Unity's default cone shape; startSize is kept but never
    /// used, and a system whose object is inactive neither moves nor emits and loses its particles.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            internal Vector3 pos;
            internal float remaining;

            public Vector3 velocity { get; set; }
        }

        static readonly List<ParticleSystem> _all = new List<ParticleSystem>();

        static ParticleSystem()
        {
            EngineHost.AfterUpdate += Tick;
            EngineHost.ComponentRefreshed += c => { if (c is ParticleSystem ps && !ps.gameObject.activeInHierarchy) ps._particles.Clear(); };
            EngineHost.OnReset += () => _all.Clear();
        }

        [NonSerialized] readonly List<Particle> _particles = new List<Particle>();
        [NonSerialized] float _toEmit;

        public ParticleSystem() { _all.Add(this); }

        public int maxParticles { get; set; } = 1000;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;

        public int GetParticles(Particle[] particles)
        {
            var n = Math.Min(particles.Length, _particles.Count);
            for (var i = 0; i < n; i++) particles[i] = _particles[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (var i = 0; i < Math.Min(size, particles.Length); i++)
                if (particles[i].remaining > 0f) _particles.Add(particles[i]);
        }

        static void Tick(float dt)
        {
            _all.RemoveAll(p => p.destroyed);
            foreach (var ps in _all.ToList())
                if (ps.gameObject.activeInHierarchy) ps.Simulate(dt);
        }

        void Simulate(float dt)
        {
            for (var i = _particles.Count - 1; i >= 0; i--)
            {
                var p = _particles[i];
                p.remaining -= dt;
                p.pos += p.velocity * dt;
                if (p.remaining <= 0f) _particles.RemoveAt(i);
                else _particles[i] = p;
            }
            if (!enableEmission) { _toEmit = 0f; return; }
            _toEmit += emissionRate * dt;
            for (; _toEmit >= 1f; _toEmit -= 1f)
                if (_particles.Count < maxParticles && startLifetime > 0f)
                    _particles.Add(new Particle { pos = transform.position, remaining = startLifetime, velocity = transform.TransformDirection(Vector3.forward) * startSpeed });
        }
    }
}
