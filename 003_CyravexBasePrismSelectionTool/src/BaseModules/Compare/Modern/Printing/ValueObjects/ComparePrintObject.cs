using System.Data;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing.ValueObjects
{
    /// <summary>
    /// Content of the compare report: a header over the compared table.
    /// </summary>
    public class ComparePrintObject
    {
        public ComparePrintObject(string header, DataTable table)
        {
            Header = header;
            Table = new PrintDataTable(table);
        }

        public string Header { get; private set; }

        public PrintDataTable Table { get; private set; }
    }
}
