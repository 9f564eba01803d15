using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper
{
    /// <summary>
    /// Texts for the order quantities of an article.
    /// </summary>
    public static class OrderQuantityHelper
    {
        private const string BaseQuantityUnitId = "CA.AL.BaseQuantityUnit";
        private const string SingularQuantityUnitId = "Single";
        private const string PluralQuantityUnitId = "Multiple";

        /// <summary>
        /// The localized order quantity unit of the article, singular or plural, e.g. the text of
        /// "CA.AL.BaseQuantityUnit.ST.Multiple" for several pieces.
        /// </summary>
        public static string GetLocalizedQuantityUnit(string mlfb, bool isSingular, IProductService productService, ITextProvider<string> text)
        {
            var quantityUnit = OrderHelper.GetOrderQuantityUnit(productService, mlfb);
            return text.GetText(string.Format("{0}.{1}.{2}", BaseQuantityUnitId, quantityUnit, isSingular ? SingularQuantityUnitId : PluralQuantityUnitId));
        }
    }
}
