/*
 * Declares no members, so it adds no behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class StyleComponent : MonoBehaviour
    {

    }
}
