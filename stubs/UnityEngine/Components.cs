// Engine stand-in: cameras, 2D colliders and overlap tests, rigidbodies that keep state and
// simulate nothing, renderers, sprites, textures, audio sources that keep state and play nothing,
// and animators that keep their parameters, as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// This always maps as an unrotated orthographic camera, even when orthographic is false,
        /// unlike Unity, which projects through the camera's rotation and, for perspective cameras,
        /// its field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2, ((p.y - c.y) / orthographicSize + 1) / 2, p.z - c.z);
        }
    }

    public static class GeometryUtility
    {
        // Six inward planes in the engine's order: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 c = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(Vector3.right, new Vector3(c.x - w, c.y, c.z)), new Plane(-Vector3.right, new Vector3(c.x + w, c.y, c.z)),
                new Plane(Vector3.up, new Vector3(c.x, c.y - h, c.z)), new Plane(-Vector3.up, new Vector3(c.x, c.y + h, c.z)),
                new Plane(Vector3.forward, new Vector3(c.x, c.y, c.z + camera.nearClipPlane)), new Plane(-Vector3.forward, new Vector3(c.x, c.y, c.z + camera.farClipPlane)),
            };
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal Vector2 Center { get { Vector3 p = transform.position; return new Vector2(p.x + offset.x, p.y + offset.y); } }
        internal abstract bool Overlaps(Vector2 point, float radius);
        public bool OverlapPoint(Vector2 point) { return Overlaps(point, 0); }
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// Until set, the size follows the current sprite on every read, unlike Unity, which sizes
        /// the box from the sprite once, when the collider is added.
        /// </summary>
        Vector2? size_;
        // The box is the sprite's size (pixels / 100 per unit), 1 x 1 without a sprite, times the world scale.
        public Vector2 size
        {
            get
            {
                if (size_.HasValue) return size_.Value;
                Sprite s = GetComponent<SpriteRenderer>()?.sprite;
                return s == null ? Vector2.one : new Vector2(s.rect.width / s.pixelsPerUnit, s.rect.height / s.pixelsPerUnit);
            }
            set { size_ = value; }
        }
        internal override bool Overlaps(Vector2 point, float radius)
        {
            Vector3 scale = transform.lossyScale;
            float hx = Mathf.Abs(size.x * scale.x) / 2, hy = Mathf.Abs(size.y * scale.y) / 2;
            Vector2 c = Center;
            float dx = Mathf.Max(Mathf.Abs(point.x - c.x) - hx, 0), dy = Mathf.Max(Mathf.Abs(point.y - c.y) - hy, 0);
            return radius == 0 ? Mathf.Abs(point.x - c.x) <= hx && Mathf.Abs(point.y - c.y) <= hy : dx * dx + dy * dy <= radius * radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Overlaps(Vector2 point, float r)
        {
            Vector3 s = transform.lossyScale;
            return Vector2.Distance(point, Center) <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) + r;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public const int AllLayers = ~0;
        static IEnumerable<Collider2D> Hits(Vector2 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius));
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers) { return Hits(point, 0, layerMask).FirstOrDefault(); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers) { return Hits(point, radius, layerMask).FirstOrDefault(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers) { return Hits(point, radius, layerMask).ToArray(); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public readonly List<Vector2> addedForces = new List<Vector2>();
        /// <summary>
        /// Forces are only recorded here, so velocity and position never change, unlike Unity,
        /// which applies them in the physics step.
        /// </summary>
        public void AddForce(Vector2 force) { addedForces.Add(force); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source) { color = source.color; mainTextureOffset = source.mainTextureOffset; name = source.name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field here: reading it never makes a copy and assigning it shares the material,
        /// unlike Unity, whose material getter instantiates a per-renderer copy.
        /// </summary>
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        // The clips played once, for the host to read.
        public readonly List<AudioClip> playedOnce = new List<AudioClip>();
        /// <summary>
        /// isPlaying stays true here until Stop or Pause, because no clip ever ends; in Unity it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        /// <summary>
        /// The delay is ignored here, unlike Unity, which starts playback after that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { playedOnce.Add(clip); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
    }

    public class Font : Object { }
}
