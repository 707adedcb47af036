// Stand-in for the parts of Unity that draw, animate and play sound: nothing is drawn or heard
// here, the components only keep the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>The drawn size in local units (the art's size, which the stand-in has no art for).</summary>
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        /// <summary>
        /// The box is centred on the position and ignores rotation, where Unity's sprite bounds
        /// follow the sprite's pivot and the transform's rotation.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), 0));
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        [SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;
        public void SetPosition(int index, Vector3 position)
        {
            while (m_Positions.Count <= index) m_Positions.Add(Vector3.zero);
            m_Positions[index] = position;
        }
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        [SerializeField] float m_LengthScale = 2f;
        public float lengthScale { get { return m_LengthScale; } set { m_LengthScale = value; } }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_StartLifetime = 5f;
        bool playing;
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        /// <summary>
        /// This stays true until Stop, because nothing is emitted or runs out, where Unity's
        /// non-looping systems stop on their own after their duration.
        /// </summary>
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.playing = true;
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.playing = false;
        }
    }

    /// <summary>Keeps the animation parameters and the state played; no clip is run.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        public void Play(string stateName) { state = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.EngineComponents<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
