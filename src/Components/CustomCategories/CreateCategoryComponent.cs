/*
 * Backs a category creation dialog. It holds the name field and image preview, lets callers wait
 * until the dialog's object is destroyed, and destroys that object on cancel.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.CustomCategories
{
    public class CreateCategoryComponent : MonoBehaviour
    {
        #region Data members

        public InputField CategoryNameField;
        public Image CategoryImagePreview;

        private bool _isDisposed;

        #endregion


        #region Methodes
        private void Start()
        {
            _isDisposed = false;
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Callers can yield on this coroutine; it finishes once OnDestroy has run, for example
        /// after CancelCustomCategoryCreation.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
                yield return null;
        }


        public void OpenCategoryImagePicker()
        {
        }

        public void CancelCustomCategoryCreation()
        {
            Destroy(gameObject);
        }

        public void CreateThisNewCategory()
        {
        }

        #endregion
    }
}
