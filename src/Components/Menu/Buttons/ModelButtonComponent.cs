/*
 * Renders one menu tile for a Renvetec.Api.Common.Button: a poster sprite, the title text, status
 * icons and an optional technical header image over the poster. SetTexture installs a loaded
 * sprite or falls back to a default chosen by button type. UnloadTexture destroys the loaded
 * texture and restores that default. Refresh starts a coroutine that updates the title and icons,
 * waits two frames, and then lays out the header. Start marks ParentStage dirty with true, and the
 * texture and refresh paths finish with SetDirty(false), so ParentStage and Button must both be
 * assigned before these run.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Models;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using ButtonType = Renvetec.Api.Common.ButtonType;

namespace Assets.Scripts.Components.Menu.Buttons
{
	public class ModelButtonComponent : MonoBehaviour
	{
		private Renvetec.Api.Common.Button _button;

		public Renvetec.Api.Common.Button Button
		{
			get { return _button; }

			set { _button = value; }
		}

		public MenuSettings MenuSettings { get; set; }

		/// <summary>
		/// True when either the local flag or MenuSettings.ForceTitleVisible is set. Without
		/// MenuSettings, only the local flag counts.
		/// </summary>
		public bool TitleVisible
		{
			get
			{
				if (MenuSettings != null)
					return _titleVisible || MenuSettings.ForceTitleVisible;
				return _titleVisible;
			}
			set { _titleVisible = value; }
		}

		public string Infos { get; set; }

		public AspectRatioFitter.AspectMode AspectMode
		{
			get { return _aspectMode; }

			set { _aspectMode = value; }
		}

		public global::Assets.Scripts.Components.Stage.StageComponent ParentStage;
		public Text Text;
		public Image Image;
		public AspectRatioFitter ImageFitter;
		
		[HideInInspector]
		public bool IsActive = true;

		/// <summary>
		/// Fallback sprite chosen per button type by SetDefaultSprite. UnloadTexture compares
		/// against it to tell a loaded sprite from the fallback.
		/// </summary>
		private Sprite defaultSprite;
		/// <summary>
		/// The last sprite given to SetTexture, or defaultSprite after an unload. RefreshCoroutine
		/// checks it for null to decide whether to show the title.
		/// </summary>
		private Sprite s;
		private LocalizationComponent _localizationComponent;

		public Image HeaderMovieImage;
		public AspectRatioFitter HeaderMovieImageAspectRatioFitter;
		public RectTransform ImageContainer;

		public GameObject GroupIcon;
		public GameObject SeenIcon;
		public GameObject OngoingIcon;
		public GameObject IsStarredIcon;
		public GameObject IsAllowedForChildren;
		public GameObject SoundtrackIcon;
		public GameObject IsStreamableIcon;

		public GameObject ReflectionEffect;

		/// <summary>
		/// Threshold on the Rating100 scale. The star icon appears only strictly above it: 91 shows
		/// the star, 90 does not.
		/// </summary>
		private const int StartTrigger = 90;
		public string Name;

		/// <summary>
		/// The position among the parent's children, so it changes when siblings are reordered.
		/// </summary>
		public int Index
		{
			get { return transform.GetSiblingIndex(); }
		}
		public bool IsTextureSet;

		private bool _titleVisible;

		private void Start()
		{
			IsTextureSet = false;
			ParentStage.SetDirty(true);
		}

		private bool _isInit;

		private AspectRatioFitter.AspectMode _aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;

		/// <summary>
		/// Runs its body once. If Button is not yet set, defaultSprite stays null but _isInit still
		/// becomes true; SetTexture then loads the fallback lazily.
		/// </summary>
		public void Init()
		{
			if (!_isInit)
			{
				if (defaultSprite == null && Button != null)
					SetDefaultSprite();
				_isInit = true;
			}
		}

		/// <summary>
		/// A header appears only when the HeaderOnMovie setting is on, the button is a Movie or
		/// Episode, the menu is not TvShow, and a logo path or 3D path resolves to a sprite. In
		/// every other case the header is hidden and the image container's top offset returns to 0.
		/// </summary>
		public void HeaderNeeded()
		{
			var headerApplied = false;
			if (ZappitiBusiness.Instance.Settings.HeaderOnMovie)
			{
				if (_button.Type == ButtonType.Movie || _button.Type == ButtonType.Episode)
				{
					if (MenuSettings == null || MenuSettings.MenuCode != MenuCode.TvShow)
					{
						if (_button.AdditionalItem != AdditionalItemType.None && _button.AdditionalItem != AdditionalItemType._3D)
						{
							// Looks up the logo entry whose Match accepts the lowercased enum
							// name; FirstOrDefault yields null when none matches.
							var technicalLogo = MediaDictionary.AdditionalItemTypeList.Values.FirstOrDefault(k =>
								k.Match(_button.AdditionalItem.ToString().ToLower()));
							if (technicalLogo != null && !string.IsNullOrWhiteSpace(technicalLogo.SpriteName))
							{
								var path = $"component/Themes/Headers/{technicalLogo.SpriteName}";
								headerApplied = IsHeaderApplied(path);
							}
						}
						else if (_button.AdditionalItem == AdditionalItemType._3D)
						{
							// For 3D, the path comes from the container and video definition
							// instead of the logo table.
							var path = Converter.GetHeaderRessourcePath(_button.Container, _button.VideoDefinition);
							headerApplied = IsHeaderApplied(path);
						}
					}
				}
			}

			if (!headerApplied && HeaderMovieImage != null)
			{
				HeaderMovieImage.gameObject.SetActive(false);
				HeaderMovieImageAspectRatioFitter.enabled = false;
				ImageContainer.offsetMax = new Vector2(ImageContainer.offsetMax.x, 0);
			}
		}

		/// <summary>
		/// Returns false for an empty path or an unloaded sprite and changes nothing in that case.
		/// Otherwise it anchors the header across the top edge with a top-centre pivot. It then
		/// lets width drive height through the texture's ratio, so a 400x100 texture gives a ratio
		/// of 4. Finally it lowers the container's top edge by the header's height so the poster
		/// sits below it.
		/// </summary>
		private bool IsHeaderApplied(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;
			Sprite header = null;
			header = ZappitiBusiness.Instance.GetSpriteFromResource(path);
			if (header != null)
			{
				HeaderMovieImage.sprite = header;
				HeaderMovieImage.type = Image.Type.Simple;
				HeaderMovieImage.preserveAspect = true;
				HeaderMovieImage.gameObject.SetActive(true);
				HeaderMovieImage.rectTransform.anchorMin = new Vector2(0, 1);
				HeaderMovieImage.rectTransform.anchorMax = new Vector2(1, 1);
				HeaderMovieImage.rectTransform.pivot = new Vector2(0.5f, 1);
				HeaderMovieImageAspectRatioFitter.aspectRatio =
					HeaderMovieImage.sprite.texture.width / (float) HeaderMovieImage.sprite.texture.height;
				HeaderMovieImageAspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
				HeaderMovieImageAspectRatioFitter.enabled = true;
				ImageContainer.offsetMax = new Vector2(ImageContainer.offsetMax.x, -HeaderMovieImage.rectTransform.sizeDelta.y);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns early without either reference. A null sprite falls back to the default and
		/// leaves IsTextureSet false. A real sprite also sets the fitter's ratio; for example, a
		/// 1000x1500 texture gives about 0.667.
		/// </summary>
		public void SetTexture(Sprite sprite)
		{
			if (Image == null || Button == null)
				return;

			s = sprite;

			if (s == null)
			{
				if (defaultSprite == null)
				{
					SetDefaultSprite();
				}
				Image.sprite = defaultSprite;
				ParentStage.SetDirty(false);
				IsTextureSet = false;
				return;
			}

			Image.sprite = s;
			if (ImageFitter != null)
			{
				ImageFitter.aspectMode = AspectMode;
				ImageFitter.aspectRatio = s.texture.width / (float) s.texture.height;
			}

			ParentStage.SetDirty(false);
			IsTextureSet = true;
		}

		/// <summary>
		/// Movie, group and episode tiles use the movie placeholder, while show, season and album
		/// tiles use the TV placeholder. Photo, video, live, artist, website and cast tiles keep
		/// the sprite Image already holds. Any other type gets a 1px transparent resource.
		/// </summary>
		private void SetDefaultSprite()
		{
			switch (Button.Type)
			{
				case ButtonType.Movie:
				case ButtonType.MovieGroup:
				case ButtonType.Episode:
					defaultSprite = ZappitiBusiness.Instance.GetSpriteFromResource("component/Themes/Posters/MovieNoPicture");
					break;
				case ButtonType.TvShow:
				case ButtonType.TvSeason:
				case ButtonType.Music_Album:
					defaultSprite =
						ZappitiBusiness.Instance.GetSpriteFromResource("component/Themes/Posters/TvShowNoPicture");
					break;
				case ButtonType.Photo:
				case ButtonType.Video:
					defaultSprite = Image.sprite;
					break;
				case ButtonType.Video_Live:
				case ButtonType.Music_Artist:
				case ButtonType.Website:
				case ButtonType.Cast:
					defaultSprite = Image.sprite;
					break;
				default:
					defaultSprite = ZappitiBusiness.Instance.GetSpriteFromResource("Resources/ElementsBackground/1px-transparent");
					break;
			}
		}

		/// <summary>
		/// Acts only when a non-default sprite is shown. It destroys that sprite's texture to
		/// release it and then shows the fallback; s is reset so a later Refresh treats the tile as
		/// having its default.
		/// </summary>
		public void UnloadTexture()
		{
			if (Image.sprite != defaultSprite)
			{
				s = defaultSprite;
				Destroy(Image.sprite.texture);
				Image.sprite = defaultSprite;
			}
		}

		public void Refresh()
		{
			StartCoroutine(RefreshCoroutine());
		}

		private IEnumerator RefreshCoroutine()
		{
			bool textureExists;
			switch (Button.Type)
			{
				case ButtonType.Movie:
				case ButtonType.TvShow:
				case ButtonType.TvSeason:
				case ButtonType.Episode:
				case ButtonType.MovieGroup:
				case ButtonType.Cast:
				case ButtonType.Photo:
				case ButtonType.Music:
					// For these types the title shows only when no sprite is set or TitleVisible
					// is true. For example, a Movie with a loaded poster and TitleVisible false
					// gets empty text. Other types always show the title.
					textureExists = s == null || TitleVisible;
					break;
				default:
					textureExists = true;
					break;
			}

			if (ReflectionEffect != null)
			{
				switch (Button.Type)
				{
					case ButtonType.Movie:
					case ButtonType.TvShow:
					case ButtonType.TvSeason:
					case ButtonType.Episode:
					case ButtonType.MovieGroup:
					case ButtonType.Video:
					case ButtonType.Video_Live:
					case ButtonType.Music_Album:
						// The reflection appears only for these types, and only when the
						// HasAReflection setting is on.
						ReflectionEffect.SetActive(ZappitiBusiness.Instance.Settings.HasAReflection);
						break;
					default:
						ReflectionEffect.SetActive(false);
						break;
				}
			}

			if (Text != null)
			{
				if (textureExists)
				{
					if (!string.IsNullOrEmpty(_button.Episode))
					{
						// Episodes get a prefix, for example Episode "S01E02" and Text "Pilot"
						// become "S01E02 : Pilot".
						Name = string.Format(@"{0} : {1}", _button.Episode, _button.Text);
					}
					else
					{
						Name = _button.Text;
					}

					Text.text = Name;
					// The LocalizationComponent is fetched once and cached; Translate runs after
					// the new text is assigned.
					if (_localizationComponent == null)
						_localizationComponent = Text.GetComponent<LocalizationComponent>();
					
					if (_localizationComponent != null)
						_localizationComponent.Translate(true);
				}
				else
				{
					Text.text = String.Empty;
				}
			}

			if (GroupIcon != null)
				GroupIcon.SetActive(_button.Type == ButtonType.MovieGroup);

			if (SeenIcon != null)
			{
				SeenIcon.SetActive(_button.SeenState == SeenState.Seen);
			}

			if (OngoingIcon != null)
			{
				OngoingIcon.SetActive(_button.SeenState == SeenState.Ongoing);
			}

			// Everything below, including the header layout, is applied only after two frame ends
			// have passed, later than the title and seen icons above.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			HeaderNeeded();
			
			if (IsStarredIcon != null)
				IsStarredIcon.SetActive(_button.Rating100 > StartTrigger);

			if (IsAllowedForChildren != null)
				IsAllowedForChildren.SetActive(_button.IsAllowedForChildren);

			// The icon needs the SountrackIconVisible setting plus either a default or a personal
			// soundtrack id.
			if (SoundtrackIcon != null)
				SoundtrackIcon.SetActive(ZappitiBusiness.Instance.Settings.SountrackIconVisible && (!string.IsNullOrEmpty(_button.DefaultSoundtrackId) || !string.IsNullOrEmpty(_button.PersonalSoundtrackId)));

			if (IsStreamableIcon != null)
				IsStreamableIcon.SetActive(false);

			ParentStage.SetDirty(false);
		}

		/// <summary>
		/// Toggles the children rather than this GameObject, so the component itself stays active.
		/// It does nothing when the requested state equals the current one.
		/// </summary>
		public void SetActive(bool val, bool stopRefresh = false)
		{
			if (IsActive != val)
			{
				IsActive = val;
				for (var i = 0; i < transform.childCount; i++)
				{
					var child = transform.GetChild(i);
					child.gameObject.SetActive(val);
				}
			}
		}
	}
}
