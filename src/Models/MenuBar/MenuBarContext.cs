/*
 * Data for a menu bar: the object it acts on and its panels. MenuBarContextHolder is a component
 * that tags a scene object with a context type and a source.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Business;
using CrossBarEnums = Assets.Scripts.Business.CrossBarEnums;

namespace Assets.Scripts.Models.MenuBar
{
    public class MenuBarContext
    {
        public object Source { get; set; }
        public List<MenuBarPanelContext> Panels { get; set; }
    }

    public class MenuBarContextHolder : MonoBehaviour
    {
        public CrossBarEnums.MenuBarContextsEnum ContextType;
        public object Source;
    }
}
