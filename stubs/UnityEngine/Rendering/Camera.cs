// Stand-in for the Unity engine (UnityEngine.Camera): finds the main camera and turns screen points into rays by plain arithmetic; renders nothing.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;

        /// <summary>
        /// The first enabled camera tagged "MainCamera" in the scene, or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        /// <summary>
        /// A ray from the camera's position through the pixel (x, y), (0, 0) being the bottom left.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            float x = (position.x / pixelWidth * 2f - 1f) * tan * pixelWidth / pixelHeight;
            float y = (position.y / pixelHeight * 2f - 1f) * tan;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1f)).normalized);
        }
    }
}
