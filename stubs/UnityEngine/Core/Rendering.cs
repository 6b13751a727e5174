// Stands in for the Unity engine: canvases, cameras, gizmos, audio sources and physics shapes (state only, nothing is drawn or played).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool pixelPerfect { get; set; }
        public bool overridePixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100f;

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which forces every canvas to rebuild its
        /// layout and geometry at once.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>Maps a screen point (pixels, z = distance) into the camera's view, orthographic or perspective.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = this.orthographic ? this.orthographicSize : position.z * Mathf.Tan(this.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2f - 1f) * halfHeight * this.aspect;
            float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
            return this.transform.TransformPoint(new Vector3(x, y, position.z));
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (overlay canvas) the world point is already in screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => this.isPlaying = true;

        public void Stop() => this.isPlaying = false;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }
}
