// Stand-in for Cinemachine (CinemachineVirtualCamera): keeps its priority, targets and lens; moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };
    }

    public struct LensSettings
    {
        public float FieldOfView;
    }
}
