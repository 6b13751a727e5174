/*
 * Plain data holder for a result's kind and videoId values, with no logic.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
    public class Id
    {
        public string kind { get; set; }

        public string videoId { get; set; }
    }
}
