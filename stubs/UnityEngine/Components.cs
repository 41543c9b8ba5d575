// Stand-in for the Unity engine's components and assets that the game's scripts use: box
// colliders (world boxes for the host's overlap checks), Rigidbody constraints, a camera with a
// simple screen mapping, lights, animators that record their parameters, audio sources that
// record play state, and blank materials, clips, sprites and text assets. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        static long nextId;
        internal long id = ++nextId;

        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal override Component CopyFor(GameObject owner)
        {
            var c = (Collider)base.CopyFor(owner);
            c.id = ++nextId;
            return c;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>The axis-aligned box around the rotated collider box.</summary>
        public override Bounds bounds {
            get {
                Quaternion r = transform.rotation;
                Vector3 ex = r * new Vector3(size.x / 2f, 0f, 0f), ey = r * new Vector3(0f, size.y / 2f, 0f), ez = r * new Vector3(0f, 0f, size.z / 2f);
                var extents = new Vector3(
                    Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                    Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
                    Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
                return new Bounds(transform.position + r * center, extents * 2f);
            }
        }
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 10f;

        /// <summary>Screen centre is the camera's position; z is the depth from it.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x * PixelsPerUnit, Screen.height / 2f + d.y * PixelsPerUnit, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            transform.position + new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit, (s.y - Screen.height / 2f) / PixelsPerUnit, s.z);
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Every trigger set, in order.</summary>
        public List<string> triggers { get; private set; } = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal override Component CopyFor(GameObject owner)
        {
            var a = (Animator)base.CopyFor(owner);
            a.bools = new Dictionary<string, bool>(bools);
            a.triggers = new List<string>();
            return a;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public int renderQueue = 2000;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
