/*
 * Plain data holder for a result page's total count and per-page count, with no logic.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
    public class PageInfo
    {
        public int totalResults { get; set; }

        public int resultsPerPage { get; set; }
    }
}
