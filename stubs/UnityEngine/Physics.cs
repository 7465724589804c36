/*
 * Stand-in for the engine's 2D physics, audio and animation: nothing simulates or plays. Bodies,
 * joints, sources and animators hold their values, and a source counts its one-shots; the host sends
 * the collision messages itself with a Collision2D it builds. Raycast hits the first enabled collider
 * on an active object whose renderer bounds hold the point.
 */
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_AngularVelocity;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedBody;
        [SerializeField] bool m_EnableCollision;

        public Rigidbody2D connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
        public bool enableCollision { get { return m_EnableCollision; } set { m_EnableCollision = value; } }
    }

    public class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor;
        [SerializeField] Vector2 m_ConnectedAnchor;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D
    {
        [SerializeField] float m_Distance = 1f;

        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public sealed class HingeJoint2D : AnchoredJoint2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }

    /// <summary>Built by the host for the collision messages it sends.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; set; }
        public ContactPoint2D[] contacts { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                var collider = go.GetComponent<Collider2D>();
                var renderer = go.GetComponent<Renderer>();
                if (collider == null || !collider.enabled || renderer == null)
                    continue;
                Bounds b = renderer.bounds;
                if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
                    return new RaycastHit2D { collider = collider, point = origin };
            }
            return new RaycastHit2D();
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>One-shots started, for the host to read.</summary>
        public int oneShots { get; private set; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots++; }
    }

    public sealed class Animator : Behaviour
    {
    }
}
