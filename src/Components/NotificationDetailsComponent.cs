/*
 * A scroll-list row that shows one notification: its translated message, details, a
 * duplicate-count badge, its creation time and an icon and colour for its type. The list calls Set
 * with a model and an index, and Set positions the row and fills it through AssignDetails only
 * when the index differs from the last one filled. Select and deselect events toggle the focus
 * border and background colour. Clicking opens a one-button popup with the full text, and
 * cancelling it returns focus to this row.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
/// <summary>
/// Notification details component.
/// </summary>
public class NotificationDetailsComponent : AbstractScrollListElementComponent<NotificationEntity, NotificationsCenterComponent>, ISelectHandler, IDeselectHandler
{
	/// <summary>
	/// The index.
	/// </summary>
	private int _index;

	/// <summary>
	/// The last index.
	/// </summary>
	private int _lastIndex = -1;

	public Color FocusedColor;

	public Color UnfocusedColor;

    public UnityEngine.UI.Image Back;

    public Text Message;

	public Text Details;

    public Text DoublonCount;

    public Image DoublonBack;

	public Text CreationTime;

    public Image Icon;

    public Image ColorIndicator;

	public GameObject Border;

	/// <summary>
	/// The on remove.
	/// </summary>
	public Action OnRemove = () => { };

	public Sprite InfoIcon;

	public Sprite WarningIcon;

	public Sprite ErrorIcon;

    public Sprite DoublonSingleInt;

    public Sprite DoublonDoubleInt;

    public Sprite DoublonTripleInt;

    /// <summary>
    /// Assigned by Set, and AssignDetails reads every displayed value from it.
    /// </summary>
    public NotificationEntity AssociatedNotification;

	/// <summary>
	/// Assigns the details.
	/// </summary>
	public void AssignDetails()
	{
        Message.text = LocalizationComponent.TranslateText(AssociatedNotification.Message);

        Details.text = AssociatedNotification.Details;
        // Empty details hide the details text object entirely.
        if (String.IsNullOrEmpty(Details.text))
			Details.gameObject.SetActive(false);

		// The badge shows only for counts above 1, with its background sized to the digits: 5 uses
		// the single-digit sprite, 42 the double, and 150 shows "99+" on the triple.
		if (AssociatedNotification.Count > 1)
        {
            DoublonBack.enabled = true;
            if (AssociatedNotification.Count > 9)
            {
                if (AssociatedNotification.Count > 99 )
                   {
                    DoublonCount.text = "99+";
                    DoublonBack.sprite = DoublonTripleInt;
                }
                else
                {
                    DoublonCount.text = AssociatedNotification.Count.ToString();
                    DoublonBack.sprite = DoublonDoubleInt;
                }

            }
            else
            {
                DoublonCount.text = AssociatedNotification.Count.ToString();
                DoublonBack.sprite = DoublonSingleInt;
            }
        }
		else
        {
            DoublonBack.enabled = false;
            DoublonCount.text = "";
        }

		// The invariant culture keeps the time format the same whatever the device locale.
		CreationTime.text = AssociatedNotification.CreationTime.ToString(CultureInfo.InvariantCulture);

		switch (AssociatedNotification.Type)
		{
			// Information and any unlisted type share the info colour and icon.
			case NotificationType.Information:
			default:
				ColorIndicator.color = NotifierHelper.ColorInformation;
				Icon.sprite = InfoIcon;
				break;
			case NotificationType.Warning:
				ColorIndicator.color = NotifierHelper.ColorWarning;
				Icon.sprite = WarningIcon;
				break;
			case NotificationType.Error:
				ColorIndicator.color = NotifierHelper.ColorError;
				Icon.sprite = ErrorIcon;
				break;
		}
	}

	public void ClickNotification()
	{
		StartCoroutine(ShowDetails());
	}

	/// <summary>Shows the details.</summary>
	/// <returns>The details.</returns>
	private IEnumerator ShowDetails()
	{
		SimpleFlexibleQuestionPopupComponent confirmPop = null;
		yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, result => { confirmPop = result; }));

		if (confirmPop == null)
		{
			yield break;
		}

		var answers = new[]
		{
			new SimpleFlexibleAnswerModel
			{
				DefaultSelected = true,
				DestroyOnSelect = true,
				AnswerValue = "Button.Return"
			}
		};

		// The body joins the translated message and the translated details with a newline, and its
		// single "Button.Return" answer is selected by default and destroys the popup.
		confirmPop.Init(answers, "NotificationsDetails.Title", LocalizationComponent.TranslateText(AssociatedNotification.Message) + "\n" + LocalizationComponent.TranslateText(AssociatedNotification.Details),
			confirmPop.DestroyThis);

		// Cancelling the popup puts navigation focus back on this row's view.
		confirmPop.GetComponent<ViewComponent>().OnCancel.AddListener(FocusBack);
	}

	/// <summary>
	/// Focuses back.
	/// </summary>
	private void FocusBack()
	{
		gameObject.GetComponent<ViewComponent>().FocusIn();
	}

	/// <summary>Set the specified model and index.</summary>
	/// <param name="model">Model.</param>
	/// <param name="index">Index.</param>
	/// <param name="parent">Parent.</param>
	public override void Set(NotificationEntity model, int index, ScrollListComponent<NotificationEntity, NotificationsCenterComponent> parent)
	{
		// Parent and _index are updated on every call, but the rest runs only when index differs
		// from _lastIndex, so calling Set(m, 3) twice fills the row once.
		ScrollListParent = parent;
		_index = index;
		if (index == _lastIndex) return;

		Index = index;

		SetPosition(Index);

		// OnRemove rebuilds the whole list through the parent's data context.
		OnRemove = () => parent.DataContext.UpdateNotifications();

		AssociatedNotification = model;

		AssignDetails();

		_lastIndex = Index;
	}

	public override void Unfocused()
	{
		Border.SetActive(false);
		Back.color = UnfocusedColor;
	}

	/// <summary>
	/// The border and background colour are the only focus cues, and OnSelect and OnDeselect route
	/// here.
	/// </summary>
	public override void Focused()
	{
		Border.SetActive(true);
		Back.color = FocusedColor;
	}

	public void OnDeselect(BaseEventData eventData)
	{
		Unfocused();
	}

	public void OnSelect(BaseEventData eventData)
	{
		Focused();
	}
}
}
