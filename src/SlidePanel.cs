/*
 * Abstract base for slide panels; subclasses build their content when Init is called.
 */
using UnityEngine;

public abstract class SlidePanel : MonoBehaviour
{
    public abstract void Init();
}
