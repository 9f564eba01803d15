/*
 * Pairs an Mlfb with its base Mlfb. TotalCount is not set by the constructor and stays 0 until
 * assigned.
 */
namespace Cyravex.Base.ValueObjects.Search
{
    public class SearchResult
    {
        public SearchResult(string mlfb, string baseMlfb)
        {
            Mlfb = mlfb;
            BaseMlfb = baseMlfb;
        }

        public string BaseMlfb { get; set; }
        public string Mlfb { get; set; }
        public int TotalCount { get; set; }
    }
}
