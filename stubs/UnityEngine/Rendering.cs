// Stand-in for the Unity engine's assets and renderers: TextAsset, Sprite, Font, AudioClip, Shader, Material, renderers, ParticleSystem, SpriteAtlas (written from their callers in src/).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] mBytes;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        public TextAsset(byte[] bytes)
        {
            mBytes = bytes ?? new byte[0];
        }

        public string text => Encoding.UTF8.GetString(mBytes);
        public byte[] bytes => (byte[])mBytes.Clone();
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader here, while Unity returns null when no shader of that name
        /// is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>
    /// Named float properties; the copy constructor copies them.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mFloats = new Dictionary<string, float>(source.mFloats);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// This is true only for names set through SetFloat, whereas Unity asks whether the
        /// material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => mFloats.ContainsKey(name);
        public void SetFloat(string name, float value) => mFloats[name] = value;
        public float GetFloat(string name) => mFloats.TryGetValue(name, out float v) ? v : 0f;
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Nothing ever adds positions in this stub, so the count stays 0.
        /// </summary>
        public int positionCount { get; private set; }

        public void Clear()
        {
            positionCount = 0;
        }
    }

    /// <summary>
    /// No particles are simulated: it keeps its settings and whether it plays or is paused.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool mLoop = true;
        [SerializeField] private bool mEmission = true;
        [SerializeField] private MinMaxCurve mStartDelay;
        [SerializeField] private MinMaxCurve mStartLifetime = 5f;
        [NonSerialized] private bool mPlaying;
        [NonSerialized] private bool mPaused;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => mPlaying && !mPaused;
        public bool isPaused => mPaused;

        private void Awake()
        {
            mPlaying = true;
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                ps.mPlaying = true;
                ps.mPaused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                ps.mPaused = true;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem mSystem;

            internal MainModule(ParticleSystem system)
            {
                mSystem = system;
            }

            public bool loop { get => mSystem.mLoop; set => mSystem.mLoop = value; }
            public MinMaxCurve startDelay { get => mSystem.mStartDelay; set => mSystem.mStartDelay = value; }
            public MinMaxCurve startLifetime { get => mSystem.mStartLifetime; set => mSystem.mStartLifetime = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem mSystem;

            internal EmissionModule(ParticleSystem system)
            {
                mSystem = system;
            }

            public bool enabled { get => mSystem.mEmission; set => mSystem.mEmission = value; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            /// <summary>
            /// This always gives the constant whatever the time, while Unity evaluates the curve's
            /// mode, such as a curve or a random value between two constants.
            /// </summary>
            public float Evaluate(float time) => constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly List<Sprite> mSprites;

        public SpriteAtlas(params Sprite[] sprites)
        {
            mSprites = new List<Sprite>(sprites);
        }

        /// <summary>The packed sprite of that name, or null.</summary>
        public Sprite GetSprite(string name) => mSprites.Find(s => s.name == name);
    }
}
