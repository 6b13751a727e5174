/*
 * Maps data objects from the Renvetec.Api.Common library onto this app's own Media, Menu, Button
 * and enum types, and maps the app's MenuType back the other way for outgoing requests. Every
 * overload is named Convert, so the compiler picks one by argument type, and the public Media and
 * Menu entry points call the private ones for nested values. Null objects map to null, while an
 * enum value with no case throws ArgumentOutOfRangeException. Picture URLs depend on the theme
 * settings held by ZappitiBusiness.Instance, so they stay null until those settings exist.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Models;


namespace Assets.Scripts.API
{
	static class ApiHelper
	{
		#region Public methods

		/// <summary>
		/// Fields are copied one to one except the enums, TechnicalInfo and the two picture hashes,
		/// which become sized URLs. Both URLs are computed before Type, so a media type other than
		/// Movie, Custom or TVEpisode first yields null URLs and then makes Convert(from.Type)
		/// throw, and no Media is returned.
		/// </summary>
		public static Media Convert(Renvetec.Api.Common.Media from)
		{
			if (from == null)
			{
				return null;
			}

			return new Media
			{
				BackgroundUrl = GetPictureUrl(from.Background, Renvetec.Api.Common.PictureType.Background, from.Type),
				Actors = from.Actors,
				Aired = from.Aired,
				AllowedForChildren = from.AllowedForChildren,
				Directors = from.Directors,
				Episode = from.Episode,
				Id = from.Id,
				PosterUrl = GetPictureUrl(from.Poster, Renvetec.Api.Common.PictureType.Poster, from.Type),
				Rating100 = from.Rating100,
				Season = from.Season,
				SeenState = Convert(from.SeenState),
				Synopsis = from.Synopsis,
				TechnicalInfo = Convert(from.TechnicalInfo),
				Title = from.Title,
				TvShowName = from.TvShowName,
				Type = Convert(from.Type)
			};
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Returns null whenever no size can be chosen: there are no theme settings, the media type
		/// is not Movie, Custom or TVEpisode, that type has no synopsis settings, or the picture
		/// type is neither Poster nor Background. Movie and Custom share the movie settings.
		/// </summary>
		private static string GetPictureUrl(string hash, Renvetec.Api.Common.PictureType pictureType, Renvetec.Api.Common.MediaType mediaType)
		{            
			if (ZappitiBusiness.Instance.ThemeSettings == null)
            {
                return null;
            }

			// Select correct synopsis settings
			SynopsisSettings synopsisSettigs;
			switch (mediaType)
			{
				case Renvetec.Api.Common.MediaType.Movie:
				case Renvetec.Api.Common.MediaType.Custom:
					{
						synopsisSettigs = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
						break;
					}
				case Renvetec.Api.Common.MediaType.TVEpisode:
					{
						synopsisSettigs = ZappitiBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
						break;
					}
				default:
					{
						return null;
					}
			}
			if (synopsisSettigs == null)
            {
                return null;
            }

			// Get picture resolution based on its type
            int width = 0, height = 0;
			switch (pictureType)
			{
				case Renvetec.Api.Common.PictureType.Poster:
                    { 
                        width = synopsisSettigs.PosterWidth;
                        height = synopsisSettigs.PosterHeight;
                        break;
                    }

				case Renvetec.Api.Common.PictureType.Background:
					{
						width = synopsisSettigs.BackgroundWidth;
						height = synopsisSettigs.BackgroundHeight;
                        break;
					}
				default:
                    {
                        return null;
                    }
			}

			// Generate URL
            var resolution = string.Format("pictures/{0}x{1}_{2}", width, height, 100);
            // With a poster size of 300 by 450 and hash "abc", the path segment is
            // "pictures/300x450_100" and the result ends in "/pictures/300x450_100/abc". A null
            // hash formats as an empty string, which leaves a trailing slash.
            return string.Format("http://cdn.media-pictures.example/{0}/{1}", resolution, hash);
		}


		/// <summary>
		/// TVEpisode is renamed TVShowEpisode. Any other unlisted value throws rather than falling
		/// back to a default.
		/// </summary>
		private static MediaType Convert(Renvetec.Api.Common.MediaType from)
		{
			switch (from)
			{
				case Renvetec.Api.Common.MediaType.Movie:
					return MediaType.Movie;

				case Renvetec.Api.Common.MediaType.Custom:
					return MediaType.Custom;

				case Renvetec.Api.Common.MediaType.TVEpisode:
					return MediaType.TVShowEpisode;

				default:
					throw new ArgumentOutOfRangeException("from", from, null);
			}
		}


		private static TechnicalInfo Convert(Renvetec.Api.Common.TechnicalInfo from)
		{
			if (from == null)
			{
				return null;
			}

			return new TechnicalInfo
			{
				AudioChannels = from.AudioChannels,
				AudioCodec = from.AudioCodec,
				AudioFormatProfile = from.AudioFormatProfile,
				AudioLanguages = from.AudioLanguages,
				Container = from.Container,
				Runtime = from.Runtime,
				Subtitles = from.Subtitles,
				VideoAspectRatio = from.VideoAspectRatio,
				VideoCodec = from.VideoCodec,
				VideoDefinition = from.VideoDefinition,
				VideoFramerate = from.VideoFramerate
			};
		}


		private static SeenState Convert(Renvetec.Api.Common.SeenState fromSeenState)
		{
			switch (fromSeenState)
			{
				case Renvetec.Api.Common.SeenState.Seen:
					return SeenState.Seen;

				case Renvetec.Api.Common.SeenState.Ongoing:
					return SeenState.Ongoing;

				// Unknown is folded into Unseen, so this converter never yields an unknown state.
				case Renvetec.Api.Common.SeenState.Unknown:
				case Renvetec.Api.Common.SeenState.Unseen:
					return SeenState.Unseen;

				default:
					throw new ArgumentOutOfRangeException("fromSeenState", fromSeenState, null);
			}
		}
		#endregion

		/// <summary>
		/// Works in the reverse direction, for outgoing requests. The app's Menu value maps to
		/// MainMenu, and the other names match.
		/// </summary>
		public static Renvetec.Api.Common.MenuType Convert(MenuType requestType)
		{
			switch (requestType)
			{
				case MenuType.Menu:
					return Renvetec.Api.Common.MenuType.MainMenu;
				case MenuType.Category:
					return Renvetec.Api.Common.MenuType.Category;
				case MenuType.Item:
					return Renvetec.Api.Common.MenuType.Item;
				default:
					throw new ArgumentOutOfRangeException("requestType", requestType, null);
			}
		}

		public static Menu Convert(Renvetec.Api.Common.Menu from)
		{
            if (from == null)
            {
                return null;
            }

            return new Menu
            {
                Id = from.Id,
                Buttons = Convert(from.Buttons)
            };
		}

		private static Button[] Convert(Renvetec.Api.Common.Button[] buttons)
		{
            if (buttons == null)
            {
                return null;
            }

			// Elements are converted one by one in order, so the result has the same length and a
			// null entry stays null in the same place.
			return buttons.Select(k => Convert(k)).ToArray();
        }

		private static Button Convert(Renvetec.Api.Common.Button button)
		{
			if (button == null)
			{
				return null;
			}

            // Image takes the API's Icon field. Type goes through the ButtonType mapping, which
            // throws on an unmapped value and so aborts the whole Menu conversion.
            return new Button
            {
                Type = Convert(button.Type),
                Id = button.Id,
                Text = button.Text,
                Image = button.Icon
            };
        }

		private static ButtonType Convert(Renvetec.Api.Common.ButtonType from)
		{
			switch (from)
			{
				case Renvetec.Api.Common.ButtonType.Menu:
					return ButtonType.Menu;

				case Renvetec.Api.Common.ButtonType.Custom:
					return ButtonType.Custom;

				case Renvetec.Api.Common.ButtonType.Movie:
					return ButtonType.Movie;

				case Renvetec.Api.Common.ButtonType.TvShow:
					return ButtonType.TVShow;

				case Renvetec.Api.Common.ButtonType.TvSeason:
					return ButtonType.TVShowSeason;
					
				case Renvetec.Api.Common.ButtonType.Episode:
					return ButtonType.TVShowEpisode;

				case Renvetec.Api.Common.ButtonType.CustomGroup:
					return ButtonType.CustomGroup;
					
				case Renvetec.Api.Common.ButtonType.Category:
					return ButtonType.Category;

				// FilterByLetter is renamed FirstLetterMenu, and TvShow, TvSeason and Episode gain
				// the TVShow prefix.
				case Renvetec.Api.Common.ButtonType.FilterByLetter:
					return ButtonType.FirstLetterMenu;

				default:
					throw new ArgumentOutOfRangeException("from", from, null);
			}
		}
	}
}
