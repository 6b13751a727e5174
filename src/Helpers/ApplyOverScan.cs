/*
 * Insets a RectTransform inside its parent when ForceOverScan is set, once at Awake.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class ApplyOverScan : MonoBehaviour
    {
        public bool ForceOverScan;

        private RectTransform _rectTransform;
        private void Awake()
        {
            if (ForceOverScan)
            {
                _rectTransform = GetComponent<RectTransform>();
                _rectTransform.anchorMin = new Vector2(0, 0);
                _rectTransform.anchorMax = new Vector2(1, 1);
                _rectTransform.anchoredPosition = new Vector2(0, 0);
                // Negative sizeDelta with stretched anchors makes the rect 200 units narrower and
                // 200 units shorter than its parent.
                _rectTransform.sizeDelta = new Vector2(-200, -200);
            }
        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
