/*
 * Turns grouped order items into export data and commercial cart output. CreateOrderAsDataTable
 * first fixes the column set from three flags: membership, summarized grouping and whether any
 * item is a foreign product. Each group then adds rows whose cells must follow that exact header
 * order. The CSV file and stream methods pass this table on to CsvOrderExport. The cart methods
 * use a separate path: items are merged and sorted by MLFB through the order-items service, then
 * written as a cart file, returned as an MLFB-to-quantity dictionary or returned as a stream. Some
 * services are injected, while others are resolved through ServiceLocator at call time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Base.Prism.SelectionTool.Export
{
    public class OrderExportService : IOrderExportService
    {
		private readonly ICommercialService _commercialService;
		private readonly ICsvService _csvService;
		private readonly IStatisticsService _statisticsService;
		private readonly ILogger _logger;
		private readonly IOrderItemsService _orderItemsService;

		public OrderExportService(ICommercialService commercialService, IOrderItemsService orderItemsService, ILogger logger, ICsvService csvService, IStatisticsService statisticsService)
		{
			_commercialService = commercialService;
			_orderItemsService = orderItemsService;
			_logger = logger;
			_csvService = csvService;
			_statisticsService = statisticsService;
		}

		/// <summary>
		/// Columns are added under text keys and translated at the end. Detailed, member, no
		/// foreign products gives 12 columns: blank, EC.1, EC.2, EC.3, EC.4, EC.6, the four
		/// quantity columns, EC.7 and EC.8. Summarized, non-member gives 7 columns.
		/// </summary>
		private static void AddColumnHeadersToTable(DataTable dataTable, ITextAppComponent localeText, bool isMember, bool isSummarized, bool hasForeignProducts)
		{
			if (!isSummarized)
			{
				// This blank column exists only in detailed mode and holds each group's label row.
				dataTable.Columns.Add(" ", typeof(string));
			}

		    dataTable.Columns.Add("CA.EC.1", typeof(string));
            dataTable.Columns.Add("CA.EC.2", typeof(string));
            if (!isSummarized)
            {
			    dataTable.Columns.Add("CA.EC.3", typeof(string));
			    dataTable.Columns.Add("CA.EC.4", typeof(string));
            }

		    dataTable.Columns.Add("CA.EC.6", typeof(string));
			dataTable.Columns.Add("CA.AL.Pieces", typeof(string));
			dataTable.Columns.Add("CA.AL.ExportQuantity", typeof(string));
		    dataTable.Columns.Add("CA.AL.OrderUnits", typeof(string));
		    dataTable.Columns.Add("CA.AL.OrderQuantity", typeof(string));

		    if (isMember)
		    {
		        dataTable.Columns.Add("CA.EC.7", typeof(string));
		        dataTable.Columns.Add("CA.EC.8", typeof(string));
		    }

		    if (hasForeignProducts)
		    {
		        dataTable.Columns.Add("CA.EC.10", typeof(string));
		    }

			// Translation runs after all columns exist so that duplicate translations can be made
			// unique against the full set.
			GetDataTableColumnNames(localeText, dataTable);
		}

		/// <summary>
		/// Each key is replaced by its localized text. If a column with that name already exists,
		/// spaces are appended until the name is free. For example, a second "Quantity" becomes
		/// "Quantity ". A translation equal to the column's current name also counts, because the
		/// lookup finds the column itself.
		/// </summary>
		private static void GetDataTableColumnNames(ITextAppComponent localeText, DataTable dataTable)
		{
			foreach (DataColumn column in dataTable.Columns)
			{
				string columnName = localeText.GetText(column.ColumnName);
				while (dataTable.Columns[columnName] != null)
				{
					columnName = columnName + " ";
				}
				column.ColumnName = columnName;
			}
		}

		/// <summary>
		/// In detailed mode, adds a label row for the group and then one row per item. Summarized
		/// mode adds item rows only.
		/// </summary>
		private void AddGroupingToTable(DataTable dataTable, KeyValuePair<string, List<OrderItem>> orderItemGroup, ITextAppComponent localeText, bool isSummarized, bool hasForeignProducts, bool isMember, CultureInfo currentCulture, IProductService productService)
		{
			if (!isSummarized)
			{
				// The "###;###" marker in the group key becomes a line break. The label ends with
				// the item count, for example "Name (3)", and fills only the first column.
				string groupName = orderItemGroup.Key.Replace("###;###", "\n");
				dataTable.Rows.Add(new object[] { string.Format("{0} ({1})", groupName, orderItemGroup.Value.Count) });
			}

			foreach (OrderItem singleOrderItem in orderItemGroup.Value)
			{
                List<string> orderItems;
                
			    // Summarized rows use the plain counts. Detailed rows switch to the optimized
			    // values when an item is optimized.
			    if (isSummarized)
			    {
					orderItems = new List<string> { 
            			GetArticleDescription(productService, singleOrderItem, currentCulture),
		        		singleOrderItem.ArticleMlfb,		        		
		        		singleOrderItem.ArticleCount.ToString(CultureInfo.InvariantCulture),
				        singleOrderItem.AllArticleCount.ToString(CultureInfo.InvariantCulture),
		        		singleOrderItem.ExportQuantity.ToString(CultureInfo.InvariantCulture),
			            OrderQuantityHelper.GetLocalizedQuantityUnit(singleOrderItem.ArticleMlfb, singleOrderItem.ExportQuantity == 1, productService, localeText),
			            OrderQuantityHelper.GetOrderQuantity(singleOrderItem, productService)
				    };							
			    }
			    else
			    {
					// The leading empty string sits under the group-label column. A missing device
					// or project leaves its cell without a value.
					orderItems = new List<string> { 
            			string.Empty, GetArticleDescription(productService, singleOrderItem, currentCulture),
		        		singleOrderItem.ArticleMlfb,		        		
		        		singleOrderItem.Device?.Name,
		        		singleOrderItem.Project?.Name,
		        		GetConfiguredCount(singleOrderItem),
				        GetArticleCount(singleOrderItem),
		        		GetExportQuantity(singleOrderItem),
			            OrderQuantityHelper.GetLocalizedQuantityUnit(singleOrderItem.ArticleMlfb, singleOrderItem.ExportQuantity == 1, productService, localeText),
			            GetOrderQuantity(singleOrderItem, productService)
				    };            
			    }
                
                // The single price and then the sum price are appended, matching the EC.7 and EC.8
                // header order.
                if (isMember)
                {
                    orderItems.Add(Base.SelectionTool.Globalization.CurrencyHelper.GetDisplayedPrize(singleOrderItem.Currency, singleOrderItem.SinglePrice, false, true));
                    orderItems.Add(Base.SelectionTool.Globalization.CurrencyHelper.GetDisplayedPrize(singleOrderItem.Currency, singleOrderItem.SumPrize, false, true));
                }

                if (hasForeignProducts)
                {
                    // Own products get a single space, so the column stays filled.
                    string isForeignProductText = singleOrderItem.IsForeignProduct ? localeText.GetText("CA.ThirdPartyVendor") : " ";
                    orderItems.Add(isForeignProductText);
                }

				DataRow row = dataTable.NewRow();
				// The cell order must match the headers, and there must not be more cells than
				// columns.
				row.ItemArray = orderItems.ToArray();
				dataTable.Rows.Add(row);
			}
		}

        /// <summary>
        /// Item4 of the optimized data is the order quantity. The helpers below use Item1 to Item3
        /// for configured count, article count and export quantity.
        /// </summary>
        private string GetOrderQuantity(OrderItem singleOrderItem, IProductService productService)
        {
            if (singleOrderItem.IsOptimized)
            {
                return singleOrderItem.OptimizedDatas.Item4.ToString();
            }

            return OrderQuantityHelper.GetOrderQuantity(singleOrderItem, productService);
        }

        private string GetExportQuantity(OrderItem singleOrderItem)
        {
            if (singleOrderItem.IsOptimized)
            {
                return singleOrderItem.OptimizedDatas.Item3.ToString();
            }

            return singleOrderItem.ExportQuantity.ToString(CultureInfo.InvariantCulture);
        }

        private string GetArticleCount(OrderItem singleOrderItem)
        {
            if (singleOrderItem.IsOptimized)
            {
                return singleOrderItem.OptimizedDatas.Item2.ToString();
            }
                
            return singleOrderItem.AllArticleCount.ToString(CultureInfo.InvariantCulture);
        }

        private string GetConfiguredCount(OrderItem singleOrderItem)
        {
            if (singleOrderItem.IsOptimized)
            {
                return singleOrderItem.OptimizedDatas.Item1.ToString();
            }
                
            return singleOrderItem.ArticleCount.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Any grouping value other than exactly "SummarizedGrouping" produces the detailed layout.
        /// Empty input yields a table with headers only.
        /// </summary>
        public DataTable CreateOrderAsDataTable(List<KeyValuePair<string, List<OrderItem>>> orderItems, string grouping)
        {
			DataTable dataTable = new DataTable();
			// These services are resolved at call time through the locator, not injected.
			ITextAppComponent localeText = ServiceLocator.Current.GetInstance<ITextAppComponent>();
			IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
			var currentCultureInfo = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
			bool isMember = _commercialService.IsMember();
			bool isSummarized = grouping == "SummarizedGrouping";
		    // Foreign products are checked across all groups, so when the column exists it exists
		    // for every row.
		    bool hasForeignProducts = orderItems.SelectMany(kvp => kvp.Value).Any(oi => oi.IsForeignProduct);
			AddColumnHeadersToTable(dataTable, localeText, isMember, isSummarized, hasForeignProducts);

			foreach (KeyValuePair<string, List<OrderItem>> orderItemGroup in orderItems)
			{
				AddGroupingToTable(dataTable, orderItemGroup, localeText, isSummarized, hasForeignProducts, isMember, currentCultureInfo, productService);
			}

			return dataTable;
		}

		/// <summary>
		/// Builds the description cell from the localized article text for the item's device type,
		/// looked up for the given culture. Null arguments throw. Empty text returns an empty
		/// string, with no URL or extra rows added.
		/// </summary>
		private static string GetArticleDescription(IProductService productService, OrderItem singleOrderItem, CultureInfo currentCulture)
		{
			if (productService == null)
			{
				throw new ArgumentNullException("productService");
			}

			if (singleOrderItem == null)
			{
				throw new ArgumentNullException("singleOrderItem");
			}

			if (currentCulture == null)
			{
				throw new ArgumentNullException("currentCulture");
			}

			string articleText = productService.GetArticleText(singleOrderItem.ArticleMlfb, currentCulture, singleOrderItem.Device?.DeviceTypeId);
			if (string.IsNullOrEmpty(articleText))
			{
				return string.Empty;
			}

			// For example, "Line A###;###Line B" becomes two lines.
			string articleDescription = articleText.Replace("###;###", "\n");
            if (singleOrderItem.IsForeignProduct)
            {
                var foreignProductUrl = productService.GetArticlePropertyValue(singleOrderItem.ArticleMlfb, "ForeignProductUrl");
                // A foreign product gets a comma and its URL property value appended.
                articleDescription = articleDescription + "," + foreignProductUrl.AsString();
		    }

			// Only the first article's EC rows are added, so the item must hold at least one
			// article.
			string itemRaw = Business.SelectionTool.Model.ArticleHelper.GetEcRowsAsRawText(singleOrderItem.Articles[0], Environment.NewLine);
            if (!string.IsNullOrEmpty(itemRaw))
			{
				articleDescription = string.Format("{0}{1}{2}", articleDescription, Environment.NewLine, itemRaw);
			}

			return articleDescription;
		}

		/// <summary>
		/// The success flag from the CSV export is not passed on. Failures show up only through
		/// that class's own logging and warning.
		/// </summary>
		public void CreateOrderAsCsvFile(List<KeyValuePair<string, List<OrderItem>>> orderItems, string fileName, string grouping, bool openFile = true)
		{
			DataTable table = CreateOrderAsDataTable(orderItems, grouping);
			CsvOrderExport.CreateCvsFile(_csvService, table, fileName, openFile);
		}

		public Stream CreateOrderAsCsvStream(List<KeyValuePair<string, List<OrderItem>>> orderItems, string grouping)
		{
			DataTable table = CreateOrderAsDataTable(orderItems, grouping);
			return CsvOrderExport.CreateCvsStream(_csvService, table);
		}

		/// <summary>
		/// Merges the items using the multiplier and optimized flag, sorts them by MLFB and writes
		/// a cart file in the format chosen by the catalog mode. Merging and sorting happen outside
		/// the try, so their exceptions propagate. Anything that fails inside the try is logged and
		/// swallowed.
		/// </summary>
		public void CreateOrderAsCommercialMall(IEnumerable<OrderItem> orderItems, int multiplier = 1, bool optimized = true)
		{
			List<OrderItem> orderItemsList = _orderItemsService.IntegrateOrderItems(orderItems.ToList(), multiplier, optimized);
			List<OrderItem> sortedOrderItemsList = _orderItemsService.SortOrderItemsByMlfb(orderItemsList).ToList();
			try
			{
				bool isMall = false;
				string importFileText;
				string cartFilePath;
				if ("CA01" == _commercialService.GetCatalogMode())
				{
					importFileText = _orderItemsService.CreateOrderAsCommercialCa01(sortedOrderItemsList);
					cartFilePath = _commercialService.GetCartFilePath();
					string directoryFromFile = Path.GetDirectoryName(cartFilePath);
					// Path.GetDirectoryName returns null for a root or a null path.
					if (directoryFromFile == null)
					{
						throw new Exception(String.Format("The cart content could not be transferred. The cart file path '{0}' is invalid.", cartFilePath));
					}
					string permissionErrorMessage = String.Format("The cart content could not be transferred. The destination folder '{0}' may not have the necessary write permissions.", directoryFromFile);
					bool directoryAlreadyExists = Directory.Exists(directoryFromFile);
					// An existing folder must be writable. A missing folder is created, and a
					// creation failure is rethrown with the same permission message and the cause
					// attached.
					if (directoryAlreadyExists && !Cyravex.IO.DirectoryHelper.HasWritePermission(directoryFromFile))
					{
						throw new Exception(permissionErrorMessage);
					}
					if (!directoryAlreadyExists)
					{
						try
						{
							Directory.CreateDirectory(directoryFromFile);
						}
						catch (Exception exception)
						{
							throw new Exception(permissionErrorMessage, exception);
						}
					}
				}
				else
				{
					importFileText = _orderItemsService.CreateOrderAsCommercialMall(sortedOrderItemsList);
					cartFilePath = _commercialService.GetCartFilePath();
					isMall = true;
				}

				// Any existing cart file is overwritten.
				File.WriteAllText(cartFilePath, importFileText);
				// Export quantities are summed per MLFB, so two items of MLFB X with 2 and 3 give
				// X:5.
				Dictionary<string, int> dictionary = sortedOrderItemsList.GroupBy(orderItem => orderItem.ArticleMlfb).ToDictionary(groupedItem => groupedItem.Key, groupedItem => groupedItem.Sum(item => item.ExportQuantity));
				// The flag tells the cart service whether the mall format or the CA01 format was
				// written.
				_commercialService.AddToCartOffline(cartFilePath, dictionary, isMall);
			}
			catch (Exception exception)
			{
				_logger.Error(exception, this);
			}
		}

		/// <summary>
		/// The merged list must hold one item per MLFB, because a duplicate makes ToDictionary
		/// throw ArgumentException. Nothing here is caught.
		/// </summary>
		public Dictionary<string, int> CreateOrderDictionary(IEnumerable<OrderItem> orderItems, int multiplier = 1, bool optimized = true)
		{
			List<OrderItem> orderItemsList = _orderItemsService.IntegrateOrderItems(orderItems.ToList(), multiplier, optimized);
			List<OrderItem> sortedOrderItemsList = _orderItemsService.SortOrderItemsByMlfb(orderItemsList).ToList();

			return sortedOrderItemsList.ToDictionary(key => key.ArticleMlfb, value => value.ExportQuantity);
		}

		/// <summary>
		/// Returns null in CA01 mode, when the generated text is empty and on any failure. The
		/// failure is logged through a logger resolved from the locator.
		/// </summary>
		public Stream CreateOrderAsCommercialMallStream(IEnumerable<OrderItem> orderItems, int multiplier = 1, bool optimized = true)
		{
			List<OrderItem> orderItemsList = _orderItemsService.IntegrateOrderItems(orderItems.ToList(), multiplier, optimized);
			List<OrderItem> sortedOrderItemsList = _orderItemsService.SortOrderItemsByMlfb(orderItemsList).ToList();
			try
			{
				string importFileText = null;
				if ("CA01" != _commercialService.GetCatalogMode())
				{
					importFileText = _orderItemsService.CreateOrderAsCommercialMall(sortedOrderItemsList);
				}
				return string.IsNullOrEmpty(importFileText) ? null : importFileText.ToStream();
			}
			catch (Exception exception)
			{
				ILogger logger = ServiceLocator.Current.GetInstance<ILogger>();
				if (logger != null)
				{
					logger.Error(exception, this);
				}
				return null;
			}
		}
	}
}
