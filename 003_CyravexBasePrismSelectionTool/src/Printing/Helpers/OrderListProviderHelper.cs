/*
 * Turns grouped order items into print value objects for order list reports, in two layouts: a
 * grouped one that keeps each key with its items and a group subtotal, and a summarized one that
 * flattens all groups into one list. Each entry point asks the commercial service whether the user
 * is a member, builds the header object, then converts every order item into a row through the
 * shared description and quantity helpers. Price columns, group sums and the overall total with
 * its price-on-request note are filled only for members. A price of zero is treated throughout as
 * price on request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Base.SelectionTool.Printing.ValueObjects.OrderListValueObjects;
using Cyravex.Base.Settings;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Helpers
{
    public static class OrderListProviderHelper
    {
       /// <summary>
       /// Builds one group for the grouped layout from a key and its items, summing SumPrize into
       /// GroupPrice and flagging PriceOnRequest for members; non-members get a GroupPrice of 0 and
       /// no currency.
       /// </summary>
       public static GroupDataObject CreateGroupDataObject(KeyValuePair<string, List<OrderItem>> structuredOrderItem, bool isMember,  IProductService productService, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent, IAppSettingsBase appSettings)
        {
            var groupDataObject = new GroupDataObject
            {
                Group = structuredOrderItem.Key
            };
            if (appSettings.OrderListGrouping != "ProjectName")
            {
                //Bugfix:der erste kann auch null sein!!
                var item = structuredOrderItem.Value.FirstOrDefault();
                if (item != null)
                {
                    groupDataObject.Group = structuredOrderItem.Key + (item.Project != null ? " (" + item.Project.Name + ")" : string.Empty);
                }
            }              

            // Only grows inside the member branch, so it stays 0 for non-members.
            double sum = 0;

            foreach (var currentOrderDataList in structuredOrderItem.Value)
            {
                var groupedObject = CreateGroupedObject(currentOrderDataList, isMember, productService, localeAppComponent, textAppComponent);
                if (isMember)
                {
                    // GroupPrice sums SumPrize while the on-request flag below looks at
                    // SinglePrice; e.g. items with SumPrize 10 and 0, the second with SinglePrice
                    // 0, give GroupPrice 10 and PriceOnRequest true.
                    sum += currentOrderDataList.SumPrize;

                    // One item whose absolute SinglePrice is below double.Epsilon, in effect zero,
                    // is enough to set the flag, and it is never cleared again.
                    if (!groupDataObject.PriceOnRequest && System.Math.Abs(currentOrderDataList.SinglePrice) < double.Epsilon)
                    {
                        groupDataObject.PriceOnRequest = true;
                    }

                    // Keeps the first non-empty currency in item order; later items with another
                    // currency do not change it.
                    if(string.IsNullOrEmpty(groupDataObject.Currency))
                        groupDataObject.Currency = currentOrderDataList.Currency;
                }

                groupDataObject.GroupedObjects.Add(groupedObject);
            }

            groupDataObject.GroupPrice = sum;

            return groupDataObject;
        }

        /// <summary>
        /// Maps one order item to a grouped row; counts use the invariant culture so they do not
        /// vary with the UI culture, and a missing Pieces, Device or Project becomes an empty
        /// string.
        /// </summary>
        public static GroupedObject CreateGroupedObject(OrderItem orderItem, bool isMember, IProductService productService,
            ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent)
        {
            var groupedObject = new GroupedObject
            {
                ArticleNumber = orderItem.ArticleMlfb,
                Description = GetArticleDescription(orderItem, productService, localeAppComponent),
                ConfiguredCount = orderItem.ArticleCount.ToString(CultureInfo.InvariantCulture),
                AllCount = orderItem.AllArticleCount.ToString(CultureInfo.InvariantCulture),
                Quantity = OrderQuantityHelper.CreateExportQuantityText(productService, textAppComponent, orderItem.ArticleMlfb, orderItem.ExportQuantity),
                SingleParts = orderItem.Pieces?.ToString() ?? string.Empty,
                Device = orderItem.Device != null ? orderItem.Device.Name : string.Empty,
                Project = orderItem.Project != null ? orderItem.Project.Name : string.Empty
            };

            // Non-members get no ListPrice or SumPrize; those properties keep their defaults.
            if (!isMember)
                return groupedObject;

            // Each price is checked on its own: zero shows the localized on-request text, anything
            // else is formatted with the item's currency, so a row can show a list price next to
            // an on-request sum or the reverse.
            groupedObject.ListPrice = System.Math.Abs(orderItem.SinglePrice) < double.Epsilon
                    ? textAppComponent.GetText("Order.MasterView.PrizeOnRequest")
                    : CurrencyHelper.GetDisplayedPrize(orderItem.Currency, orderItem.SinglePrice);
            groupedObject.SumPrize = System.Math.Abs(orderItem.SumPrize) < double.Epsilon
                ? textAppComponent.GetText("Order.MasterView.PrizeOnRequest")
                : CurrencyHelper.GetDisplayedPrize(orderItem.Currency, orderItem.SumPrize);

            return groupedObject;
        }

        /// <summary>
        /// Entry point for the grouped layout: builds the headers, adds one group per key in input
        /// order, then fills the overall on-request note and total for members.
        /// </summary>
        public static GroupedPrintObject CreateGroupedPrintData(List<KeyValuePair<string, List<OrderItem>>> structuredOrderItems, ITextAppComponent textAppComponent, ICommercialService commercialService, IProductService productService, ILocaleAppComponent localeAppComponent, IAppSettingsBase appSettings)
        {
            var isMember = commercialService.IsMember();

            var returnValue = CreateGroupedPrintObject(isMember, textAppComponent);

            foreach (var structuredOrderItem in structuredOrderItems)
            {
                var groupDataObject = CreateGroupDataObject(structuredOrderItem, isMember, productService, localeAppComponent, textAppComponent, appSettings);               

                returnValue.GroupDataObjects.Add(groupDataObject);
            }

            // With no groups there is no currency to format a total with, so PriceOnRequest and
            // SumPrice stay unset.
            if (!returnValue.GroupDataObjects.Any())
                return returnValue;

            // Totals are filled only when the commercial service reports a member.
            if (!commercialService.IsMember())
                return returnValue;
           
                // Item1 is the on-request note, Item2 the formatted total.
                var sum = GetSumPriceGrouped(returnValue.GroupDataObjects, textAppComponent);
                returnValue.PriceOnRequest = sum.Item1;
                returnValue.SumPrice = sum.Item2;

            return returnValue;
        }

        /// <summary>
        /// Counts groups, not items, flagged PriceOnRequest and sums their GroupPrice in the first
        /// group's currency; e.g. groups with GroupPrice 10 and 5, one flagged, give the note
        /// formatted with 1 and a total of 15. An empty list yields two empty strings.
        /// </summary>
        private static Tuple<string, string> GetSumPriceGrouped(IList<GroupDataObject> groupDataObjects, ITextAppComponent textAppComponent)
        {
         var item = groupDataObjects.FirstOrDefault();
            if (item == null)
                return Tuple.Create(string.Empty, string.Empty);

            var count = groupDataObjects.Count(groupDataObject => groupDataObject.PriceOnRequest);
            var sumPrizeConverted = CurrencyHelper.GetDisplayedPrize(item.Currency, groupDataObjects.Sum(groupDataObject => groupDataObject.GroupPrice));

            // The note is empty when no group is flagged; otherwise the count fills the
            // placeholder of the localized text.
            return Tuple.Create(count > 0 ? string.Format(textAppComponent.GetText("OrderListProvider.PrizeOnRequest"), count) : string.Empty, sumPrizeConverted);
        }

        /// <summary>
        /// Header texts for the grouped layout, which unlike the summarized one also has group,
        /// device and project columns.
        /// </summary>
        public static GroupedPrintObject CreateGroupedPrintObject(bool isMember, ITextAppComponent textAppComponent)
        {
            var returnValue = new GroupedPrintObject
            {
                ArticleNumberHeader = textAppComponent.GetText("CA.AL.Mlfb"),
                DescriptionHeader = textAppComponent.GetText("CA.AL.ArticleText"),
                ConfiguredCountHeader = textAppComponent.GetText("CA.AL.AllArticleCount"),
                AllCountHeader = textAppComponent.GetText("CA.EC.5"),
                QuantityHeader = textAppComponent.GetText("CA.AL.ExportQuantity"),
                SinglePartsHeader = textAppComponent.GetText("CA.AL.Pieces"),
                GroupHeader = textAppComponent.GetText("CA.AL.Group"),
                DeviceHeader = textAppComponent.GetText("CA.AL.Device"),
                ProjectHeader = textAppComponent.GetText("CA.AL.Project")
            };

            // Non-members get no list price, sum or total headers.
            if (!isMember)
                return returnValue;

            returnValue.ListPriceHeader = textAppComponent.GetText("CA.EC.7");
            returnValue.SumPrizeHeader = textAppComponent.GetText("CA.AL.SumPrize");
            returnValue.TotalPriceHeader = textAppComponent.GetText("CA.EC.9");
            return returnValue;
        }

        /// <summary>
        /// Same row content and price rules as CreateGroupedObject, without device and project, for
        /// the summarized layout.
        /// </summary>
        public static SummarizedObject CreateSummarizedObject(OrderItem orderItem, bool isMember, IProductService productService, ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent)
        {
            var summarizedObject = new SummarizedObject
            {
                ArticleNumber = orderItem.ArticleMlfb,
                Description = GetArticleDescription(orderItem, productService, localeAppComponent),
                ConfiguredCount = orderItem.ArticleCount.ToString(CultureInfo.InvariantCulture),
                AllCount = orderItem.AllArticleCount.ToString(CultureInfo.InvariantCulture),
                Quantity = OrderQuantityHelper.CreateExportQuantityText(productService, textAppComponent, orderItem.ArticleMlfb, orderItem.ExportQuantity),
                SingleParts = orderItem.Pieces?.ToString() ?? string.Empty
            };

            if (!isMember)
                return summarizedObject;

            summarizedObject.ListPrice = System.Math.Abs(orderItem.SinglePrice) < double.Epsilon
                    ? textAppComponent.GetText("Order.MasterView.PrizeOnRequest")
                    : CurrencyHelper.GetDisplayedPrize(orderItem.Currency, orderItem.SinglePrice);
            summarizedObject.SumPrize = System.Math.Abs(orderItem.SumPrize) < double.Epsilon
                ? textAppComponent.GetText("Order.MasterView.PrizeOnRequest")
                : CurrencyHelper.GetDisplayedPrize(orderItem.Currency, orderItem.SumPrize);
            return summarizedObject;
        }

        /// <summary>
        /// Summarized layout: SelectMany flattens all groups into one list of rows in group order,
        /// then totals are computed over the items for members.
        /// </summary>
        public static SummarizedPrintObject CreateSummarizedPrintData(IEnumerable<KeyValuePair<string, List<OrderItem>>> structuredOrderItems, ICommercialService commercialService, ITextAppComponent textAppComponent, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            var isMember = commercialService.IsMember();

            var returnValue = CreateSummarizedPrintObject(isMember, textAppComponent);
            // The query is deferred, so the loop below and GetOnRequestAndSumPrice each enumerate
            // the underlying group lists again.
            var orderItems = structuredOrderItems.SelectMany(pair => pair.Value);

            foreach (OrderItem orderItem in orderItems)
            {
                var summarizedObject = CreateSummarizedObject(orderItem, isMember, productService, localeAppComponent, textAppComponent);
                returnValue.PrintObjects.Add(summarizedObject);
            }

            if (!isMember) return returnValue;

            var sum = GetOnRequestAndSumPrice(orderItems, textAppComponent);
            returnValue.PriceOnRequest = sum.Item1;
            returnValue.SumPrice = sum.Item2;

            return returnValue;
        }

        /// <summary>
        /// Counts items whose SinglePrice is zero and sums SumPrize over all items in the first
        /// item's currency; e.g. SumPrize 4, 6 and 0, the last with SinglePrice 0, give the note
        /// formatted with 1 and a total of 10. Empty input yields two empty strings.
        /// </summary>
        private static Tuple<string, string> GetOnRequestAndSumPrice(IEnumerable<OrderItem> items, ITextAppComponent textAppComponent)
        {
            var first = items.FirstOrDefault();
            if (first == null)
                return Tuple.Create(string.Empty, string.Empty);

            var count = items.Count(item => System.Math.Abs(item.SinglePrice) < double.Epsilon);
            var sumPrize = items.Sum(item => item.SumPrize);
            var sumPrizeConverted = CurrencyHelper.GetDisplayedPrize(first.Currency, sumPrize);
            return Tuple.Create(count > 0 ? string.Format(textAppComponent.GetText("OrderListProvider.PrizeOnRequest"), count) : string.Empty, sumPrizeConverted);
        }

        /// <summary>
        /// Header texts for the summarized layout; price headers are added only for members.
        /// </summary>
        public static SummarizedPrintObject CreateSummarizedPrintObject(bool isMember, ITextAppComponent textAppComponent)
        {
            var returnValue = new SummarizedPrintObject
            {
                ArticleNumberHeader = textAppComponent.GetText("CA.AL.Mlfb"),
                DescriptionHeader = textAppComponent.GetText("CA.AL.ArticleText"),
                ConfiguredCountHeader = textAppComponent.GetText("CA.AL.AllArticleCount"),
                AllCountHeader = textAppComponent.GetText("CA.EC.5"),
                QuantityHeader = textAppComponent.GetText("CA.AL.ExportQuantity"),
                SinglePartsHeader = textAppComponent.GetText("CA.AL.Pieces")
            };

            if (!isMember)
                return returnValue;

            returnValue.ListPriceHeader = textAppComponent.GetText("CA.EC.7");
            returnValue.SumPrizeHeader = textAppComponent.GetText("CA.AL.SumPrize");
            returnValue.TotalPriceHeader = textAppComponent.GetText("CA.EC.9");
            return returnValue;
        }

        /// <summary>
        /// Builds the description cell: the localized article text from the product service with
        /// its "###;###" markers turned into line breaks, followed by the EC rows of the item's
        /// first article.
        /// </summary>
        public static string GetArticleDescription(OrderItem orderItem, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            if (orderItem == null)
                return string.Empty;

            // Without a device the text is looked up with an empty device type id.
            var deviceTypeId = orderItem.Device != null ? orderItem.Device.DeviceTypeId : string.Empty;
            var articleText = productService.GetArticleText(orderItem.ArticleMlfb, localeAppComponent.CurrentCulture, deviceTypeId);
            // Null or empty text passes through unchanged; e.g. "A###;###B" becomes "A\nB".
            var articleTextWithLinebreaks = string.IsNullOrEmpty(articleText) ? articleText : articleText.Replace("###;###", "\n");
            // Reads Articles[0], so the item must hold at least one article; further articles add
            // no EC rows.
            var ecRows = ArticleHelper.GetEcRowsAsRawText(orderItem.Articles[0], System.Environment.NewLine);

            // EC rows are appended on a new line only when there are any, so items without them
            // get no trailing break.
            if (!string.IsNullOrEmpty(ecRows))
                articleTextWithLinebreaks = $"{articleTextWithLinebreaks}{System.Environment.NewLine}{ecRows}";

            return articleTextWithLinebreaks;
        }
    }
}
