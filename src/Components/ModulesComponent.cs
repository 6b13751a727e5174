/*
 * Builds the horizontal module strip. Start fetches the main-menu subset of modules through the
 * client coroutine, and on success Init fills the pooled scroll list with one ModulesElement per
 * module, each with an icon sprite loaded from resources. Update watches the content grid's
 * calculated size and, when it changes, resizes the pooled elements and the prefab and scrolls
 * back to the start. Seeks are animated by an Anim component added to the scroll rect. Pointer
 * enter and exit pass focus changes to the showcase menu singleton.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.EventSystems;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components
{
	/// <summary>
	/// Item data for the scroll list: a module paired with the sprite shown for it.
	/// </summary>
	public class ModulesElement
	{
		public ModuleButton Module { get; set; }

		public Sprite Image { get; set; }
    }

    public class ModulesComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject ModulePrefab;

        public ScrollListModules ScrollModules;

        public RectTransform ViewContent;

        /// <summary>
        /// Null while a request is running or after one failed.
        /// </summary>
        private List<ModuleButton> _modules;

        private Anim _scrollAnim;

        private Vector2 _lastSize;

        private IEnumerator Start()
        {
            yield return StartCoroutine(RetrieveModules());
        }

        private void Update()
        {
            // _lastSize starts at (0, 0), so the first nonzero grid size triggers a Resize.
            if(ViewContent.GetComponent<GridElement>().GetCalculatedSize() != _lastSize)
            {
                Resize();
                _lastSize = ViewContent.GetComponent<GridElement>().GetCalculatedSize();
            }
        }

        private void Resize()
        {
            // Before Init has filled the pool there is nothing to resize.
            if(ScrollModules == null || ScrollModules.GetPool() == null){ return; }
            
            foreach(var pool in ScrollModules.GetPool())
            {
                pool.GetComponent<ScrollListElementModules>().RecalculateSize();
            }

            UpdateModulesScrollPrefabSize();
            ScrollModules.ForceRecalculateContent();
            // The content is rebuilt before the scroll position is reset and item positions are
            // recomputed, so they use the new sizes.
            ScrollModules.ScrollRect.horizontalNormalizedPosition = 0;
            ScrollModules.ForceRecalculatePositions();
        }

        /// <summary>
        /// Retrieves the modules.
        /// </summary>
        /// <returns>The modules.</returns>
        public IEnumerator RetrieveModules()
        {
            // Cleared first so that a failed request leaves no list from an earlier load.
            _modules = null;

            ModulesResult modules = null;
            yield return StartCoroutine(ZappitiClient.GetModules(ModuleRequestSubSet.MainMenu, result => { modules = result; }));

            // Any failure logs the error code, or "null" when there was no result, and stops
            // without calling Init.
            if(modules == null || modules.ErrorCode != ErrorCode.Success || modules.Modules == null)
            {
                var message = "null";
                if(modules != null)
                {
                    message = modules.ErrorCode.ToString();
                }
                Debug.LogError("Something went wrong when retrieving modules : " + message);
                yield break;
            }

            _modules = modules.Modules.ToList();

            Init();
        }

        private void Init()
        {

            ScrollModules.Init(ModulePrefab, this);

            ApplyPaddingValuesToModulesScroll();

            var modulesList = new List<ModulesElement>();

            foreach(var module in _modules)
            {
				modulesList.Add(new ModulesElement
                { 
                    Module = module,
                    Image = ZappitiBusiness.Instance.GetSpriteFromResource(module.Icon.Replace("MainMenu", "Modules"))
                });
            }

            ScrollModules.ScrollRect.horizontalNormalizedPosition = 0;
            ScrollModules.Add(OrderModules(modulesList).ToArray());
            UpdateModulesScrollPrefabSize();
            ScrollModules.OnSeek = AnimTransition;
        }

        private List<ModulesElement> OrderModules(List<ModulesElement> modulesList)
        {
            // Positions follow list order, 0, 1, 2 and so on; the list itself is returned
            // unchanged.
            short modulesPosition = 0;
            foreach(var module in modulesList)
            {
                module.Module.Position = modulesPosition;
                modulesPosition++;
            }
            return modulesList;
        }

        private void ApplyPaddingValuesToModulesScroll()
        {
            var gridElement = ScrollModules.GetComponent<GridElement>();
            // Example: a grid 1000 wide with 5 horizontal cells gives (int)(0.55 * 1000 / 5) = 110
            // on both the left and right.
            ScrollModules.Padding.left = ScrollModules.Padding.right = (int)(0.55f * gridElement.GetCalculatedSize().x / gridElement.HorizontalCells);
        }

        private void UpdateModulesScrollPrefabSize()
        {
            var gridElement = ScrollModules.ItemPrefab.GetComponent<GridElement>();
            if(gridElement != null)
            {
                gridElement.Recalculate();
                ScrollModules.UpdatePrefabSize(gridElement.GetCalculatedSize());
            }
        }

        private void AnimTransition(float pos, float totalLength)
        {
            var begin = ScrollModules.ScrollRect.horizontalNormalizedPosition;
            // The ratio is flipped: pos 250 of 1000 gives 0.75, and any pos past totalLength
            // clamps to 0.
            var destinationNormalized = 1f - Mathf.Clamp(pos / totalLength, 0f, 1f);

            if(_scrollAnim != null)
            {
                // Finishing the running animation first jumps to its destination and re-enables
                // index changes, so the new one starts from a settled position.
                _scrollAnim.OnFinish();
            }

            // Index changes stay blocked until OnFinish of this animation runs.
            ScrollModules.CanChangeIndex = false;
            _scrollAnim = ScrollModules.ScrollRect.gameObject.AddComponent<Anim>();
            _scrollAnim.Duration = ShowcaseMenuComponent.Instance.AnimScrollModulesDuration;
            _scrollAnim.OnProgress = (p =>
                                      {
                                          // The curve value eases the move; Mathf.Lerp clamps its
                                          // t to the range 0 to 1, so the position never passes
                                          // either end.
                                          ScrollModules.ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(begin, destinationNormalized, ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(p));
                                      });
            _scrollAnim.OnFinish = (() =>
                                    {
                                        ScrollModules.ScrollRect.horizontalNormalizedPosition = destinationNormalized;
                                        ScrollModules.CanChangeIndex = true;
                                    });
        }

        public void Refresh()
        {
            StartCoroutine(RefreshCoroutine());
        }

        private IEnumerator RefreshCoroutine()
        {
            yield return StartCoroutine(RetrieveModules());
            // Focus moves down even when the reload failed.
            ShowcaseMenuComponent.Instance.FocusDown();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {

            ShowcaseMenuComponent.Instance.FocusDown();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the strip clears the last selected module as well as the area focus.
            ShowcaseMenuComponent.Instance.UpdateLastModuleElementSelected(null);
            ShowcaseMenuComponent.Instance.NoAreaFocus();
        }
    }
}
