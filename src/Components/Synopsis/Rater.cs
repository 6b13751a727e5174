/*
 * Base for components that display an integer rating value.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    public abstract class Rater: MonoBehaviour
    {
        public abstract void SetRating(int value);
    }
}
