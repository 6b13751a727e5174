/*
 * At start, forces a canvas layout update, then hides this object if it is active but its laid-out
 * height is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhiteSpace : MonoBehaviour
{
    private void Start()
    {
        Canvas.ForceUpdateCanvases();
        if (gameObject.activeSelf && GetComponent<RectTransform>().sizeDelta.y == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
