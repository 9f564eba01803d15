/*
 * Defines how order items are turned into export output. Flat item lists become a commercial mall
 * order, written out or returned as a stream or a dictionary from string to int. Items grouped
 * under string keys become a CSV file, a CSV stream or a data table.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.Export
{
    public interface IOrderExportService
    {
        #region public methods

        /// <summary>
        /// The mall forms share the defaults multiplier 1 and optimized true.
        /// </summary>
        void CreateOrderAsCommercialMall(IEnumerable<OrderItem> orderItems, int multiplier = 1,
            bool optimized = true);

        Stream CreateOrderAsCommercialMallStream(IEnumerable<OrderItem> orderItems, int multiplier = 1,
            bool optimized = true);

        Dictionary<string, int> CreateOrderDictionary(IEnumerable<OrderItem> orderItems, int multiplier = 1,
            bool optimized = true);

        /// <summary>
        /// The CSV and table forms take items already grouped as key and list pairs, plus a
        /// grouping string. Only the file form can also open the result, which it does by default.
        /// </summary>
        void CreateOrderAsCsvFile(List<KeyValuePair<string, List<OrderItem>>> orderItems, string fileName,
            string grouping,
            bool openFile = true);

        Stream CreateOrderAsCsvStream(List<KeyValuePair<string, List<OrderItem>>> orderItems, string grouping);

        DataTable CreateOrderAsDataTable(List<KeyValuePair<string, List<OrderItem>>> orderItems, string grouping);

        #endregion
    }
}
