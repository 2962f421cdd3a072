// Stand-in for the Unity engine: built-in components (Camera, Renderer, Collider/BoxCollider, AudioSource) and AudioClip.
// No rendering, physics or sound output.
namespace UnityEngine
{
    /// <summary>Orthographic camera. Screen pixels map to world units by 2*orthographicSize/Screen.height,
    /// centred on the camera's position; z passes through.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        /// <summary>The first live scene camera whose object is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.Objects)
                    if (g.tag == "MainCamera") { var c = g.GetComponent<Camera>(); if (c != null) return c; }
                return null;
            }
        }
        float Unit => 2f * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }
    }

    /// <summary>bounds: centre = transform.position, size = transform.localScale.</summary>
    public class Renderer : Component
    {
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider
    {
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>isPlaying is true after Play() until clip.length seconds have passed (always while loop), or Stop().</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop, mute;
        public bool playOnAwake = true;
        bool playing;
        double startedAt;
        public bool isPlaying => playing && clip != null && (loop || Engine.time - startedAt < clip.length);
        public void Play() { if (clip == null) return; playing = true; startedAt = Engine.time; }
        void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }
    }
}
