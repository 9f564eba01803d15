using System.Globalization;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper
{
    /// <summary>
    /// Texts and numbers of the quantity an article is ordered in: its unit (piece, meter, package, set), the
    /// quantity a price is given for, and the pieces an order item comes to.
    /// </summary>
    public static class OrderQuantityHelper
    {
        private const string BaseQuantityUnitId = "CA.AL.BaseQuantityUnit";
        private const string SingularQuantityUnitId = "Single";
        private const string PluralQuantityUnitId = "Multiple";

        /// <summary>
        /// Builds the export quantity with its unit, e.g. "3 packages".
        /// </summary>
        public static string CreateExportQuantityText(IProductService productService, ITextProvider<string> text, string mlfb, int exportQuantity)
        {
            string quantityUnit = GetLocalizedQuantityUnit(mlfb, exportQuantity == 1, productService, text);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", exportQuantity, quantityUnit);
        }

        /// <summary>
        /// The text of the unit the article is ordered in ("CA.AL.BaseQuantityUnit.PK.Multiple"); singular for
        /// a quantity of one.
        /// </summary>
        public static string GetLocalizedQuantityUnit(string mlfb, bool isSingular, IProductService productService, ITextProvider<string> text)
        {
            string orderQuantityUnit = OrderHelper.GetOrderQuantityUnit(productService, mlfb);
            return text.GetText(string.Format("{0}.{1}.{2}", BaseQuantityUnitId, orderQuantityUnit, isSingular ? SingularQuantityUnitId : PluralQuantityUnitId));
        }

        /// <summary>
        /// The pieces the export quantity of the item comes to; empty for units without pieces (meter, set).
        /// </summary>
        public static string GetOrderQuantity(OrderItem orderItem, IProductService productService)
        {
            int? pieces = OrderHelper.CalculatePieces(productService, orderItem.ArticleMlfb, orderItem.ExportQuantity);
            return pieces?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// The quantity the price of the article is given for; 1 when the article names none.
        /// </summary>
        public static int GetPriceQuantity(IProductService productService, string mlfb)
        {
            return productService.GetArticlePropertyValue(mlfb, "PriceQuantity").ReplaceNullValue(1).AsInt();
        }
    }
}
