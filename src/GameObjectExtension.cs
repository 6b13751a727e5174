/*
 * Finds Tween components by Name on a behaviour's object and its children. RunTween starts every
 * match and reports whether there was at least one; GetTweens returns the matches without starting
 * them.
 */
using System.Linq;
using UnityEngine;

public static class GameObjectExtension
{
    public static bool RunTween(this MonoBehaviour monoBehaviour, string name)
    {
        var tweenFinded = false;
        foreach (var tween in monoBehaviour.GetComponentsInChildren<Tween>())
        {
            if (tween.Name == name)
            {
                tweenFinded = true;
                tween.DoRun();
            }
        }
        return tweenFinded;
    }
    public static Tween[] GetTweens(this MonoBehaviour monoBehaviour, string name)
    {
        return
            monoBehaviour.GetComponentsInChildren<Tween>()
                .Where(tween => tween.Name == name)
                .ToArray();
    }

}
