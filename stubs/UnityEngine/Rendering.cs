// Stand-in for Unity's rendering, animation and audio components: plain holders of their values.
// Nothing is drawn or heard; Animator keeps the state it was told to play and advances its time;
// AudioSource keeps its flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---- assets (blank placeholders when loaded from Resources) ----
    public class Sprite : Object
    {
        /// <summary>
        /// Both values are fixed here, whereas Unity takes a sprite's rect and pivot from its
        /// texture and import settings.
        /// </summary>
        public Rect rect { get; } = new Rect(0f, 0f, 100f, 100f);
        public Vector2 pivot { get; } = new Vector2(50f, 50f);
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        internal Material()
        {
        }

        internal Material(Material source)
        {
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            name = source.name;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
    }

    // ---- renderers ----
    public class Renderer : Component
    {
        private Material m_SharedMaterial = new Material();
        [NonSerialized] private bool m_MaterialInstanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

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
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Empty here, so nothing emits; Unity's ParticleSystem has its own playback and module
    /// members.
    /// </summary>
    public class ParticleSystem : Component
    {
    }

    // ---- animation ----

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name.EndsWith("." + m_Name, StringComparison.Ordinal));
        }
    }

    /// <summary>Base of the scripts of animator states. In the stand-in they are attached to an Animator by a
    /// prefab's Animator "behaviours" field, for one state ("state") or all.</summary>
    public abstract class StateMachineBehaviour : Object
    {
        [NonSerialized] internal string m_StateName;

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] private string m_State;
        [NonSerialized] private string m_Entered;
        [NonSerialized] private float m_Time;

        public float speed { get; set; } = 1f;

        /// <summary>Length in seconds of every state (Unity reads it from the clip; 1 s here).</summary>
        private const float StateLength = 1f;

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

        /// <summary>Deactivating the GameObject resets the state, as Unity rebinds on activation.</summary>
        private void OnDisable()
        {
            if (gameObject.activeInHierarchy)
            {
                return;
            }
            m_State = null;
            m_Entered = null;
            m_Time = 0f;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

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

        /// <summary>
        /// layerIndex is ignored because the stub keeps one state, while Unity returns the info of
        /// the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info();
        }

        private AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo { length = StateLength, normalizedTime = m_Time, m_Name = m_State };
        }

        private IEnumerable<StateMachineBehaviour> BehavioursOf(string state)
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
            foreach (StateMachineBehaviour b in BehavioursOf(old))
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
                foreach (StateMachineBehaviour b in BehavioursOf(m_State))
                {
                    b.OnStateEnter(this, Info(), 0);
                }
                if (m_Entered != m_State)
                {
                    return;
                }
            }
            m_Time += Time.deltaTime * speed / StateLength;
            foreach (StateMachineBehaviour b in BehavioursOf(m_State))
            {
                b.OnStateUpdate(this, Info(), 0);
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity ends the Animator's recording mode.
        /// </summary>
        public void StopRecording() { }
    }

    // ---- audio ----
    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>
        /// No time passes for a clip here, so this stays true until Stop, Pause or disabling, even
        /// where Unity would report a non-looping clip as finished.
        /// </summary>
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        /// <summary>
        /// Plays whenever a clip is set, as if Unity's playOnAwake were always on.
        /// </summary>
        private void OnEnable()
        {
            if (clip != null)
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

        /// <summary>
        /// Empty here: nothing plays and isPlaying is unchanged, whereas Unity plays the clip once
        /// at volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = m_Playing; }
    }
}
