/*
 * Wraps a DataTable for printing with two display flags, column headers and grid lines, which the
 * constructor turns on. The table cannot be replaced after construction.
 */
using System.Data;

namespace Cyravex.Base.SelectionTool.Printing.ValueObjects
{
    public class PrintDataTable
    {
        #region Constructor

        public PrintDataTable(DataTable table)
        {
            Table = table;
            ShowColumnHeaders = true;
            ShowGridLines = true;
        }

        #endregion

        #region Properties

        public bool ShowColumnHeaders { get; set; }
        public bool ShowGridLines { get; set; }
        public DataTable Table { get; private set; }

        #endregion
    }
}
