// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessLayer: only its enabled flag matters.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour { }
}
