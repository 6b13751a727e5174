/*
 * Adds GameObject helpers for removing children and reparenting with local transforms kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class GameObjectExtensions
    {
        public static void ClearChilds(this GameObject container)
        {
            // Each child is hidden at once and destroyed 0.1 seconds later, so it vanishes in this
            // frame even though its destruction comes later.
            foreach (Transform tchild in container.transform)
            {
                tchild.gameObject.SetActive(false);
                Object.Destroy(tchild.gameObject, 0.1f);
            }
        }

        /// <summary>
        /// Keeps the first index+1 children and destroys the rest. With 5 children and index 1,
        /// children 2 to 4 go, and index −1 removes all.
        /// </summary>
        public static void ClearChildsAfter(this GameObject container, int index)
        {
            List<GameObject> toDestroy = new List<GameObject>();
            index++;
            int childcount = container.transform.childCount;
            for (int i = index; i < childcount; i++)
            {
                toDestroy.Add(container.transform.GetChild(i).gameObject);
            }

            foreach (var add in toDestroy)
                Object.Destroy(add);
        }

        /// <summary>
        /// Keeps local transform values, matching GUIHelper's reparenting.
        /// </summary>
        public static void SetParent(this GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent.transform, false);
        }
    }
}
