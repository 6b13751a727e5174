using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Fades this element by the horizontal distance between its centre and Target's centre.
    /// </summary>
    public class SetAlphaFromDistanceToTarget : MonoBehaviour
    {
        public float nbElementVisible = 3;
        public RectTransform Target;
        public CanvasGroup canvasGroup;
        public float MinimumOpacity;


        public bool CameraCanvas { get; set; }


        private RectTransform _rect;
        float _dist;
        private Vector3[] _corners;

        /// <summary>
        /// ON START
        /// </summary>
        [ExecuteInEditMode]
        void Start()
        {

            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }

            _rect = this.GetComponent<RectTransform>();
            _corners = new Vector3[4];
            GetCanvas(gameObject);
            _dist = GetDist();
        }

        void Update()
        {
            _dist = GetDist();
            // Alpha falls linearly with distance and reaches MinimumOpacity at one full _dist. For
            // example, with _dist 600, offset 300 and minimum 0.2: 1.2 - 0.5 = 0.7.
            canvasGroup.alpha = 1 + MinimumOpacity - Mathf.Abs(GetCentroid(Target).x - GetCentroid(_rect).x) / _dist;
        }

        /// <summary>
        /// Get the object cernter
        /// </summary>
        /// <param name="transform">The UI object whom we calculate the centroid</param>
        /// <returns>A Vector3 corresponding the world position of the center</returns>
        Vector3 GetCentroid(RectTransform transform)
        {
            Vector3[] corners = new Vector3[4];

            transform.GetWorldCorners(corners);

            // The centre is the average of the four world corners.
            return (corners[0] + corners[1] + corners[2] + corners[3]) / 4;
        }

        /// <summary>
        /// return the distance allow the opacity calculation
        /// </summary>
        float GetDist()
        {
            if (CameraCanvas)
            {
                Target.GetWorldCorners(_corners);
                // On camera canvases the range is Target's width times nbElementVisible. On
                // overlay canvases it is half the screen width.
                return Mathf.Abs(_corners[0].x - _corners[2].x) * nbElementVisible;
            }
            return Screen.width * 0.50f;
        }

        /// <summary>
        /// //Get The first canvas parent
        /// </summary>
        /// <param name="g"></param>
        private void GetCanvas(GameObject g)
        {
            Canvas c = null;
            if (g.GetComponent<Canvas>() != null)
            {
                c = g.GetComponent<Canvas>();
                CameraCanvas = c.renderMode != RenderMode.ScreenSpaceOverlay;
            }
            else if (g.transform.parent != null)
            {
                GetCanvas(g.transform.parent.gameObject);
            }
        }
    }
}
