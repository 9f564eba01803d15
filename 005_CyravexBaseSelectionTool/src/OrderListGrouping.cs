/*
 * String names for order list grouping options; each constant's value equals its own name.
 */
namespace Cyravex.Base.SelectionTool
{
    public struct OrderListGrouping
    {
        public const string SummarizedGrouping = "SummarizedGrouping";
        public const string ArticleMlfb = "ArticleMlfb";
        public const string ArticleText = "ArticleText";
        public const string DeviceName = "DeviceName";
        public const string ProjectName = "ProjectName";
    }
}
