/*
 * Settable data for one episode: season number, number, name and a selection flag.
 */
namespace Assets.Scripts.Business
{
    public class RescrapEpisodeEntity
    {
        public int SeasonNumber { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }
    }
}
