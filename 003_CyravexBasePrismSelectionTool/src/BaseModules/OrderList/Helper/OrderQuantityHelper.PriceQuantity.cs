using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper
{
    public static partial class OrderQuantityHelper
    {
        /// <summary>
        /// The number of units a catalogue price is quoted for (article property PriceQuantity); 1
        /// when the article has none.
        /// </summary>
        public static int GetPriceQuantity(IProductService productService, string mlfb)
        {
            return productService.GetArticlePropertyValue(mlfb, "PriceQuantity").ReplaceNullValue(1).AsInt();
        }
    }
}
