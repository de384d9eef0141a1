// Stand-in for Unity's Animator, legacy Animation and ParticleSystem: parameters and states are kept, nothing is animated, a state ends at once
// (but a trigger's state lasts for the length that scene data gives its clip).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty here, while Unity lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 60f;
        public WrapMode wrapMode;
        public bool legacy;
    }

    /// <summary>The current state of a layer: normalizedTime is always 1; a state that a trigger's clip names with a length stays the layer's state until that time has passed.</summary>
    public struct AnimatorStateInfo
    {
        internal int hash;
        public int fullPathHash => hash;
        public int shortNameHash => hash;
        public int nameHash => hash;
        public int tagHash => 0;
        public float normalizedTime => 1f;
        public float length => 0f;
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public bool loop => false;
        public bool IsName(string name) => hash != 0 && (Animator.StringToHash(name) == hash || name.EndsWith("." + stateName));
        public bool IsTag(string tag) => false;
        internal string stateName;
        /// <summary>When a trigger's clip of a given length leaves the state (0: never).</summary>
        internal float end;
    }

    /// <summary>The clip that a trigger starts (set in scene data): the functions its events call on the animator's object, and the
    /// state it plays for its length in seconds.</summary>
    [Serializable]
    public class AnimatorTriggerEvents
    {
        public string trigger = "";
        public string[] functions = new string[0];
        public string state = "";
        public float length;
    }

    /// <summary>An animator with no clips: keeps the parameters set on it; the current state is the one last played (none at first).
    /// A trigger's clip (m_TriggerEvents) calls its events as it is set, and is its state for the clip's length.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] private AnimatorTriggerEvents[] m_TriggerEvents = new AnimatorTriggerEvents[0];
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        public AnimatorUpdateMode updateMode;
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => isActiveAndEnabled;
        public bool hasBoundPlayables => false;
        public int layerCount => 1;
        public AnimatorControllerParameter[] parameters => values.Select(p => new AnimatorControllerParameter { name = p.Key, type = p.Value is bool ? AnimatorControllerParameterType.Bool : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float }).ToArray();
        public int parameterCount => values.Count;

        /// <summary>
        /// Ids come from string.GetHashCode with the low bit set rather than Unity's fixed hash, so
        /// ids stored from Unity do not match; null or empty gives 0.
        /// </summary>
        public static int StringToHash(string name) => string.IsNullOrEmpty(name) ? 0 : name.GetHashCode() | 1;

        private T Get<T>(string name, T fallback) => name != null && values.TryGetValue(name, out object v) && v is T t ? t : fallback;
        /// <summary>
        /// Any name is stored with any value type, while Unity logs a warning for a name the
        /// controller does not define.
        /// </summary>
        private void Set(string name, object value) { if (name != null) values[name] = value; }
        private string NameOf(int id) => values.Keys.FirstOrDefault(k => StringToHash(k) == id) ?? "#" + id;

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetBool(int id, bool value) => Set(NameOf(id), value);
        public bool GetBool(string name) => Get(name, false);
        public bool GetBool(int id) => GetBool(NameOf(id));
        public void SetTrigger(string name)
        {
            // The trigger stays true until ResetTrigger, while Unity clears it when a transition
            // uses it.
            Set(name, true);
            foreach (AnimatorTriggerEvents clip in m_TriggerEvents.Where(e => e.trigger == name))
            {
                if (clip.state != "")
                    states[0] = new AnimatorStateInfo { hash = StringToHash(clip.state), stateName = clip.state, end = Time.time + clip.length };
                foreach (string function in clip.functions)
                    gameObject.SendMessage(function);
            }
        }
        public void SetTrigger(int id) => SetTrigger(NameOf(id));
        public void ResetTrigger(string name) => Set(name, false);
        public void ResetTrigger(int id) => Set(NameOf(id), false);
        public void SetInteger(string name, int value) => Set(name, value);
        public void SetInteger(int id, int value) => Set(NameOf(id), value);
        public int GetInteger(string name) => Get(name, 0);
        public int GetInteger(int id) => GetInteger(NameOf(id));
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetFloat(int id, float value) => Set(NameOf(id), value);
        /// <summary>
        /// dampTime is ignored and the value is set at once, while Unity moves toward it over time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => Set(name, value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(NameOf(id));

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            states[Math.Max(layer, 0)] = new AnimatorStateInfo { hash = StringToHash(stateName.Split('.').Last()), stateName = stateName.Split('.').Last() };
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => states[Math.Max(layer, 0)] = new AnimatorStateInfo { hash = stateNameHash };
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            states.TryGetValue(layerIndex, out AnimatorStateInfo s) && (s.end == 0f || Time.time < s.end) ? s : default;
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public int GetLayerIndex(string layerName) => 0;
        public string GetLayerName(int layerIndex) => "Base Layer";
        public float GetLayerWeight(int layerIndex) => 1f;
        public void SetLayerWeight(int layerIndex, float weight) { }
        public void Rebind() => values.Clear();
        public void Update(float deltaTime) { }
    }

    public class AnimationState : TrackedReference
    {
        public AnimationClip clip;
        public string name;
        public bool enabled;
        public float weight = 1f, speed = 1f, time;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 1f; set => time = value * length; }
    }

    public class TrackedReference { }

    /// <summary>Legacy animation component: clips by name; playing ends at once.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name ?? "", out AnimationState s))
                    states[name ?? ""] = s = new AnimationState { name = name, clip = m_Animations.Concat(new[] { clip }).FirstOrDefault(c => c != null && c.name == name) };
                return s;
            }
        }
        public bool isPlaying => false;
        public bool IsPlaying(string name) => false;
        public bool Play() => clip != null || states.Count > 0;
        /// <summary>
        /// True even when no clip has that name, while Unity returns false then.
        /// </summary>
        public bool Play(string animation) => true;
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation, PlayMode mode) => true;
        public void CrossFade(string animation, float fadeLength = 0.3f) { }
        public AnimationState PlayQueued(string animation) => this[animation];
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Sample() { }
        /// <summary>
        /// newName only drops a cached state and the clip is then found by its own name, unlike
        /// Unity, which adds it under newName.
        /// </summary>
        public void AddClip(AnimationClip c, string newName) { m_Animations = m_Animations.Append(c).ToArray(); states.Remove(newName); }
        /// <summary>
        /// Only the cached state is dropped: the clip stays listed and counted.
        /// </summary>
        public void RemoveClip(string name) => states.Remove(name);
        public int GetClipCount() => m_Animations.Length;
        public IEnumerator GetEnumerator() => m_Animations.Select(c => this[c.name]).GetEnumerator();
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public struct ParticleSystemMinMaxGradient
    {
        public Color color;
        public ParticleSystemMinMaxGradient(Color color) { this.color = color; }
        public static implicit operator ParticleSystemMinMaxGradient(Color color) => new ParticleSystemMinMaxGradient(color);
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant;
        public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
    }

    /// <summary>Particles are not simulated: Play ends at once, so isPlaying stays false.</summary>
    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float duration => 5f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying => false;
        public bool isStopped => true;
        public bool isPaused => false;
        public bool isEmitting => false;
        public int particleCount => 0;
        public MainModule main => new MainModule(this);
        /// <summary>
        /// Each access builds a new module, so values kept in the module itself (emission enabled,
        /// simulationSpeed, simulationSpace) are lost after the statement; in Unity the modules
        /// write through to the system.
        /// </summary>
        public EmissionModule emission => new EmissionModule(this);

        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
        public void Pause(bool withChildren = true) { }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) => false;

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public ParticleSystemMinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public ParticleSystemMinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public ParticleSystemMinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value.constant; }
            public ParticleSystemMinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value.constant; }
            public float duration { get => ps.duration; set { } }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            /// <summary>
            /// Reads 0, not Unity's default of 1, and a set value is not kept.
            /// </summary>
            public float simulationSpeed { get; set; }
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get; set; }
            public ParticleSystemMinMaxCurve rateOverTime { get => ps.emissionRate; set => ps.emissionRate = value.constant; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
