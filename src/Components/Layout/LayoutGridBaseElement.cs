/*
 * Base for elements sized by a LayoutGridHandler: each must recalculate itself and register with
 * the handler.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Layout
{
    public abstract class LayoutGridBaseElement : MonoBehaviour
    {
        public LayoutGridHandler Handler;

        public abstract void Recalculate();

        public abstract void RegisterToHandler();
    }
}
