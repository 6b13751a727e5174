/*
 * Drives a picture picker with two parts, poster and fanart, and sends the chosen image to the
 * server for the selected button. Start initializes the poster part and waits for it, so the
 * fanart part only starts loading once the poster part reports IsInit. The selection starts on the
 * poster unless the poster part came back empty. A part calls SelectPictureRequest with either a
 * URI or raw bytes. Fanart for artist buttons first goes through a yes/no popup that sets
 * applyToChildren; EndSelectPictureRequestCoroutine then uploads, refreshes the views and destroys
 * this object. SelectedButton must be assigned before Start runs, since it is copied into both
 * parts and its Id and Type are read on every request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.NeoSetPicture
{
    public class NeoSetPictureComponent : MonoBehaviour
    {
        public NeoSetPicturePartComponent PosterPart;

        public NeoSetPicturePartComponent FanartPart;

        public GameObject ButtonQuit;

        public Renvetec.Api.Common.Button SelectedButton { get; set; }

        /// <summary>
        /// The part that currently has focus; SwitchSelection and IsCurrentlySelected read it, and
        /// it only ever points at PosterPart or FanartPart.
        /// </summary>
        private NeoSetPicturePartComponent _currentlySelected;

        public Vector2 ContainerSize;

        // Use this for initialization
        private IEnumerator Start()
        {
            ButtonQuit.SetActive(false);

            _currentlySelected = PosterPart;

            PosterPart.SelectedButton = SelectedButton;
            PosterPart.PictureResultType = PictureResultType.Poster;
            PosterPart.Parent = this;
            StartCoroutine(PosterPart.Init());
            
            // Polls once per frame until the poster part finishes, so its IsEmpty is known before
            // the initial selection is chosen and before the fanart part begins loading.
            while (!PosterPart.IsInit)
            {
                yield return null;
            }

            if (PosterPart.IsEmpty)
            {
                _currentlySelected = FanartPart;
            }

            FanartPart.SelectedButton = SelectedButton;
            FanartPart.PictureResultType = PictureResultType.Fanart;
            FanartPart.Parent = this;
            // Frees assets left unreferenced after the poster load, before the fanart part loads
            // its own.
            RootController.Instance.UnloadUnusedAssets();
            // The fanart part is started but not awaited; SwitchSelection skips it until its
            // IsInit becomes true.
            StartCoroutine(FanartPart.Init());

        }

        public void SelectPictureRequest(string uri, byte[] bytes, PictureResultType resultType)
        {
            // Only fanart on ALBUM_ARTIST or ALBUMS_ARTIST buttons asks whether to apply the
            // picture to children; every other case goes straight to the upload with
            // applyToChildren false.
            if (resultType == PictureResultType.Fanart)
            {
                var type = SelectedButton.Type;
                if ((type == ButtonType.ALBUM_ARTIST || type == ButtonType.ALBUMS_ARTIST))
                {
                    StartCoroutine(ShowConfirmWindowCoroutine(uri, bytes, resultType));
                    return;
                }
            }

            EndSelectPictureRequest(uri, bytes, resultType, false);
        }

        private IEnumerator ShowConfirmWindowCoroutine(string uri, byte[] bytes, PictureResultType resultType)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/SimpleConfirmBox", ZappitiController.Instance.Canvas, (SimpleConfirmPopup result) => confirmPop = result));
            // If the popup cannot be instantiated, the request is dropped and nothing is uploaded.
            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Title.text = LocalizationComponent.TranslateText("SetPicture.ApplyToChildren");
            // The disclaimer key is the title key with the button type's string form appended, so
            // each such type needs its own localized entry.
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText(string.Format("SetPicture.ApplyToChildren{0}", SelectedButton.Type));


            // Both answers upload the picture; the choice only sets applyToChildren.
            confirmPop.OnYes = delegate
            {
                EndSelectPictureRequest(uri, bytes, resultType, true);
            };

            confirmPop.OnNo = delegate
            {
                EndSelectPictureRequest(uri, bytes, resultType, false);
            };

            confirmPop.Refresh();
        }

        private void EndSelectPictureRequest(string uri, byte[] bytes, PictureResultType resultType, bool applyToChildren)
        {
            // Runs the upload as a coroutine on this component, so it stops if this object is
            // destroyed first.
            StartCoroutine(EndSelectPictureRequestCoroutine(uri, bytes, resultType, applyToChildren));
        }

        private IEnumerator EndSelectPictureRequestCoroutine(string uri, byte[] bytes, PictureResultType resultType, bool applyToChildren)
        {
            // Either a URI or bytes must be given; with neither there is nothing to send.
            if (string.IsNullOrEmpty(uri) && bytes == null)
            {
                yield break;
            }

            LoadingOverlayComponent overlay = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/LoadingOverlay", ZappitiController.Instance.Canvas, (LoadingOverlayComponent result) => overlay = result));
            if (overlay == null)
            {
                yield break;
            }

            // Stays null when only a URI is given, so SetPicture receives the URI and no image
            // data.
            string bytesInBase64 = null;
            if (bytes != null)
            {
                // The Base64 encoding runs through ThreadedMethod, and the coroutine yields until
                // WaitThreadOver ends, so encoding a large image does not hold up the frame.
                ThreadedMethod threadedConversionToBase64 = new ThreadedMethod(delegate
                {
                    bytesInBase64 = Convert.ToBase64String(bytes);
                });
                yield return StartCoroutine(threadedConversionToBase64.WaitThreadOver());                
            }
            
            ChangePictureResult result2 = null;
            // Poster maps to PictureType.Poster and fanart to PictureType.Background.
            yield return StartCoroutine(ZappitiClient.SetPicture(uri, bytesInBase64, SelectedButton.Id, resultType == PictureResultType.Poster ? PictureType.Poster : PictureType.Background, applyToChildren, delegate (ChangePictureResult result)
            {
                result2 = result;
            }));

            // On a missing or failed result only the overlay is removed; this picker stays open so
            // another picture can be chosen.
            if (result2 == null || !result2.ErrorCode.Equals(ErrorCode.Success))
            {
                overlay.Destroy();
                yield break;
            }

            if (result2.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            
            Media tempMedia = null;
            SynopsisComponent syno = ZappitiController.Instance.CurrentSynopsis;

            // An open synopsis is refreshed with the media fetched again by the button Id, so it
            // shows the new picture.
            if (syno != null)
            {
                yield return StartCoroutine(ZappitiClient.GetMedia(SelectedButton.Id, delegate (MediaResult result)
            {
                tempMedia = result.MediaInfo;
            }));
                syno.Refresh(tempMedia);
            }

            // Redraws the buttons the server listed in ButtonsToRefresh.
            ZappitiController.Instance.ApplyButtonRefresh(result2.ButtonsToRefresh);
            

            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }

            // Success closes the overlay and then the picker itself, which triggers OnDestroy.
            overlay.Destroy();
            Destroy(gameObject);
        }

        public void SwitchSelection()
        {
            _currentlySelected.SetUnselected();

            // Flips to the other part; if that part is empty or still loading, the second flip
            // returns to the part just left, which is then selected again. Example: poster
            // selected and fanart empty, so fanart is tried, rejected, and poster gets
            // SetSelected(true) again.
            _currentlySelected = _currentlySelected == PosterPart ? FanartPart : PosterPart;

            if (_currentlySelected.IsEmpty || !_currentlySelected.IsInit)
            {
                _currentlySelected = _currentlySelected == PosterPart ? FanartPart : PosterPart;
            }

            _currentlySelected.SetSelected(true);
        }

        public bool IsCurrentlySelected(NeoSetPicturePartComponent partComponent)
        {
            return _currentlySelected == partComponent;
        }

        void OnDestroy()
        {
            // Unloads assets no longer referenced once the picker and the pictures its parts
            // loaded are gone.
            RootController.Instance.UnloadUnusedAssets();
        }
    }
}
