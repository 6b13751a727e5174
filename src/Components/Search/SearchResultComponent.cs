/*
 * Displays one SearchItem. Start sets the title and starts a coroutine that requests a background
 * sprite sized to the Poster's rect. When a sprite comes back, the coroutine resizes the poster to
 * it and sets the aspect ratio.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
    /// <summary>
    /// Display a Search Result
    /// </summary>
    public class SearchResultComponent : MonoBehaviour
    {
        public Text Title;
        public Text Info;
        public Image Poster;
        public AspectRatioFitter PosterRatioFitter;

        public SearchItem Item;

        // Use this for initialization
        void Start()
        {
            // With no Item assigned, nothing is shown or loaded.
            if (Item != null)
            {
                Title.text = Item.Title;
                StartCoroutine(LoadPoster());
            }
        }

        IEnumerator LoadPoster()
        {
            Sprite posterSprite = null;
            // The callback stores the sprite, and waiting on the nested coroutine means
            // posterSprite is checked only after GetSprite has run.
            yield return StartCoroutine(
                ZappitiBusiness.Instance.GetSprite(Item.BackgroundHash, PictureTypeEnum.Background, (int) Poster.GetComponent<RectTransform>().rect.width,
                    (int) Poster.GetComponent<RectTransform>().rect.height, result => { posterSprite = result; }, false));
            // A null result leaves the poster's current sprite in place.
            if (posterSprite != null)
            {
                this.Poster.sprite = posterSprite;
                // The poster takes the texture's pixel size and the fitter its ratio; a 1280x720
                // texture gives about 1.78.
                this.Poster.rectTransform.sizeDelta = new Vector2(posterSprite.texture.width, posterSprite.texture.height);
                this.PosterRatioFitter.aspectRatio = (float) posterSprite.texture.width / posterSprite.texture.height;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
