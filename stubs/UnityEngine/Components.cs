// Stand-in for the Unity engine: renderers, physics, camera, audio, particles and assets. Nothing is
// drawn or heard: these keep state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }

        /// <summary>
        /// Always 0 in this stub, whatever the texture, unlike Unity, where width and height give
        /// the texture's size in pixels.
        /// </summary>
        public int width => 0;

        public int height => 0;
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material()
        {
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        private bool isEnabled = true;
        [System.NonSerialized] internal bool wasVisible;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        /// <summary>True while enabled and inside the main camera's view.</summary>
        public bool isVisible => isEnabled && go.activeInHierarchy && Camera.InView(transform);
    }

    public class SpriteRenderer : Renderer
    {
        private Color spriteColor = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get => spriteColor;
            set => spriteColor = value;
        }
    }

    public class Animator : Behaviour
    {
    }

    /// <summary>A box of one unit, scaled and turned by its transform; the host marks triggers.</summary>
    public class Collider2D : Behaviour
    {
        internal bool isTrigger;

        internal Rigidbody2D attachedBody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collision2D
    {
        internal Collider2D other;

        public Collider2D collider => other;

        public GameObject gameObject => (other.attachedBody ?? (Component)other).gameObject;
    }

    /// <summary>An orthographic camera; its view is 20 units high each way from its position.</summary>
    public class Camera : Behaviour
    {
        internal const float orthographicSize = 20f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.sceneObjects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        internal static float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * HalfWidth,
                p.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, p.z + position.z);
        }

        internal static bool InView(Transform target)
        {
            Camera camera = main;
            if (camera == null)
                return false;
            Vector3 c = camera.transform.position;
            Engine.Bounds(target, out float minX, out float minY, out float maxX, out float maxY);
            return maxX >= c.x - HalfWidth && minX <= c.x + HalfWidth && maxY >= c.y - orthographicSize && minY <= c.y + orthographicSize;
        }
    }

    /// <summary>
    /// A one-shot plays over what the source plays, counts as playing, and is layered on the ones
    /// still playing until Stop; no clip ends on its own.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float sourceVolume = 1f;
        private bool playing;
        private bool paused;
        private int oneShots;

        public AudioClip clip { get; set; }

        public bool isPlaying => playing;

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float volume
        {
            get => sourceVolume;
            set => sourceVolume = Mathf.Clamp01(value);
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShots = 0;
        }

        public void Pause()
        {
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                playing = true;
                paused = false;
            }
        }

        /// <summary>
        /// The clip argument is ignored in this stub and no sound is played; Unity plays the clip
        /// it is given, not the source's own clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            playing = true;
            oneShots++;
        }
    }

    /// <summary>
    /// Plays for Unity's default duration of 5 s, then stops; particles are not modelled. With
    /// playOnAwake set it starts playing when its object wakes; the host sets it where a prefab would.
    /// </summary>
    public class ParticleSystem : Component
    {
        private const float duration = 5f;
        private float stopsAt = float.NegativeInfinity;
        internal Color startColor = Color.white;
        internal bool playOnAwake;

        public bool isPlaying => Time.time < stopsAt;

        public MainModule main => new MainModule(this);

        public void Play() => stopsAt = Time.time + duration;

        /// <summary>
        /// Stopping here ends both isPlaying and IsAlive at once; in Unity, IsAlive stays true
        /// after Stop until the particles already emitted have died.
        /// </summary>
        public void Stop() => stopsAt = float.NegativeInfinity;

        /// <summary>
        /// withChildren is ignored in this stub, which models no child systems; in Unity, passing
        /// true also stops the child particle systems.
        /// </summary>
        public void Stop(bool withChildren) => Stop();

        /// <summary>Alive while playing.</summary>
        public bool IsAlive(bool withChildren) => isPlaying;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value.color;
            }

            public bool playOnAwake
            {
                get => system.playOnAwake;
                set => system.playOnAwake = value;
            }
        }

        public struct MinMaxGradient
        {
            internal Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }
    }

    public class TextMesh : Component
    {
        private Color textColor = Color.white;

        public string text { get; set; } = "";

        public Color color
        {
            get => textColor;
            set => textColor = value;
        }
    }
}
