/*
 * Reports a GameObject whose script has unassigned references.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class ComponentHelper
    {
        /// <summary>
        /// Returns true and logs an error naming the GameObject if any argument is null. It returns
        /// false when none are null or none are passed.
        /// </summary>
        public static bool CheckReferences(GameObject gameObject, params object[] toVerify)
        {
            const string msg =
                "Le GameObject {0} contient un script qui manque des propriétés assignables";

            if (toVerify.Any(k => k == null))
            {
                Debug.LogError(string.Format(msg, gameObject.name));
                return true;
            }
            return false;
        }

    }
}
