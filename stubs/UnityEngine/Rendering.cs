// Stand-in for the Unity engine (UnityEngine), which can't be had here: what is drawn or heard,
// keeping only its state. Nothing is drawn or played; see README.md.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        /// <summary>A blank picture.</summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Behaviour
    {
        public Material material;

        /// <summary>A unit square scaled by the transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        /// <summary>
        /// Kept apart from the startColor field above, unlike Unity, where startColor and
        /// main.startColor are one setting.
        /// </summary>
        [SerializeField] MinMaxGradient m_StartColor;

        /// <summary>How many particles have been emitted.</summary>
        public int emitted;

        public void Emit(int count) { emitted += count; }

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public ParticleSystemGradientMode mode;

            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; mode = ParticleSystemGradientMode.TwoColors; }
        }
    }

    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float pitch = 1;

        /// <summary>
        /// isPlaying is never cleared here, even for a clip that does not loop; in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Orthographic: its size and the screen's aspect give the visible world.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// Returns any Camera found and ignores tags, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}
