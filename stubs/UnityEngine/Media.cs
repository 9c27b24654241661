// Stands in for the Unity engine: plain materials, renderers, image blits, animators and audio. No
// renderer or sound is rebuilt; what the player would see and hear is reported to the log.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { name = shader.name; }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;

        public Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                Engine.Report("material " + Engine.Label(gameObject) + ": " + value);
            }
        }
    }

    // A frame: what it was copied from, and the material it went through.
    public class RenderTexture : Object
    {
        public RenderTexture source;
        public Material material;
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null)
        {
            dest.source = source;
            dest.material = mat;
        }
    }

    public static class RenderSettings
    {
        public static float ambientIntensity = 1;
    }

    // In place of a controller asset: a table of which state a bool leads to. A state's clip lasts a second.
    public class Animator : Behaviour
    {
        public Dictionary<(string, bool), string> transitions = new Dictionary<(string, bool), string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        double entered;

        public void SetBool(string name, bool value)
        {
            string next;
            if (GetBool(name) != value) Engine.Report("animator " + Engine.Label(gameObject) + ": " + name + " = " + value);
            bools[name] = value;
            if (transitions.TryGetValue((name, value), out next) && next != state) Enter(next, 0);
        }

        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            Engine.Report("animator " + Engine.Label(gameObject) + ": plays " + stateName);
            Enter(stateName, normalizedTime);
        }

        void Enter(string stateName, float normalizedTime)
        {
            state = stateName;
            entered = Engine.now - normalizedTime;
        }

        public bool IsInTransition(int layer) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, (float)(Engine.now - entered)); }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public readonly float normalizedTime;

        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }

        public bool IsName(string name) { return name == state; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake;
        bool playing;

        public bool isPlaying { get { return playing; } }

        void Awake() { if (playOnAwake) Play(); }

        public void Play()
        {
            playing = true;
            Engine.Report("sound " + Engine.Label(gameObject) + ": " + clip);
        }

        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            Engine.Report("mixer " + name + " = " + value);
            return true;
        }

        public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
    }
}
