/*
 * An answer button for a blind test shows a one-based number and an answer text, and on click
 * raises OnReponse with the value it was given. The image color captured in Start is restored each
 * time a new value is set, so any tint applied through GetImage is cleared before the next
 * question.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Game
{
    public class BlindTestAnswerButtonComponent : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private Image _image;

        [SerializeField]
        private Text _text;

        [SerializeField]
        private Text _index;

        #endregion

        #region Private Fields

        private int _responseValue;

        private Color _defaultColor;

        #endregion

        #region Events

        public event Action<int> OnReponse;

        #endregion

        #region Startup

        private void Start()
        {
            this._defaultColor = this._image.color;
        }

        #endregion

        #region Public Methods

        public void SetResponseValue(int value)
        {
            // Needs Start to have run first, because until then _defaultColor still holds the
            // default Color.
            this._image.color = this._defaultColor;

            this._responseValue = value;

            // The number shown is one-based, so value 0 displays as 1.
            this._index.text = (value + 1).ToString();
        }

        public void SetText(string message)
        {
            this._text.text = message;
        }

        public void ClickResponse()
        {
            this.OnReponse?.Invoke(this._responseValue);
        }

        public string GetText()
        {
            return this._text.text;
        }

        public int GetResponseValue()
        {
            return this._responseValue;
        }

        public Image GetImage()
        {
            return this._image;
        }
        #endregion
    }
}
