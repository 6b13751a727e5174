/*
 * Draws the attached camera's view volume as editor gizmos. It uses a fixed 960×640 aspect frustum
 * plus a box or frustum built from the camera's own settings. It restores the previous gizmo
 * matrix afterwards.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    [RequireComponent(typeof(Camera))]
    public class DrawCameraFrustrum : MonoBehaviour
    {
        public virtual void OnDrawGizmos()
        {
            Matrix4x4 temp = Gizmos.matrix;

            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);

            int width = 960;
            int height = 640;

            // 960 / 640 gives a fixed aspect of 1.5, whatever the camera's real aspect is.
            float aspect = (width / (float)height);

            // Places gizmos at the camera and stretches local Y by the aspect, so every shape
            // below is drawn in this scaled space.
            Gizmos.matrix = Matrix4x4.TRS(
                GetComponent<Camera>().transform.position,
                GetComponent<Camera>().transform.rotation,
                new Vector3(1, aspect, 1));
                
            Gizmos.DrawFrustum(Vector3.zero, GetComponent<Camera>().fieldOfView, GetComponent<Camera>().farClipPlane, GetComponent<Camera>().nearClipPlane, aspect);

            // An orthographic camera is drawn as a box from near to far plane, orthographicSize*2
            // high and that times the camera aspect wide.
            if (GetComponent<Camera>().orthographic)
            {
                float spread = GetComponent<Camera>().farClipPlane - GetComponent<Camera>().nearClipPlane;
                float center = (GetComponent<Camera>().farClipPlane + GetComponent<Camera>().nearClipPlane) * 0.5f;
                Gizmos.DrawWireCube(new Vector3(0, 0, center), new Vector3(GetComponent<Camera>().orthographicSize * 2 * GetComponent<Camera>().aspect, GetComponent<Camera>().orthographicSize * 2, spread));
            }
            else
            {
                Gizmos.DrawFrustum(Vector3.zero, GetComponent<Camera>().fieldOfView, GetComponent<Camera>().farClipPlane, GetComponent<Camera>().nearClipPlane, GetComponent<Camera>().aspect);
            }

            // Restores the saved matrix so gizmos drawn later are not placed in camera space.
            Gizmos.matrix = temp;
        }
    }
}
