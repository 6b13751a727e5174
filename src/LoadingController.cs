/*
 * Runs or pauses a loading animation by setting _Run to 1 or 0 on this Image's own copy of its
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    private Material _material;
    // Use this for initialization
    void Start()
    {
        var img = GetComponent<Image>();
        // The copy keeps _Run changes from affecting other images that share the original
        // material.
        _material = Instantiate(img.material);
        img.material = _material;
    }

    public void Stop()
    {
        _material.SetFloat("_Run", 0);
    }

    public void Resume()
    {
        _material.SetFloat("_Run", 1);
    }
}
