/*
 * Base for animations started by DoRun and found by Name; subclasses raise OnCompleted.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Tween : MonoBehaviour
{

    public abstract void DoRun();
    public string Name;
    public UnityEvent OnCompleted;

}
