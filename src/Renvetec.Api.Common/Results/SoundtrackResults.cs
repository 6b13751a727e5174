/*
 * The add and update results give a soundtrack id with ButtonRefresh arrays. GetSoundtrackResult
 * returns the audio as Base64, which Convert.FromBase64String turns back into bytes.
 * YoutubeStartSearchResult returns the status array type that SaveYoutubeSearchRequest sends.
 */
namespace Renvetec.Api.Common.Results
{
    // Answers about item soundtracks and the search of their video bonuses.

    public class AddSoundtrackToItemResult : ErrorCodeResult
    {
        public string SoundtrackId { get; set; }
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class GetSoundtrackResult : ErrorCodeResult
    {
        public string BytesInBase64 { get; set; }
    }

    public class GetUpdatedSoundtrackResult : ErrorCodeResult
    {
        public string SoundtrackId { get; set; }
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class DeletePersonalSoundtrackResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class YoutubeStartSearchResult : ErrorCodeResult
    {
        public YoutubeVideoStatus[] Status { get; set; }
    }

    public class SaveYoutubeSearchResult : ErrorCodeResult
    {
    }
}
