/*
 * Abstract contract for a settings view: it receives its parent screen, saves its values, wires
 * its own navigation, and exposes its first and last selectables so that neighbours can link to
 * them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings {
    public abstract class ViewSettings : MonoBehaviour
    {
        public abstract void Init(SettingsComponent parent);
        public abstract void Save();
        public abstract void InitNavigation();
        public abstract Selectable GetFirstElement();
        public abstract Selectable GetLastElement();
    }
}
