/*
 * Gives the world area an orthographic camera sees as flat bounds. An orthographicSize of 5 and an
 * aspect of 1.5 give 15 by 10 around the camera.
 */
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public static class CameraExtensions
    {
        public static Bounds OrthographicBounds(this Camera camera)
        {
            float screenAspect = camera.aspect;
            float cameraHeight = camera.orthographicSize * 2;
            return new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        }
    }
}
