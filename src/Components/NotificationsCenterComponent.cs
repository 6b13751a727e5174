using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Notifications center window.
    /// </summary>
    public class NotificationsCenterComponent : MonoBehaviour
    {
		/// <summary>
		/// The message detais element prefab.
		/// </summary>
		public GameObject NotificationsCenterElementPrefab;

        /// <summary>
        /// The message detais container.
        /// </summary>
        public ScrollListNotificationsCenter NotificationsCenterContainer;

        /// <summary>
        /// The remove messages button.
        /// </summary>
        public Button RemoveNotifs;

        /// <summary>
        /// The tabs.
        /// </summary>
        public List<NotificationsCenterTabComponent> Tabs;

        /// <summary>
        /// The entrance list trigger.
        /// </summary>
        public Selectable EntranceListTrigger;

        /// <summary>
        /// The exit button.
        /// </summary>
		public GameObject ExitButton;

		/// <summary>
		/// The _is disposed.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// The index of the tab
		/// </summary>
		private int _indexTab;

		/// <summary>Views this instance.</summary>
		/// <returns>The start.</returns>
		private IEnumerator Start ()
		{
			_isDisposed = false;
			_indexTab = 0;

            //Set currently active for focus
            NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), RemoveNotifs.gameObject);

            yield return new WaitForEndOfFrame ();
			PrepareTabs ();
			UpdateTabSelection ();
		}

		/// <summary>
		/// Prepares the tabs.
		/// </summary>
		private void PrepareTabs()
		{
			int index = 0;
			foreach (var tab in Tabs)
			{
				tab.NotificationsCenterParent = this;
				tab.Prepare(index);
				index++;
			}
		}

		/// <summary>
		/// Selects the tab at the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		public void TabSelect(int index)
		{
			if (_indexTab != index)
			{
				_indexTab = index;
				UpdateTabSelection();
			}
		}

		/// <summary>
		/// Updates the current selection of the tabs.
		/// </summary>
		private void UpdateTabSelection()
		{
			for (var i = 0; i < Tabs.Count; i++)
			{
				if (i == _indexTab)
					Tabs[i].Select();
				else
					Tabs[i].Deselect();
			}
            UpdateNotifications();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
        {
            // Keys are handled only while this view is the active one.
            if (NavigationController.Instance.CurrentActiveView != GetComponent<ViewComponent>())
                return;
            //Manages the TabSelect
			if (Input.GetKeyDown(KeyCode.LeftArrow) && _indexTab > 0)
			{
				_indexTab--;
				UpdateTabSelection();
			}

			// Left and right arrows step through the tabs and stop at both ends, without wrapping
			// round.
			if (Input.GetKeyDown(KeyCode.RightArrow) && _indexTab < Tabs.Count - 1)
			{
				_indexTab++;
				UpdateTabSelection();
			}
        }

        public void UpdateNotifications()
        {
            // Rebuilt from scratch each time, so tab changes and removals always show the stored
            // list.
            NotificationsCenterContainer.Clear();
            NotificationsCenterContainer.Init(NotificationsCenterElementPrefab, this);
            var collectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);
			var orderNotifs = new List<NotificationEntity>();
            if (collectionDate.Notifications != null && collectionDate.Notifications.Count > 0)
            {
                // Newest first, then the current tab's filter.
                foreach (var notif in collectionDate.Notifications.OrderByDescending(k => k.CreationTime).ToList())
                {
					if (CheckFilter(notif))
						orderNotifs.Add(notif);
				}
			}

            // With nothing listed, the list cannot be entered and focus goes to the remove button.
            EntranceListTrigger.enabled = orderNotifs.Any();

            if (orderNotifs.Any())
			{
                NotificationsCenterContainer.Add(orderNotifs.ToArray());
                // The list takes focus only when the remove button is not selected, so clearing
                // does not steal focus.
                if (NavigationController.Instance.CurrentSelected != RemoveNotifs.gameObject)
                    NotificationsCenterContainer.OnEntrance();
            }
            else
            {
                NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), RemoveNotifs.gameObject);
            }
        }

		/// <summary>
		/// Checks the filter.
		/// </summary>
		/// <returns>The filter.</returns>
		/// <param name="notif">Notif.</param>
		private bool CheckFilter(NotificationEntity notif)
		{
			// Tabs[_indexTab] needs at least one tab; an empty Tabs list throws here.
			if (Tabs[_indexTab].TabFilter == TabFilterType.All)
				return true;

			if (Tabs[_indexTab].TabFilter == TabFilterType.Info && notif.Type == NotificationType.Information)
				return true;

			if (Tabs[_indexTab].TabFilter == TabFilterType.Warning && notif.Type == NotificationType.Warning)
				return true;

			if (Tabs[_indexTab].TabFilter == TabFilterType.Error && notif.Type == NotificationType.Error)
				return true;

			return false;
		}

        public void RemoveAllNotifications()
        {
			NotifierHelper.ClearAllNotifications();
			// Saved before the reload so the cleared state is kept.
			ZappitiBusiness.Instance.SaveConfiguration();
			UpdateNotifications();
		}

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Lets a caller yield until this window is destroyed.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (_isDisposed == false)
            {
                yield return null;
            }
        }
    }
}
