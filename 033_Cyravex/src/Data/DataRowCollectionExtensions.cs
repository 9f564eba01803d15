namespace Cyravex.Data
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Reads the rows of a table as a typed list.
    /// </summary>
    public static class DataRowCollectionExtensions
    {
        /// <summary>
        /// Returns the rows in table order.
        /// </summary>
        public static List<DataRow> ToList(this DataRowCollection rows)
        {
            return rows.Cast<DataRow>().ToList();
        }
    }
}
