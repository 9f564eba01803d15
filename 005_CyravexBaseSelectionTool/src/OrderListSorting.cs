/*
 * String names for order list sort columns, one constant per column; each value equals its
 * constant name.
 */
namespace Cyravex.Base.SelectionTool
{
    public struct OrderListSorting
    {
        /// <summary>
        /// A single const statement declares every column; a new column is one more name and value
        /// pair placed before the semicolon.
        /// </summary>
        public const string IsOrderColumn = "IsOrderColumn",
               ArticleTextColumn = "ArticleTextColumn",
               GroupedArticleTextColumn = "GroupedArticleTextColumn",
               ArticleMlfbColumn = "ArticleMlfbColumn",
               DeviceColumn = "DeviceColumn",
               ProjectColumn = "ProjectColumn",
               ArticleCountColumn = "ArticleCountColumn",
               SingleArticlePrizeColumn = "SingleArticlePrizeColumn",
               SumPrizeColumn = "SumPrizeColumn",
               ExportQuantityColumn = "ExportQuantityColumn",
               PiecesColumn = "PiecesColumn";
    }
}
