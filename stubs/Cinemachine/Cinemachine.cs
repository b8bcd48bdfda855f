// Stand-in for the Cinemachine components and timeline types that src/Cinemachine names: they hold data, drive no camera.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour { }

    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name => name;
    }
}

namespace Cinemachine.Timeline
{
    /// <summary>A clip asset naming the virtual camera it shows.</summary>
    public sealed class CinemachineShot
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    public sealed class CinemachineMixer : PlayableBehaviour { }
}
