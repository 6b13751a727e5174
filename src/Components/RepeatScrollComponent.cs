/*
 * Scrolls content upward inside a mask in steps and loops back to the top with a fade-in. A caller
 * must start DoScroll as a coroutine. It waits five seconds and gives up if the content is shorter
 * than the mask. Otherwise, every _jumpInterval seconds it adds _jumpForce to the offset. Once the
 * offset passes the content height, Reset returns it to zero and fades alpha from 0 to 1 over one
 * second, then five seconds pass before stepping resumes.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class RepeatScrollComponent : MonoBehaviour
    {
        [SerializeField] private float _jumpForce = 20f;
        [SerializeField] private float _jumpInterval = 1f;
        public RectTransform ScrollMask;
        public RectTransform ScrollContent;

        /// <summary>
        /// Vertical offset shared by DoScroll and Reset; Reset zeroes it.
        /// </summary>
        private float _yValue;

        // Start is called before the first frame update
        void Start()
        {
            ScrollContent.anchoredPosition = Vector2.zero;
        }

        public IEnumerator DoScroll()
        {
            yield return new WaitForSeconds(5f);

            if (ScrollContent.rect.height < ScrollMask.rect.height)
            {
                yield break;
            }

            while (true)
            {
                yield return new WaitForSeconds(_jumpInterval);
                _yValue += _jumpForce;

                // With the defaults of 20 and 1 s, content 300 tall reaches 300 after 15 steps,
                // which does not exceed it; the 16th step gives 320 and triggers the reset.
                if (_yValue > ScrollContent.rect.height)
                {
                    yield return Reset();
                    yield return new WaitForSeconds(5f);
                }
                else
                {
                    ScrollContent.anchoredPosition = new Vector2(0, _yValue);
                }
            }
        }

        IEnumerator Reset()
        {
            // ScrollContent must carry a CanvasGroup, whose alpha drives the fade.
            var cvsGroup = ScrollContent.GetComponent<CanvasGroup>();
            cvsGroup.alpha = 0;
            _yValue = 0;
            ScrollContent.anchoredPosition = Vector2.zero;

            var timer = 0.0f;
            const float duration = 1f;

            while (timer < duration)
            {
                cvsGroup.alpha = Mathf.Lerp(0, 1, timer / duration);
                timer += Time.deltaTime;
                yield return null;
            }

            // The loop exits before the lerp reaches exactly 1, so alpha is set to 1 here.
            cvsGroup.alpha = 1f;
        }
    }
}
