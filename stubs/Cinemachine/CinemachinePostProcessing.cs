// Stand-in for Cinemachine (CinemachinePostProcessing): keeps the post-processing profile of a virtual camera.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cinemachine.PostFX
{
    public class CinemachinePostProcessing : MonoBehaviour
    {
        [SerializeField] private PostProcessProfile profile;
        public PostProcessProfile Profile { get { return profile; } set { profile = value; } }
    }
}
