// Engine stand-in: timeline playables (graphs, script playables and their behaviours, exposed references) as plain holders; nothing plays them on its own.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string m_Name;
        public PropertyName(string name) { m_Name = name ?? ""; }
        public static bool IsNullOrEmpty(PropertyName prop) { return string.IsNullOrEmpty(prop.m_Name); }
        public bool Equals(PropertyName other) { return (m_Name ?? "") == (other.m_Name ?? ""); }
        public override bool Equals(object other) { return other is PropertyName && Equals((PropertyName)other); }
        public override int GetHashCode() { return (m_Name ?? "").GetHashCode(); }
        public static bool operator ==(PropertyName a, PropertyName b) { return a.Equals(b); }
        public static bool operator !=(PropertyName a, PropertyName b) { return !a.Equals(b); }
        public static implicit operator PropertyName(string name) { return new PropertyName(name); }
        public override string ToString() { return m_Name ?? ""; }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    // A reference to a scene object that an asset cannot hold itself: looked up by name in the
    // resolver, else the default value.
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                bool valid;
                Object o = resolver.GetReferenceValue(exposedName, out valid);
                if (valid) return o as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public interface IPlayable { }
    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct FrameData
    {
        public ulong frameId { get; set; }
        public float deltaTime { get; set; }
        public float weight { get; set; }
        public float effectiveWeight { get; set; }
        public float effectiveSpeed { get; set; }
        public bool seekOccurred { get; set; }
        public bool timeLooped { get; set; }
        public bool timeHeld { get; set; }
    }

    // The shared state behind a playable handle.
    sealed class PlayableNode
    {
        public PlayableGraph graph;
        public IPlayableBehaviour behaviour;
        public int inputCount;
        public double time, duration = double.MaxValue;
        public PlayState state = PlayState.Playing;
        public float speed = 1f;
        public bool destroyed;
    }

    public class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        internal readonly PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }

        public static Playable Null { get { return new Playable(null); } }
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(new PlayableNode { graph = graph, inputCount = inputCount });
        }

        public bool IsValid() { return m_Node != null && !m_Node.destroyed; }
        public bool IsNull() { return m_Node == null; }
        public PlayableGraph GetGraph() { return m_Node == null ? new PlayableGraph() : m_Node.graph; }
        public int GetInputCount() { return m_Node == null ? 0 : m_Node.inputCount; }
        public void SetInputCount(int value) { if (m_Node != null) m_Node.inputCount = value; }
        public double GetTime() { return m_Node == null ? 0 : m_Node.time; }
        public void SetTime(double value) { if (m_Node != null) m_Node.time = value; }
        public double GetDuration() { return m_Node == null ? 0 : m_Node.duration; }
        public void SetDuration(double value) { if (m_Node != null) m_Node.duration = value; }
        public PlayState GetPlayState() { return m_Node == null ? PlayState.Paused : m_Node.state; }
        public void Play() { if (m_Node != null) m_Node.state = PlayState.Playing; }
        public void Pause() { if (m_Node != null) m_Node.state = PlayState.Paused; }
        public double GetSpeed() { return m_Node == null ? 0 : m_Node.speed; }
        public void SetSpeed(double value) { if (m_Node != null) m_Node.speed = (float)value; }
        public Type GetPlayableType() { return m_Node == null || m_Node.behaviour == null ? null : m_Node.behaviour.GetType(); }

        public bool Equals(Playable other) { return ReferenceEquals(m_Node, other.m_Node); }
        public override bool Equals(object obj) { return obj is Playable && Equals((Playable)obj); }
        public override int GetHashCode() { return m_Node == null ? 0 : m_Node.GetHashCode(); }
        public static bool operator ==(Playable a, Playable b) { return a.Equals(b); }
        public static bool operator !=(Playable a, Playable b) { return !a.Equals(b); }
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableNode m_Node;
        ScriptPlayable(PlayableNode node) { m_Node = node; }

        public static ScriptPlayable<T> Null { get { return new ScriptPlayable<T>(null); } }
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, new T(), inputCount); }
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template;
            if (behaviour == null) behaviour = new T();
            PlayableNode node = new PlayableNode { graph = graph, behaviour = behaviour, inputCount = inputCount };
            graph.Add(node);
            ScriptPlayable<T> sp = new ScriptPlayable<T>(node);
            behaviour.OnPlayableCreate(sp);
            return sp;
        }

        public T GetBehaviour() { return m_Node == null ? null : (T)m_Node.behaviour; }
        public bool IsValid() { return m_Node != null && !m_Node.destroyed; }
        public PlayableGraph GetGraph() { return m_Node == null ? new PlayableGraph() : m_Node.graph; }
        public Playable ToPlayable() { return new Playable(m_Node); }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_Node); }
        public static explicit operator ScriptPlayable<T>(Playable playable) { return new ScriptPlayable<T>(playable.m_Node); }

        public bool Equals(ScriptPlayable<T> other) { return ReferenceEquals(m_Node, other.m_Node); }
        public override bool Equals(object obj) { return obj is ScriptPlayable<T> && Equals((ScriptPlayable<T>)obj); }
        public override int GetHashCode() { return m_Node == null ? 0 : m_Node.GetHashCode(); }
    }

    // A graph of playables. Play starts the graph (OnGraphStart, then OnBehaviourPlay for each
    // script behaviour); Stop pauses and stops them; Evaluate runs PrepareFrame and ProcessFrame.
    public struct PlayableGraph
    {
        sealed class GraphData
        {
            public string name;
            public IExposedPropertyTable resolver;
            public readonly List<PlayableNode> nodes = new List<PlayableNode>();
            public bool playing, destroyed;
            public ulong frame;
        }

        readonly GraphData m_Data;
        PlayableGraph(GraphData data) { m_Data = data; }

        public static PlayableGraph Create() { return Create(null); }
        public static PlayableGraph Create(string name) { return new PlayableGraph(new GraphData { name = name }); }

        internal void Add(PlayableNode node) { if (m_Data != null) m_Data.nodes.Add(node); }

        public bool IsValid() { return m_Data != null && !m_Data.destroyed; }
        public bool IsPlaying() { return m_Data != null && m_Data.playing; }
        public string GetEditorName() { return m_Data == null ? null : m_Data.name; }
        public IExposedPropertyTable GetResolver() { return m_Data == null ? null : m_Data.resolver; }
        public void SetResolver(IExposedPropertyTable value) { if (m_Data != null) m_Data.resolver = value; }
        public int GetPlayableCount() { return m_Data == null ? 0 : m_Data.nodes.Count; }

        public void Play()
        {
            if (m_Data == null || m_Data.playing) return;
            m_Data.playing = true;
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null) n.behaviour.OnGraphStart(new Playable(n));
            FrameData info = new FrameData { frameId = m_Data.frame, weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1f };
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null && n.state == PlayState.Playing) n.behaviour.OnBehaviourPlay(new Playable(n), info);
        }
        public void Stop()
        {
            if (m_Data == null || !m_Data.playing) return;
            m_Data.playing = false;
            FrameData info = new FrameData { frameId = m_Data.frame, weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1f };
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null && n.state == PlayState.Playing) n.behaviour.OnBehaviourPause(new Playable(n), info);
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null) n.behaviour.OnGraphStop(new Playable(n));
        }
        public void Evaluate() { Evaluate(0f); }
        public void Evaluate(float deltaTime)
        {
            if (m_Data == null) return;
            m_Data.frame++;
            foreach (PlayableNode n in m_Data.nodes.ToArray())
            {
                if (n.behaviour == null) continue;
                if (n.state == PlayState.Playing) n.time += deltaTime * n.speed;
                FrameData info = new FrameData { frameId = m_Data.frame, deltaTime = deltaTime, weight = 1f, effectiveWeight = 1f, effectiveSpeed = n.speed };
                n.behaviour.PrepareFrame(new Playable(n), info);
                n.behaviour.ProcessFrame(new Playable(n), info, null);
            }
        }
        public void Destroy()
        {
            if (m_Data == null || m_Data.destroyed) return;
            Stop();
            foreach (PlayableNode n in m_Data.nodes.ToArray())
            {
                if (n.behaviour != null) n.behaviour.OnPlayableDestroy(new Playable(n));
                n.destroyed = true;
            }
            m_Data.destroyed = true;
        }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual double duration { get { return double.PositiveInfinity; } }
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
