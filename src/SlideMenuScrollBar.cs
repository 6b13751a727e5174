/*
 * Shows a scroll bar while it moves and hides it afterwards. Update polls ScrollBar.value, and
 * each change makes the canvas group opaque and restarts a two-second timer that then sets alpha
 * to 0 in one step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideMenuScrollBar : MonoBehaviour
{
    public CanvasGroup ScrollBarCanvasGroup;
    public Scrollbar ScrollBar;
    private float lastValue = 0;
    private Coroutine fadeCoroutine;

    void Update()
    {
        if(ScrollBar.value != lastValue)
        {
            lastValue = ScrollBar.value;
            onValueChanged();
        }
    }
    public void onValueChanged() {
        Debug.LogError("ValueChanged");
        ScrollBarCanvasGroup.alpha = 1;
        // Stopping the earlier timer means scrolling during the wait pushes the hide back a full
        // two seconds.
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(fadeOutScroll(2));
    }

    System.Collections.IEnumerator fadeOutScroll(int time) {
        var currentTime = 0f;
        while(currentTime < time) {
            currentTime += Time.deltaTime;
            Debug.LogError(currentTime);
            yield return 0;
        }
        ScrollBarCanvasGroup.alpha = 0;
    }
}
