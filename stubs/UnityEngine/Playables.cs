// Stand-in for UnityEngine.Playables (graph, playables, director) and ExposedReference: holds state, plays nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Looks up objects bound to exposed names (the director does this).</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>A reference resolved by name through a table, else its default value.</summary>
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && exposedName != null)
            {
                Object v = resolver.GetReferenceValue(exposedName, out bool ok);
                if (ok) return v as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public abstract class PlayableBehaviour { }

    public struct PlayableGraph
    {
        IExposedPropertyTable resolver;
        public static PlayableGraph Create() => new PlayableGraph();
        public void SetResolver(IExposedPropertyTable r) => resolver = r;
        public IExposedPropertyTable GetResolver() => resolver;
    }

    /// <summary>A playable node: its behaviour type and input count, shared by every copy of the handle.</summary>
    public struct Playable
    {
        internal sealed class Node { public Type type; public object behaviour; public int inputCount; }
        internal Node node;
        public Type GetPlayableType() => node?.type;
        public int GetInputCount() => node?.inputCount ?? 0;
        public void SetInputCount(int n) => node.inputCount = n;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable p;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { p = new Playable { node = new Playable.Node { type = typeof(T), behaviour = new T(), inputCount = inputCount } } };
        public T GetBehaviour() => (T)p.node.behaviour;
        public int GetInputCount() => p.GetInputCount();
        public void SetInputCount(int n) => p.SetInputCount(n);
        public static implicit operator Playable(ScriptPlayable<T> s) => s.p;
    }

    /// <summary>Holds play state and exposed references; Stop raises `stopped` with itself.</summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<string, Object> refs = new Dictionary<string, Object>();
        public event Action<PlayableDirector> stopped;
        public PlayState state { get; private set; }
        public void Play() => state = PlayState.Playing;
        public void Stop() { state = PlayState.Paused; stopped?.Invoke(this); }
        public void SetReferenceValue(string id, Object value) => refs[id] = value;
        public Object GetReferenceValue(string id, out bool idValid) { idValid = refs.TryGetValue(id, out Object v); return v; }
    }
}
