// Stand-in for UnityEngine.Timeline: a track holds clips; attributes hold nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset
    {
        public enum MediaType { Script }
    }

    public class TimelineClip
    {
        public object asset;
        public string displayName;
    }

    public abstract class TrackAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();
        public IEnumerable<TimelineClip> GetClips() => clips;
        /// <summary>Adds a clip whose asset is a new T.</summary>
        public TimelineClip CreateClip<T>() where T : new()
        {
            var c = new TimelineClip { asset = new T(), displayName = typeof(T).Name };
            clips.Add(c);
            return c;
        }
        /// <summary>
        /// This gives a default Playable, which is not valid, while Unity's TrackAsset creates a
        /// Playable with inputCount inputs in the graph.
        /// </summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => default;
    }

    [AttributeUsage(AttributeTargets.Class)] public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackMediaTypeAttribute : Attribute { public TrackMediaTypeAttribute(TimelineAsset.MediaType m) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
}
