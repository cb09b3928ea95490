// Stand-in for UnityEngine.Rigidbody2D and Collision2D: a body moves its Transform by its velocity in each fixed
// step (dynamic bodies under gravity and drag); there is no collision response.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    /// <summary>
    /// Unlike Unity's Rigidbody2D, there are no constraints, interpolation, AddTorque, MoveRotation
    /// or sleeping; angular velocity only turns the Transform about z.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_LinearDrag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        [NonSerialized] Vector2 _velocity, _force;
        [NonSerialized] float _angularVelocity;
        [NonSerialized] Vector2? _moveTo;

        public Rigidbody2D() => Physics2D.Ensure();

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) { _velocity = Vector2.zero; _angularVelocity = 0f; }
            }
        }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 0.0001f); }
        public float drag { get => m_LinearDrag; set => m_LinearDrag = Mathf.Max(value, 0f); }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public Vector2 velocity { get => _velocity; set { if (m_BodyType != RigidbodyType2D.Static) _velocity = value; } }
        public float angularVelocity { get => _angularVelocity; set { if (m_BodyType != RigidbodyType2D.Static) _angularVelocity = value; } }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation
        {
            get => transform.eulerAngles.z;
            set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) _velocity += force / m_Mass;
            else _force += force;
        }

        public void MovePosition(Vector2 position) => _moveTo = position;

        internal void Integrate(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static) { _force = Vector2.zero; _moveTo = null; return; }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                _velocity += (Physics2D.gravity * m_GravityScale + _force / m_Mass) * dt;
                _velocity *= 1f / (1f + dt * m_LinearDrag);
                _angularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            _force = Vector2.zero;
            if (_moveTo.HasValue) position = _moveTo.Value;
            else if (_velocity.x != 0f || _velocity.y != 0f) position += _velocity * dt;
            _moveTo = null;
            if (_angularVelocity != 0f) rotation += _angularVelocity * dt;
        }
    }

    /// <summary>
    /// Carries no contacts, relativeVelocity or GetContact as Unity's Collision2D does, only the
    /// two colliders and what is read from the first.
    /// </summary>
    public class Collision2D
    {
        readonly Collider2D _collider, _otherCollider;

        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            _collider = collider;
            _otherCollider = otherCollider;
        }

        public Collider2D collider => _collider;
        public Collider2D otherCollider => _otherCollider;
        public Rigidbody2D rigidbody => _collider.attachedRigidbody;
        public GameObject gameObject => _collider.gameObject;
        public Transform transform => _collider.transform;
    }
}
