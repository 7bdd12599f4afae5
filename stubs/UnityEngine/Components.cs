/*
 * Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: the engine's components
 * and assets the scripts touch. Nothing is drawn or heard and physics is not simulated: renderers,
 * particles and audio keep the values set on them, and the host delivers contacts (Collision,
 * ContactPoint). The Android activity stand-in prints each call it gets.
 */
namespace UnityEngine
{
    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            colors.TryGetValue(propertyName, out Color color);
            return color;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite only takes the texture's name, where
            // Unity builds the sprite from that part of the texture around that pivot.
            return new Sprite { name = texture.name };
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>The clips are silent and of no length: only a looping one goes on playing.</summary>
        public bool isPlaying
        {
            get { return playing && loop; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop do nothing here, where Unity starts and stops emitting particles.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Renderer : Component
    {
        Material currentMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            // The first read makes a blank material, where Unity instead copies the renderer's
            // shared material.
            get { return currentMaterial ?? (currentMaterial = new Material { name = name + " (Instance)" }); }
            set { currentMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class CanvasRenderer : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    public class Collision
    {
        public Collision(Collider collider, Vector3 point)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class AndroidJavaObject : System.IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>
        /// Reads no Java field: it gives an object that only carries the class and field name for
        /// logging.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(className + "." + fieldName);
        }
    }
}
