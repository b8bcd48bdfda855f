using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    /// <summary>Data that is bound to a CinemachineTrack.  Currently stores
    /// which virtual camera is live.</summary>
    internal sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        /// <summary>
        /// Holds the virtual camera for one input of the mixer.
        /// </summary>
        public CinemachineVirtualCameraBase VirtualCamera;
    }

    /// <summary>
    /// A Timeline track to drive Cinemachine Virtual Cameras.
    /// </summary>
    [Serializable]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0.0f, 0.08f)]
    public class CinemachineTrack : TrackAsset
    {
        /// <summary>
        /// Creates the playable that drives Cinemachine Virtual Cameras and mixes them
        /// together.
        /// </summary>
        /// <param name='graph'>The PlayableGraph that owns the mixer</param>
        /// <param name='go'>The GameObject associated with the current PlayableDirector</param>
        /// <param name='inputCount'>The number of clips on the track</param>
        /// <returns>An CinemachineMixer that can mix camera shots.</returns>
        public override UnityEngine.Playables.Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, UnityEngine.GameObject go, int inputCount)
        {
            // Make sure display names are up to date
            foreach (var c in GetClips())
            {
                // The cast relies on TrackClipType limiting this track's clips to CinemachineShot.
                var shot = (CinemachineShot)c.asset;
                // The exposed reference is resolved through the graph. If it is unbound, the clip
                // keeps its current display name.
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null)
                    c.displayName = vcam.Name;
            }
            // The mixer is created with no inputs and then sized to one input per clip on the
            // track.
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
