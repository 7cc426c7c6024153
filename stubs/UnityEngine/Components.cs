// Stand-in for the Unity engine: the built-in components the scripts use (rendering, text,
// animation, sound, camera, 2D physics). Own code, not Unity's; nothing is drawn or heard, each
// keeps the state the scripts read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A named blank image.
    /// </summary>
    public class Sprite : Object { }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        /// <summary>
        /// An unset colour reads white, the sprite shader's default tint.
        /// </summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class SpriteRenderer : Behaviour
    {
        Material own;

        public Sprite sprite;
        public Color color = Color.white;
        public Material material => own ??= new Material();

        internal override void Cloned()
        {
            base.Cloned();
            if (own != null) { own = new Material(own); }
        }
    }

    public class TextMesh : Component
    {
        string shown = "";

        public Color color = Color.white;

        /// <summary>
        /// A change on an object of a scene is reported to the host.
        /// </summary>
        public string text
        {
            get => shown;
            set
            {
                if (shown == value) { return; }
                shown = value;
                if (gameObject.scene != null) { Engine.Changed(this); }
            }
        }
    }

    /// <summary>
    /// Triggers and bools. The host gives the animation events: per trigger (and "" for the entry
    /// state, sent when the object first runs) a list of (seconds after, method, argument), each
    /// sent with SendMessage when due. A trigger that has events cancels those still pending,
    /// unless a state in ends has played.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<(double due, string method, object value)> pending = new List<(double, string, object)>();
        bool ended;

        public Dictionary<string, List<(float seconds, string method, object value)>> events =
            new Dictionary<string, List<(float, string, object)>>();
        /// <summary>
        /// States with no way out: once one plays, later triggers are ignored.
        /// </summary>
        public HashSet<string> ends = new HashSet<string>();

        internal override void Cloned()
        {
            base.Cloned();
            bools = new Dictionary<string, bool>(bools);
            pending = new List<(double, string, object)>();
            ended = false;
        }

        public void SetTrigger(string name) => Play(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        void Play(string state)
        {
            if (ended || !events.TryGetValue(state, out var list)) { return; }
            ended = ends.Contains(state);
            pending = list.Select(e => (Engine.now + e.seconds, e.method, e.value)).ToList();
        }

        internal override void Start() => Play("");

        internal override void Update()
        {
            foreach (var e in pending.Where(e => e.due <= Engine.now + 1e-6).ToList())
            {
                pending.Remove(e);
                if (running) { SendMessage(e.method, e.value); }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Keeps its clip, settings and play position; nothing is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float offset;
        double startedAt;
        bool seeked;

        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// The last one-shot and the volume it was given.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }

        public float time
        {
            get
            {
                float t = offset + (isPlaying ? (float)(Engine.now - startedAt) : 0);
                return clip && clip.length > 0 ? t % clip.length : t;
            }
            set { offset = value; startedAt = Engine.now; seeked = true; }
        }

        public int timeSamples { get => (int)(time * 44100); set => time = value / 44100f; }

        /// <summary>
        /// Starts from the time set since the last Play, else from the clip's start.
        /// </summary>
        public void Play()
        {
            offset = seeked ? time : 0;
            seeked = false;
            startedAt = Engine.now;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            offset = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
            lastOneShotVolume = volumeScale;
        }
    }

    /// <summary>
    /// Orthographic, 100 pixels to the world unit around its position, on a 1600 x 900 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.behaviours.OfType<Camera>().FirstOrDefault(c => c.running);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 800) / 100f, c.y + (p.y - 450) / 100f, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = ScreenToWorldPoint(p) };
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected abstract Vector2 Size { get; }

        /// <summary>
        /// Axis-aligned, from the object's world position and scale.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale, p = transform.position;
                return new Bounds(
                    new Vector3(p.x + offset.x * scale.x, p.y + offset.y * scale.y, p.z),
                    new Vector3(Size.x * Math.Abs(scale.x), Size.y * Math.Abs(scale.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        protected override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        protected override Vector2 Size => Vector2.one * radius * 2;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        protected override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;
        public Vector2 normal;

        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Active => Engine.colliders.Where(c => c.running).ToList();

        /// <summary>
        /// The nearest collider on a layer of the mask, triggers included; a ray that starts inside
        /// one hits it at distance 0, and a zero direction only asks which collider holds the point
        /// (the one nearest the camera first).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -1)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            foreach (Collider2D c in Active.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float near = 0, far = distance;
                Vector2 normal = -dir;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                    if (d == 0) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                    hit = near <= far;
                }
                if (hit && (!best || near < best.distance ||
                    (near == best.distance && c.transform.position.z < best.collider.transform.position.z)))
                {
                    best = new RaycastHit2D { collider = c, distance = near, point = origin + dir * near, normal = normal };
                }
            }
            return best;
        }

        /// <summary>
        /// Each pair of colliders, one at least a trigger, gets OnTriggerEnter2D on both sides when
        /// they start to overlap and OnTriggerExit2D when they stop.
        /// </summary>
        internal static void Triggers()
        {
            var active = Active;
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider2D a = active[i], b = active[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in overlaps.Except(now).ToList()) { Send(pair, "OnTriggerExit2D"); }
            foreach (var pair in now.Except(overlaps).ToList()) { Send(pair, "OnTriggerEnter2D"); }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a) { Call(pair.a, pair.b, message); }
            if (pair.b) { Call(pair.b, pair.a, message); }
        }

        static void Call(Collider2D self, Collider2D other, string message)
        {
            foreach (MonoBehaviour m in self.GetComponents<MonoBehaviour>())
            {
                if (m.running) { m.Call(message, other); }
            }
        }
    }
}
