// Stand-in for the game engine's (Unity's) renderer, camera, audio, particles, UI, events and
// event system. No renderer, speaker or screen is here: these keep the state that the scripts set
// and read, and draw and play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// A shader is made for any name in this stub, unlike Unity, where Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.black;
        public void SetColor(string name, Color value) => colors[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        Material own;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                    sharedMaterial = own;
                }
                return own;
            }
            set
            {
                own = value;
                sharedMaterial = value;
            }
        }

        internal override void OnCloned() => own = null;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public Shader replacementShader { get; private set; }
        public string replacementTag { get; private set; }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.SceneObjects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            replacementShader = null;
            replacementTag = null;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        bool paused;

        public AudioClip clip;
        public float pitch = 1f;
        /// <summary>
        /// No clip ever ends here, so isPlaying stays true until Stop or Pause, unlike Unity, where
        /// it turns false once a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        /// <summary>The clips played so far, by Play or PlayOneShot, the last one last.</summary>
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            paused = false;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        /// <summary>
        /// volumeScale is ignored in this stub, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (paused) isPlaying = true;
            paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Every particle emitted so far.</summary>
        public int particleCount { get; private set; }
        public Color startColor { get; private set; } = Color.white;

        /// <summary>
        /// The count only grows here, unlike Unity, where particleCount is the number of live
        /// particles and falls as they die.
        /// </summary>
        public void Emit(int count) => particleCount += count;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class EventSystem : Behaviour
    {
        /// <summary>
        /// Nothing sets current in this stub, so it is always null, unlike Unity, where it gives
        /// the active event system.
        /// </summary>
        public static EventSystem current { get; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>Each enabled component of an active, live object that implements T.</summary>
        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return new List<T>();
            return target.components.Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.enabled)).Cast<T>().ToList();
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        /// <summary>An exception in one handler is logged and the others still run.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
