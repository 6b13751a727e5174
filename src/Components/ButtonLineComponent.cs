using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// One recycled row of a scroll menu: it holds a row of actor buttons and their model buttons
    /// on a stage, and shows the buttons of whatever line index it is moved to.
    /// </summary>
    public class ButtonLineComponent : MonoBehaviour
    {
        public ActorButtonComponent[] ActorButtons;
        public ModelButtonComponent[] ModelButtons;

        private ScrollLayout _scrollLayout;
        private ScrollRectComponent _scrollRect;
        private StageComponent _stage;

        public int LineIndex { get; private set; }

        public void Init(int lineIndex, ScrollLayout scrollLayout, ActorButtonComponent[] actorButtons, ModelButtonComponent[] modelButtons, ScrollRectComponent scrollRect, StageComponent stage)
        {
            _scrollLayout = scrollLayout;
            ActorButtons = actorButtons;
            ModelButtons = modelButtons;
            _scrollRect = scrollRect;
            _stage = stage;

            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.pivot = new Vector2(0.5f, 1);
            rectTransform.sizeDelta = new Vector2(0, _scrollLayout.ButtonHeight);

            // The actor buttons are moved into the row and laid out left to right from the left
            // margin.
            for (int c = 0; c < ActorButtons.Length; c++)
            {
                ActorButtonComponent actor = ActorButtons[c];
                actor.transform.SetParent(transform, false);
                actor.ParentMenu = _scrollRect.ScrollMenuParent;
                actor.MenuSettings = _scrollRect.MenuSettings;

                RectTransform actorRect = actor.GetComponent<RectTransform>();
                actorRect.anchorMin = new Vector2(0, 1);
                actorRect.anchorMax = new Vector2(0, 1);
                actorRect.pivot = new Vector2(0, 1);
                actorRect.sizeDelta = new Vector2(_scrollLayout.ButtonWidth, _scrollLayout.ButtonHeight);
                actorRect.anchoredPosition = new Vector2(_scrollLayout.LeftMargin + c * (_scrollLayout.ButtonWidth + _scrollLayout.ButtonHorizontalMargin), 0);
            }

            SetIndex(lineIndex);
        }

        /// <summary>
        /// Moves the row to lineIndex and fills it with that line's buttons from the menu's current
        /// ordering. Slots past the last button are hidden. Posters missing from the buffer show
        /// the placeholder until the scroll component queues their download.
        /// </summary>
        public void SetIndex(int lineIndex)
        {
            LineIndex = lineIndex;
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(_scrollLayout.TopMargin + lineIndex * (_scrollLayout.ButtonHeight + _scrollLayout.Interligne)));

            var settings = _scrollRect.MenuSettings;
            var ordering = _scrollRect.ScrollMenuParent.CurrentOrdering;
            for (int c = 0; c < ActorButtons.Length; c++)
            {
                int buttonIndex = lineIndex * _scrollLayout.ColumnNumber + c;
                ActorButtonComponent actor = ActorButtons[c];
                ModelButtonComponent model = ModelButtons[c];

                bool hasButton = ordering != null && buttonIndex < ordering.Count;
                actor.SetActive(hasButton);
                model.SetActive(hasButton);
                if (!hasButton)
                {
                    continue;
                }

                var button = ordering[buttonIndex];
                model.Button = button;
                model.MenuSettings = settings;
                model.Name = button.Text;
                model.Init();
                model.SetTexture(button.Icon != null ? ZappitiController.Instance.GetSpriteFromBuffer(button.Icon, settings.TextureWidth, settings.TextureHeight) : null);
                model.Refresh();

                actor.Button = button;
                actor.Init();
                actor.SetTexture(_stage.ButtonAtlas, _stage.GetUVRectFromModel(model, settings));
                actor.Refresh();
            }
        }

        /// <summary>
        /// Downloads the poster of a model button. The row may be recycled before this runs or
        /// while the download is in progress, so the poster is applied only if the model still
        /// shows the same button on the same line.
        /// </summary>
        public IEnumerator LoadPoster(ModelButtonComponent model, Guid buttonId, int lineIndex)
        {
            if (LineIndex != lineIndex || model.Button == null || model.Button.Id != buttonId || model.Button.Icon == null)
            {
                yield break;
            }

            var settings = _scrollRect.MenuSettings;
            string icon = model.Button.Icon;
            yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(icon, PictureTypeEnum.Poster, settings.TextureWidth, settings.TextureHeight,
                result =>
                {
                    if (result == null)
                    {
                        return;
                    }

                    ZappitiController.Instance.AddSpriteToBuffer(icon, result, settings.TextureWidth, settings.TextureHeight);
                    if (LineIndex == lineIndex && model.Button != null && model.Button.Id == buttonId)
                    {
                        model.SetTexture(result);
                        model.Refresh();
                    }
                }, false));
        }
    }
}
