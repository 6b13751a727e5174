/*
 * Downloads into the picture cache the backdrops and posters in Pictures that are not yet cached,
 * at the sizes the current theme uses for each item type. It runs as a coroutine that waits on
 * each download in turn. After each picture it records that picture's date on Collection, saves
 * the configuration and advances progress against the picture count.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.ClientTasks {

	public class FillCacheTask : ClientTask {

		public PictureHash[] Pictures { get; set; }

		public CollectionDate Collection { get; set; }

		protected override TaskItemModel InitTaskItemModel() {
			TaskItemModel model = new TaskItemModel {
				Id = "FillCache",
				Info = LocalizationComponent.TranslateText("Task.FillCacheDisclaimer"),
				ValueActuel = 0,
				ValueMax = 0
			};
			return model;
		}

		protected override IEnumerator ProtectedRun() {
			// Progress is counted per picture, so for 40 pictures the bar runs from 0 to 40.
			TaskItemModel.ValueMax = Pictures.Length;
			foreach (PictureHash picture in Pictures) {
				MenuSettings menuSettings = null;
				SynopsisSettings synopsisSettings = null;
				// Picks the grid menu and synopsis settings that fix the picture sizes for this
				// item type. Item types not listed here leave both null, so no download happens,
				// but the date is still saved and progress still advances.
				switch (picture.ItemType) {
					case ItemType.Movie:
					case ItemType.Youtube:
						// SingleOrDefault throws if the theme holds more than one menu with this
						// code.
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.VideosGrid);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;

					case ItemType.TvMovie:
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.VideosTvMoviesGrid);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;

					case ItemType.Music:
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.MusicList);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;

					case ItemType.Series:
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.VideosSeriesGrid);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;

					case ItemType.Adult:
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.AdultVideos);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;

					case ItemType.TvShow:
						menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.VideosTvShowsGrid);
						synopsisSettings = ZappitiBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
						break;
				}
				// Background
				if (picture.Type == PictureEnum.Backdrop && picture.Hash != null && synopsisSettings != null) {
					if (ZappitiBusiness.Instance.IsPictureInCache(picture.Hash, PictureTypeEnum.Background, synopsisSettings.BackgroundWidth, synopsisSettings.BackgroundHeight) == false) {
						yield return StartCoroutine(ZappitiClient.GetPicture(picture.Hash, PictureTypeEnum.Background, (int)synopsisSettings.BackgroundWidth,
							(int)synopsisSettings.BackgroundHeight, false));
					}
					// Replaces the grid menu chosen above. If the theme has no full-screen info
					// menu, continue skips the date save and progress step for this picture.
					menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.FullScreenMovieInfo);
					if (menuSettings == null) {
						continue;
					}
					if (ZappitiBusiness.Instance.IsPictureInCache(picture.Hash, PictureTypeEnum.Background, menuSettings.TextureWidth, menuSettings.TextureHeight) == false) {
						yield return StartCoroutine(ZappitiClient.GetPicture(picture.Hash, PictureTypeEnum.Background, menuSettings.TextureWidth,
							menuSettings.TextureHeight, false));
					}
				} else if (picture.Type == PictureEnum.Poster && picture.Hash != null && synopsisSettings != null && menuSettings != null) {
					if (ZappitiBusiness.Instance.IsPictureInCache(picture.Hash, PictureTypeEnum.Poster, menuSettings.TextureWidth, menuSettings.TextureHeight) == false) {
						yield return StartCoroutine(ZappitiClient.GetPicture(picture.Hash, PictureTypeEnum.Poster, menuSettings.TextureWidth,
							menuSettings.TextureHeight, false));

					}
				}
				// Saving after every picture records progress one picture at a time, so the stored
				// date moves forward as each item completes.
				Collection.Date = picture.Date;
				ZappitiBusiness.Instance.SaveConfiguration();
				TaskItemModel.ValueActuel++;
			}
		}
	}
}
