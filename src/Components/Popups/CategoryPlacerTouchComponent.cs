/*
 * Holds the state for a touch-driven category placer: a static Instance, the number of slots per
 * page stored as a field, id-to-position maps with a start snapshot, page and loading flags, and
 * the dragged ghost object together with the holder and button it currently targets.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.CustomCategories;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components.Popups
{
    public class CategoryPlacerTouchComponent : MonoBehaviour
    {
        public const float ZoomFactor = 1.1f;
        public const int MinimalSibling = 2;

        public static CategoryPlacerTouchComponent Instance;

        private int _elementsPerPage;
        /// <summary>
        /// Working positions of each button id and the snapshot they are compared against.
        /// </summary>
        private Dictionary<Guid, int> _allButtons;
        private Dictionary<Guid, int> _startButtons;

        private int _indexPage;
        private int _pageCount;
        private bool _isDisposed;
        private bool _loadingMenu;

        private GameObject _ghost;
        private CategoryPlacerHolderComponent _currentTarget;
        private Renvetec.Api.Common.Button _currentTargetButton;
    }
}
