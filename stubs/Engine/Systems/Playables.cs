// Engine stand-in: timeline playables (graphs, script playables and their behaviours, exposed references) as plain holders; nothing plays them on its own.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public interface IExposedPropertyTable { }

    // A reference to a scene object that an asset cannot hold itself: no graph has a resolver
    // here, so it resolves to its default value.
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public Object defaultValue;

        /// <summary>
        /// The resolver is ignored and defaultValue is always returned, or null when it is not a T.
        /// Unity first looks the reference up by name in the resolver and falls back to the default
        /// only when that lookup fails.
        /// </summary>
        public T Resolve(IExposedPropertyTable resolver) { return defaultValue as T; }
    }
}

namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
    }

    public struct FrameData { }

    // The shared state behind a playable handle.
    sealed class PlayableNode
    {
        public PlayableGraph graph;
        public IPlayableBehaviour behaviour;
    }

    public class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
    }

    public struct Playable : IEquatable<Playable>
    {
        internal readonly PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }

        public PlayableGraph GetGraph() { return m_Node == null ? new PlayableGraph() : m_Node.graph; }

        public bool Equals(Playable other) { return ReferenceEquals(m_Node, other.m_Node); }
        public override bool Equals(object obj) { return obj is Playable && Equals((Playable)obj); }
        public override int GetHashCode() { return m_Node == null ? 0 : m_Node.GetHashCode(); }
    }

    public struct ScriptPlayable<T> : IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableNode m_Node;
        ScriptPlayable(PlayableNode node) { m_Node = node; }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, new T(), inputCount); }
        /// <summary>
        /// The template object itself becomes the node's behaviour, and inputCount is ignored.
        /// Unity gives the playable a copy of the template, so one template can serve many
        /// playables.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template;
            if (behaviour == null) behaviour = new T();
            PlayableNode node = new PlayableNode { graph = graph, behaviour = behaviour };
            graph.Add(node);
            ScriptPlayable<T> sp = new ScriptPlayable<T>(node);
            behaviour.OnPlayableCreate(sp);
            return sp;
        }

        public T GetBehaviour() { return m_Node == null ? null : (T)m_Node.behaviour; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_Node); }

        public bool Equals(ScriptPlayable<T> other) { return ReferenceEquals(m_Node, other.m_Node); }
        public override bool Equals(object obj) { return obj is ScriptPlayable<T> && Equals((ScriptPlayable<T>)obj); }
        public override int GetHashCode() { return m_Node == null ? 0 : m_Node.GetHashCode(); }
    }

    // A graph of playables. Play starts the graph (OnGraphStart, then OnBehaviourPlay for each
    // script behaviour).
    public struct PlayableGraph
    {
        sealed class GraphData
        {
            public readonly List<PlayableNode> nodes = new List<PlayableNode>();
            public bool playing;
        }

        readonly GraphData m_Data;
        PlayableGraph(GraphData data) { m_Data = data; }

        public static PlayableGraph Create(string name) { return new PlayableGraph(new GraphData()); }

        internal void Add(PlayableNode node) { if (m_Data != null) m_Data.nodes.Add(node); }

        /// <summary>
        /// Unity returns the table set on the graph with SetResolver; here it is always null.
        /// </summary>
        public IExposedPropertyTable GetResolver() { return null; }

        public void Play()
        {
            if (m_Data == null || m_Data.playing) return;
            m_Data.playing = true;
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null) n.behaviour.OnGraphStart(new Playable(n));
            foreach (PlayableNode n in m_Data.nodes.ToArray())
                if (n.behaviour != null) n.behaviour.OnBehaviourPlay(new Playable(n), new FrameData());
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
