/*
 * Replaces mouse-wheel scrolling of a ScrollRect's content with a speed that builds up and decays
 * each frame, and turns the ScrollRect's inertia off while the wheel speed lasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollHelper : MonoBehaviour
{
    private ScrollRect _scrollRect;
    private Scrollbar _scrollBar;
    private float _speed;

    private void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
        if (_scrollRect == null)
        {
            return;
        }
        _scrollBar = _scrollRect.verticalScrollbar;

        // Without content, the ScrollRect is disabled, and Update also does nothing.
        _scrollRect.enabled = _scrollRect.content != null;
    }

    private void Update()
    {
        if (_scrollBar == null || _scrollRect.content == null)
        {
            return;
        }
        var axis = -(Input.GetAxis("Mouse ScrollWheel") * 20);
        // Ticks in the same direction add up, and a tick in the opposite direction replaces the
        // speed. For example, a speed of 5 plus a +3 tick gives 8, and then a −3 tick gives −3.
        if (axis >= 0 && _speed > 0)
        {
            _speed += axis;
        }
        else if (axis <= 0 && _speed < 0)
        {
            _speed += axis;
        }
        else
        {
            _speed = axis;
        }

        _scrollRect.content.anchoredPosition = new Vector2(0, _scrollRect.content.anchoredPosition.y + _speed);

        // The speed decays by 1 each frame. For example, 8 moves 8 and then becomes 7. A speed
        // within ±2 drops straight to 0.
        if (_speed > 2)
        {
            _speed -= 1;
        }
        else if (_speed < -2)
        {
            _speed += 1;
        }
        else
        {
            _speed = 0;
        }

        // Reaching either end of the scrollbar stops the wheel speed at once.
        if (_scrollBar.value <= 0 || _scrollBar.value >= 1)
        {
            _speed = 0;
        }

        if (Mathf.Approximately(_speed, 0))
        {
            _scrollRect.inertia = true;
        }
        else
        {
            _scrollRect.inertia = false;
        }
    }
}
