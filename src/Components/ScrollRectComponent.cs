/*
 * Manages a recycled vertical grid of menu buttons. ComputeLayout turns MenuSettings into a
 * ScrollLayout and must run before Init. Init then sizes the scroll content, builds two stages of
 * LinePerStage lines with ColumnNumber actor/model button pairs each, and registers the stages
 * with the stage director. Because only two stages' worth of lines exist, CheckLines, run every
 * Update, gives lines outside a window around the scroll position the free line indexes inside it.
 * Once scrolling stops and a countdown ends, CheckMissingTexture queues poster loads for model
 * buttons lacking textures.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ScrollRectComponent : MonoBehaviour
    {
        /// <summary>
        /// Time in seconds before loading textures. 
        /// </summary>
        private float _timeToWait = 0.5f;

        /// <summary>
        /// Is textures loaded ?
        /// </summary>
        public bool IsLoaded = false;

        /// <summary>
        /// Disposition d'affichage
        /// </summary>
        private ScrollLayout _scrollLayout;
        public StageComponent[] Stages;
        public ScrollRect ScrollRect;

        public GameObject ScrollButtonLine;

        /// <summary>
        /// Lignes de boutons chargés
        /// </summary>
        public List<ButtonLineComponent> ButtonLines = new List<ButtonLineComponent>();
        public List<ActorButtonComponent> ActorButtons = new List<ActorButtonComponent>();
        public List<ModelButtonComponent> ModelButtons = new List<ModelButtonComponent>();

        public MenuSettings MenuSettings;

        /// <summary>
        /// Le parent.
        /// </summary>
        public ScrollMenuComponent ScrollMenuParent;

        /// <summary>
        /// Set after a texture pass is queued and blocks further passes; cleared when CheckLines
        /// reassigns a line or Init runs.
        /// </summary>
        private bool _isStopped = false;
        /// <summary>
        /// Seconds left before the next texture pass. It is armed to _timeToWait when a line is
        /// reassigned and counts down only while the scroll is still.
        /// </summary>
        private float _countdown = 0f;

        public GameObject GetButtonsContainer
        {
            get
            {
                return ScrollRect.content.gameObject;
            }
        }

        public StageComponent[] GetStages()
        {
            return Stages;
        }

        public void ComputeLayout(MenuSettings settings)
        {
            MenuSettings = settings;
            _scrollLayout = new ScrollLayout();
            _scrollLayout.ButtonWidth = settings.ButtonWidth;
            _scrollLayout.ButtonHeight = settings.ButtonHeight;
            _scrollLayout.ButtonHorizontalMargin = settings.ScrollMenuSettings.ButtonHorizontalMargin;
            _scrollLayout.Interligne = settings.ScrollMenuSettings.Interligne;
            // Margin settings are percentages of the frame size, in integer math with the
            // multiplication first: LeftMargin 10 on a frame 1000 wide gives 100.
            _scrollLayout.LeftMargin = settings.ScrollMenuSettings.LeftMargin * StageDirectorComponent.FRAME_SIZE_WIDTH / 100;
            _scrollLayout.RightMargin = settings.ScrollMenuSettings.RightMargin * StageDirectorComponent.FRAME_SIZE_WIDTH / 100;
            _scrollLayout.TopMargin = settings.ScrollMenuSettings.TopMargin * StageDirectorComponent.FRAME_SIZE_HEIGHT / 100;
            _scrollLayout.BottomMargin = settings.ScrollMenuSettings.BottomMargin * StageDirectorComponent.FRAME_SIZE_HEIGHT / 100;
            // The first button needs only its width, and each further column needs a button plus a
            // margin. With a frame of 1000, margins of 100, buttons of 150 and a gap of 50:
            // (1000-200-150)/200 = 3, plus 1 gives 4 columns.
            _scrollLayout.ColumnNumber = ((StageDirectorComponent.FRAME_SIZE_WIDTH - _scrollLayout.LeftMargin - _scrollLayout.RightMargin - _scrollLayout.ButtonWidth) / (_scrollLayout.ButtonWidth + _scrollLayout.ButtonHorizontalMargin)) + 1;

            _scrollLayout.LineNumber = (int)Mathf.Ceil((float)ScrollMenuParent.CurrentOrdering.Count() / (float)_scrollLayout.ColumnNumber);
            // A single line shrinks the columns to the item count, so 3 items centre as 3 columns
            // rather than 4.
            if (_scrollLayout.LineNumber == 1)
            {
                _scrollLayout.ColumnNumber = ScrollMenuParent.CurrentOrdering.Count();
            }
            // LeftMargin is recomputed to centre the grid, replacing the percentage margin: 4
            // columns of 150 with gaps of 50 in 1000 gives (1000-600-150)/2 = 125.
            _scrollLayout.LeftMargin = (StageDirectorComponent.FRAME_SIZE_WIDTH - _scrollLayout.ColumnNumber * _scrollLayout.ButtonWidth - (_scrollLayout.ColumnNumber - 1) * _scrollLayout.ButtonHorizontalMargin) / 2;
            // Counts how many button heights fit one frame height, ignoring Interligne.
            _scrollLayout.LinePerStage = StageDirectorComponent.FRAME_SIZE_HEIGHT / _scrollLayout.ButtonHeight;
        }



        public IEnumerator Init()
        {
            // Only the height changes: both margins plus LineNumber rows and LineNumber-1 gaps.
            // Ten lines of 150 with gaps of 20 and margins of 50 give 100+1500+180 = 1780.
            ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, _scrollLayout.TopMargin + _scrollLayout.BottomMargin + _scrollLayout.ButtonHeight * _scrollLayout.LineNumber + _scrollLayout.Interligne * (_scrollLayout.LineNumber - 1));
            // Any alignment other than "Center" or "Bottom" leaves anchors and pivot as authored.
            switch (MenuSettings.ScrollMenuSettings.VerticalAlignment)
            {
                case "Center":
                    ScrollRect.content.anchorMin = new Vector2(0.0f, 0.5f);
                    ScrollRect.content.anchorMax = new Vector2(1.0f, 0.5f);
                    ScrollRect.content.pivot = new Vector2(0.5f, 0.5f);
                    ScrollRect.verticalNormalizedPosition = 1;
                    break;
                case "Bottom":
                    ScrollRect.content.anchorMin = new Vector2(0.0f, 0.0f);
                    ScrollRect.content.anchorMax = new Vector2(1.0f, 0.0f);
                    ScrollRect.content.pivot = new Vector2(0.5f, 0.0f);
                    ScrollRect.verticalNormalizedPosition = 1;
                    break;
            }

            // Exactly two stages are built, so the pool holds 2 × LinePerStage lines whatever the
            // item count.
            Stages = new StageComponent[2];

            var prefabActor = GUIHelper.GetThemedPrefab("ActorButton");
            var prefabModel = GUIHelper.GetThemedPrefab(MenuSettings.ButtonPrefabName);

            ButtonLines.Clear();
            ScrollRect.content.gameObject.ClearChilds();

            // Each old stage's destruction is awaited in turn before new stages are created.
            foreach (var item in ScrollMenuParent.gameObject.GetComponentsInChildren<StageComponent>())
            {
                yield return StartCoroutine(ZappitiController.Instance.StageDirector.DestroyStage(item));
            }

            ModelButtons.Clear();
            ActorButtons.Clear();
            var actorButtons = new List<ActorButtonComponent>();
            var modelButtons = new List<ModelButtonComponent>();

            for (int s = 0; s < Stages.Length; s++)
            {
                Stages[s] = GUIHelper.Instanciate<StageComponent>(ScrollMenuParent.StagePrefab, ZappitiController.Instance.StageDirector.StageContainer);
                Stages[s].Init(MenuSettings, null);
                Stages[s].name = "Stage_" + s;

                ActorButtonComponent actorButton = null;
                for (int l = 0; l < _scrollLayout.LinePerStage; l++)
                {
                    for (int c = 0; c < _scrollLayout.ColumnNumber; c++)
                    {
                        actorButton = GUIHelper.Instanciate<ActorButtonComponent>(prefabActor, gameObject);
                        // Actor buttons are not interactable while the scroll rect is moving.
                        actorButton.IsInteractable = () => !ScrollMenuParent.ScrollRectMoving();
                        actorButtons.Add(actorButton);

                        var modelButton = GUIHelper.Instanciate<ModelButtonComponent>(prefabModel, Stages[s].gameObject);
                        modelButton.ParentStage = Stages[s];
                        modelButtons.Add(modelButton);
                        Stages[s].Models.Add(modelButton);
                    }

                    ButtonLineComponent containerLines = GUIHelper.Instanciate<ButtonLineComponent>(ScrollButtonLine, ScrollRect.content.gameObject);
                    containerLines.Init(s * _scrollLayout.LinePerStage + l, _scrollLayout, actorButtons.Skip(l * _scrollLayout.ColumnNumber).Take(_scrollLayout.ColumnNumber).ToArray(), modelButtons.Skip(l * _scrollLayout.ColumnNumber).Take(_scrollLayout.ColumnNumber).ToArray(), this, Stages[s]);
                    this.ButtonLines.Add(containerLines);
                }
                // The stage receives only its own actor buttons before the working lists are
                // cleared for the next stage.
                Stages[s].ActorButtons = actorButtons.ToArray();
                ActorButtons.AddRange(actorButtons);
                actorButtons.Clear();
                ModelButtons.AddRange(modelButtons);
                modelButtons.Clear();
            }
            ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetStages());
            _isStopped = false;
        }


        private void Update()
        {
            CheckLines();
        }


        private void DetectDigitPress()
        {
            if (Input.GetButtonUp(InputEnum.key_0.ToString()))
            {
                SeekLine(0);
            }
            else if (Input.GetButtonUp(InputEnum.key_1.ToString()))
            {
                SeekLine(10);
            }
            else if (Input.GetButtonUp(InputEnum.key_2.ToString()))
            {
                SeekLine(20);
            }
        }

        private void CheckLines()
        {
            if (ScrollMenuParent.CurrentOrdering == null)
            {
                return;
            }

            if (ButtonLines == null || ButtonLines.Count() == 0)
            {
                return;
            }

            // These give the content offset of the viewport centre at the top and at the bottom,
            // and normalized position 1 is the top. With frame height 1000 and content 3000, minY
            // is 500, maxY is 2500, and position 0.5 gives 1500.
            var minY = Mathf.Min(StageDirectorComponent.FRAME_SIZE_HEIGHT / 2f, ScrollRect.content.sizeDelta.y / 2f);
            var maxY = Mathf.Max(ScrollRect.content.sizeDelta.y - StageDirectorComponent.FRAME_SIZE_HEIGHT / 2, StageDirectorComponent.FRAME_SIZE_HEIGHT / 2);
            var currentPosition = Mathf.Lerp(minY, maxY, 1 - ScrollRect.verticalNormalizedPosition);

            // Turns the offset into a fractional line: (1500-100)/170 ≈ 8.2 with margins of 50 and
            // rows of 150+20.
            var currentLine = (currentPosition - _scrollLayout.TopMargin - _scrollLayout.BottomMargin) / (_scrollLayout.ButtonHeight + _scrollLayout.Interligne);

            // The window starts LinePerStage lines above the current line and spans twice
            // LinePerStage, clipped to 0 and LineNumber. At 8.2 with LinePerStage 5, min is 3 and
            // max is 13 or LineNumber if smaller.
            var min = Mathf.Max(0, Mathf.Round(currentLine - _scrollLayout.LinePerStage));
            var max = Mathf.Min(_scrollLayout.LineNumber, min + _scrollLayout.LinePerStage * 2);

            //Index disponibles.
            index = Enumerable.Range((int)min, _scrollLayout.LinePerStage * 2).Where((int k) => k < max).Except(ButtonLines.Select((ButtonLineComponent k) => k.LineIndex)).ToList();

            int i = 0;
            // Lines outside the window take free indexes in order until none remain. Each
            // reassignment clears _isStopped and arms the countdown if idle, so a new texture pass
            // follows.
            foreach (var line in ButtonLines.Where((ButtonLineComponent k) => (k.LineIndex >= max) || ((k.LineIndex < min))))
            {
                if (i >= index.Count())
                {
                    break;
                }
                if (_isStopped)
                {
                    _isStopped = false;
                }
                if (_countdown == 0)
                {
                    _countdown = _timeToWait;
                }

                // Only indexes below max are assigned.
                if (index[i] < max)
                {
                    line.SetIndex(index[i]);
                }
                i++;
            }
            CheckMissingTexture();
        }


        private List<int> index;
        private void CheckMissingTexture()
        {
            // Runs only while no pass is done and the scroll is still. The countdown drains per
            // frame first and returns until it reaches zero.
            if (!_isStopped && !ScrollMenuParent.ScrollRectMoving())
            {
                if (_countdown != 0)
                {
                    _countdown = Mathf.Max(0, _countdown - Time.deltaTime);
                    return;
                }

                // The queue is rebuilt in ascending LineIndex order, so upper lines' posters are
                // requested first.
                ScrollMenuParent.CurrentDownloadsAsked.Clear();
                foreach (var item in ButtonLines.OrderBy((ButtonLineComponent k) => k.LineIndex))
                {
                    foreach (var model in item.ModelButtons)
                    {
                        if (model.Button != null && !model.IsTextureSet)
                        ScrollMenuParent.CurrentDownloadsAsked.Enqueue(item.LoadPoster(model, model.Button.Id, item.LineIndex));
                    }
                }
                // The pass runs once until CheckLines reassigns a line.
                _isStopped = true;
            }
        }

        /// <summary>
        /// Content that fits the frame leaves no range, so the view goes to the top. The offset
        /// formula subtracts Screen.height, not the frame height. With content 3000, frame 1000,
        /// BottomMargin 50, rows 150+20, Screen.height 1080 and index 10: pos = 3000-50-1700-910 =
        /// 340, giving 340/2000 = 0.17.
        /// </summary>
        private void SeekLine(int index)
        {
            float height = Mathf.Max(0, ScrollRect.content.sizeDelta.y - StageDirectorComponent.FRAME_SIZE_HEIGHT);
            if (height == 0)
            {
                ScrollRect.verticalNormalizedPosition = 1;
                return;
            }
            float pos = ScrollRect.content.sizeDelta.y - _scrollLayout.BottomMargin - index * (_scrollLayout.ButtonHeight + _scrollLayout.Interligne) - (Screen.height - _scrollLayout.ButtonHeight - _scrollLayout.Interligne);
            ScrollRect.verticalNormalizedPosition = Mathf.Clamp(pos / height, 0, 1);
        }
    }
}
