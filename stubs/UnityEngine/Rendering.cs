// Stand-in for Unity's rendering, animation and audio components: plain holders of their values.
// Nothing is drawn or heard; Animator keeps the state it was told to play and advances its time;
// AudioSource keeps its flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---- assets (blank placeholders when loaded from Resources) ----
    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0f, 0f, 100f, 100f);
            pivot = new Vector2(50f, 50f);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 centre = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(centre, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = Vector2.Scale(pivot, rect.size);
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : string.Empty;
            return s;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader s))
            {
                s = new Shader();
                s.name = name;
                s_Shaders[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material() : this(Shader.Find("Sprites/Default"))
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Values = new Dictionary<string, object>(source.m_Values);
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_Values["_MainTex"] = value; } }

        private T Get<T>(string name, T fallback)
        {
            return m_Values.TryGetValue(name, out object v) && v is T t ? t : fallback;
        }

        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }

    // ---- renderers ----
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        [NonSerialized] private bool m_MaterialInstanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_MaterialInstanced = false; }
        }

        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (!m_MaterialInstanced && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                    m_MaterialInstanced = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_MaterialInstanced = true; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
            sharedMaterial = new Material();
        }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = sprite.bounds;
                Bounds b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(local.max));
                b.Encapsulate(transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0f)));
                b.Encapsulate(transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0f)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private float m_StartTime;

        public MainModule main { get { return new MainModule(this); } }
        public bool playOnAwake { get; set; } = true;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float simulationSpeed { get; set; } = 1f;

        /// <summary>A non-looping system stops by itself once its duration has passed.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && !m_Paused && Time.time - m_StartTime >= duration / Math.Max(simulationSpeed, 1e-6f))
                {
                    m_Playing = false;
                }
                return m_Playing && !m_Paused;
            }
        }

        public bool isStopped { get { return !m_Playing; } }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play(false);
            }
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (!m_Playing || m_Paused)
            {
                if (!m_Paused)
                {
                    m_StartTime = Time.time;
                }
                m_Playing = true;
                m_Paused = false;
            }
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            if (withChildren)
            {
                ForChildren(p => p.Stop(false));
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            m_Paused = m_Playing;
            if (withChildren)
            {
                ForChildren(p => p.Pause(false));
            }
        }

        public void Clear() { }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (p != this)
                {
                    action(p);
                }
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
            public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
        }
    }

    // ---- animation ----

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name.EndsWith("." + m_Name, StringComparison.Ordinal) || Animator.StringToHash(name) == fullPathHash);
        }
    }

    /// <summary>Base of the scripts of animator states. In the stand-in they are attached to an Animator with
    /// Animator.AddBehaviour (or a prefab's Animator "behaviours" field) for one state or all.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        [NonSerialized] internal string m_StateName;

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [SerializeField] private string defaultState = null;
        [NonSerialized] private string m_State;
        [NonSerialized] private string m_Entered;
        [NonSerialized] private float m_Time;

        public float speed { get; set; } = 1f;

        /// <summary>Length in seconds of every state (Unity reads it from the clip; 1 s here).</summary>
        public float stateLength { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                return (int)h;
            }
        }

        /// <summary>Stand-in: attaches a state script for the named state (null = every state).</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null)
        {
            behaviour.m_StateName = stateName;
            behaviours.Add(behaviour);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> list = new List<T>();
            foreach (StateMachineBehaviour b in behaviours)
            {
                if (b is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        internal override void AfterClone(Component source)
        {
            List<StateMachineBehaviour> copies = new List<StateMachineBehaviour>();
            foreach (StateMachineBehaviour b in behaviours)
            {
                StateMachineBehaviour c = (StateMachineBehaviour)b.ShallowCopy();
                c.m_StateName = b.m_StateName;
                copies.Add(c);
            }
            behaviours = copies;
        }

        private void OnEnable()
        {
            if (m_State == null && !string.IsNullOrEmpty(defaultState))
            {
                Play(defaultState);
            }
        }

        /// <summary>Deactivating the GameObject resets the state, as Unity rebinds on activation.</summary>
        private void OnDisable()
        {
            if (gameObject.activeInHierarchy)
            {
                return;
            }
            Rebind();
        }

        public void Rebind()
        {
            m_State = null;
            m_Entered = null;
            m_Time = 0f;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            string n = StateName(stateName);
            if (n == m_State && float.IsNegativeInfinity(normalizedTime))
            {
                return;
            }
            if (m_Entered != null && m_Entered != n)
            {
                ExitState();
            }
            else if (m_Entered == n && !float.IsNegativeInfinity(normalizedTime))
            {
                ExitState();
            }
            m_State = n;
            m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        private static string StateName(string name)
        {
            int dot = name.LastIndexOf('.');
            return dot >= 0 ? name.Substring(dot + 1) : name;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info();
        }

        private AnimatorStateInfo Info()
        {
            AnimatorStateInfo info = new AnimatorStateInfo { length = stateLength, normalizedTime = m_Time };
            if (m_State != null)
            {
                info.m_Name = m_State;
                info.shortNameHash = StringToHash(m_State);
                info.fullPathHash = StringToHash("Base Layer." + m_State);
            }
            return info;
        }

        private IEnumerable<StateMachineBehaviour> For(string state)
        {
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                if (b.m_StateName == null || b.m_StateName == state)
                {
                    yield return b;
                }
            }
        }

        private void ExitState()
        {
            string old = m_Entered;
            m_Entered = null;
            AnimatorStateInfo info = Info();
            info.m_Name = old;
            foreach (StateMachineBehaviour b in For(old))
            {
                b.OnStateExit(this, info, 0);
            }
        }

        /// <summary>Enters a newly played state (OnStateEnter), advances its time at speed, then OnStateUpdate.</summary>
        internal override void EngineUpdate()
        {
            if (m_State == null)
            {
                return;
            }
            if (m_Entered != m_State)
            {
                m_Entered = m_State;
                foreach (StateMachineBehaviour b in For(m_State))
                {
                    b.OnStateEnter(this, Info(), 0);
                }
                if (m_Entered != m_State)
                {
                    return;
                }
            }
            m_Time += Time.deltaTime * speed / Math.Max(stateLength, 1e-6f);
            foreach (StateMachineBehaviour b in For(m_State))
            {
                b.OnStateUpdate(this, Info(), 0);
            }
        }

        public void StopRecording() { }
    }

    // ---- audio ----
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            m_Playing = false;
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = m_Playing; }
        public void UnPause() { m_Paused = false; }
    }
}
