/*
 * Empty MonoBehaviour with no fields or methods, usable only as a component on a GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Security
{
    public class CheckSecurityComponent: MonoBehaviour
    {
    }
}
