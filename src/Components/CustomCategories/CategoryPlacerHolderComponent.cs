/*
 * Declares a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using Assets.Scripts.Business;
using JsonFx.Json;

namespace Assets.Scripts.Components.CustomCategories
{
    public class CategoryPlacerHolderComponent : MonoBehaviour
    {
    }
}
