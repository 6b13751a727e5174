/*
 * Lays out a grid of buttons at full frame size so StageDirectorComponent can render it into a
 * shared atlas, and tracks when that render is out of date. SetDirty records a minor or major
 * change. The director picks dirty stages, clears their flags when a capture starts, and sets
 * IsReady and LastRefreshTime when it ends. The atlas and mirror material it assigns pass on to
 * every actor button, whose UV rect comes from the button's position in Models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Stage
{
    [RequireComponent(typeof(GridLayoutGroup))]
    [RequireComponent(typeof(CanvasGroup))]
    public class StageComponent : MonoBehaviour
    {
        private GridLayoutGroup _gridLayout;
        public CanvasGroup CanvasGroup;
        public List<ModelButtonComponent> Models = new List<ModelButtonComponent>();
        public Func<bool> IsReadyToRender;

        private RenderTexture _buttonAtlas;
        private Material _mirrorMaterial;

        public Canvas Canvas;
        private bool _isMajorDirty;
        private bool _isDirty;
        private MenuSettings _menuSettings;
        private RectTransform _rectTransform;

        /// <summary>
        /// Setting the atlas or the reflection material pushes it to every entry in ActorButtons,
        /// so ActorButtons must be set before either setter runs.
        /// </summary>
        public RenderTexture ButtonAtlas
        {
            get
            {
                return _buttonAtlas;
            }
            set
            {
                _buttonAtlas = value;
                foreach (ActorButtonComponent item in ActorButtons)
                {
                    item.Image.texture = value;
                }
            }
        }

        public float LastRefreshTime
        {
            get;
            set;
        }

        public Material ReflectionMaterial
        {
            get
            {
                return _mirrorMaterial;
            }
            set
            {
                _mirrorMaterial = value;
                foreach (ActorButtonComponent item in ActorButtons)
                {
                    item.MirrorEffectMaterial = value;
                }
            }
        }

        public ActorButtonComponent[] ActorButtons { get; set; }
        public bool IsReady { get; set; }

        private void Start()
        {
            _gridLayout = GetComponent<GridLayoutGroup>();
            _rectTransform = GetComponent<RectTransform>();
            CanvasGroup = GetComponent<CanvasGroup>();
            Canvas = GetComponent<Canvas>();
            ApplyMenuSettings();
            if (IsReadyToRender == null)
                IsReadyToRender = delegate { return true;  };
        }

        /// <summary>
        /// _menuSettings is set only here, and ApplyMenuSettings reads it in Start, so Init has to
        /// run before Start. The stage stays hidden until the director makes it the working stage.
        /// </summary>
        public void Init(MenuSettings menusettings, Func<bool> isReadyToRenderFunc)
        {
            _menuSettings = menusettings;
            IsReadyToRender = isReadyToRenderFunc;
            CanvasGroup.alpha = 0;
        }

        private void ApplyMenuSettings()
        {
            Vector2 itemSize = new Vector2(_menuSettings.ButtonWidth, _menuSettings.ButtonHeight);
            // This divides the frame width by the cell width plus the 1 px gap, matching the
            // frame-width-based count in GetUVRectFromIndex.
            int countByLine = Mathf.FloorToInt(StageDirectorComponent.FRAME_SIZE_WIDTH / (itemSize.x + 1));

            _gridLayout.cellSize = itemSize;
            _gridLayout.spacing = Vector2.one;
            _gridLayout.constraintCount = countByLine;

            // Anchoring and pivoting at the top-left fills the grid from the top-left corner, the
            // same origin from which GetUVRectFromIndex counts rows down.
            _rectTransform.anchorMin = new Vector2(0, 1);
            _rectTransform.anchorMax = new Vector2(0, 1);
            _rectTransform.pivot = new Vector2(0, 1);

            _rectTransform.sizeDelta = new Vector2(StageDirectorComponent.FRAME_SIZE_WIDTH, StageDirectorComponent.FRAME_SIZE_HEIGHT);
            _rectTransform.localScale = Vector3.one;
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// The major flag stays set through later minor SetDirty calls until SetUndirty. A major
        /// change also clears IsReady, so WaitStageToBeReady blocks until the director finishes the
        /// next capture.
        /// </summary>
        public void SetDirty(bool isMajorDirty = false)
        {
            _isDirty = true;
            _isMajorDirty |= isMajorDirty;

            if (_isMajorDirty) IsReady = false;
        }

        public void SetUndirty()
        {
            _isDirty = false;
            _isMajorDirty = false;
        }

        public bool IsDirty()
        {
            return _isDirty || _isMajorDirty;
        }

        public bool IsMajorDirty()
        {
            return _isMajorDirty;
        }

        /// <summary>
        /// Reaches the menu through the first actor button's ParentMenu, and does nothing when
        /// there are no buttons or no parent menu.
        /// </summary>
        public void SetRelatedMenuVisible(bool visible)
        {
            if (ActorButtons == null || ActorButtons.Any() == false || ActorButtons[0].ParentMenu == null)
                return;

            var menu = ActorButtons[0];

            if(visible)
            {
                menu.ParentMenu.FadeIn();
            }
            else
            {
                menu.ParentMenu.FadeOut();
            }
        }

        public IEnumerator WaitStageToBeReady()
        {
            while (IsReady == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Uses the model's index in Models as the grid index; a model not in the list gets an
        /// empty Rect at the origin.
        /// </summary>
        public Rect GetUVRectFromModel(ModelButtonComponent model, MenuSettings menuSettings)
        {
            for (int i = 0; i < Models.Count; ++i)
            {
                if (Models[i] == model)
                {
                    return StageDirectorComponent.GetUVRectFromIndex(i, menuSettings);
                }
            }
            return new Rect();
        }
    }
}
