/*
 * Binds one answer button of a flexible question popup to its model. The button text shows
 * AnswerValue. A click runs the model's OnSelected and, when DestroyOnSelect is set, closes the
 * owning popup.
 */
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Models.Popups;

namespace Assets.Scripts.Components.Popups
{
	public class SimpleFlexibleAnswerComponent : MonoBehaviour
	{
		public Button Button;

		public Text ButtonText;

        private bool _isInit;

        private SimpleFlexibleQuestionPopupComponent _parent;

        public SimpleFlexibleAnswerModel Model { get; private set; }

        void Start()
		{
            if (!_isInit) { return; }
		}

		public void Init(SimpleFlexibleAnswerModel model, SimpleFlexibleQuestionPopupComponent parent)
		{
            Model = model;
            _parent = parent;
            // A fresh click event clears earlier listeners, so re-initialising does not stack
            // handlers. OnSelected is added first, so it runs before the popup's DestroyThis.
            Button.onClick = new Button.ButtonClickedEvent();
            if (Model.OnSelected != null)
			{
				Button.onClick.AddListener(Model.OnSelected);
			}

            if (Model.DestroyOnSelect)
            {
                Button.onClick.AddListener(_parent.DestroyThis);
            }
            ButtonText.text = Model.AnswerValue;
            _isInit = true;
        }

		private void Update()
		{
		}
	}
}
