using System;
using System.Data;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// The outcome of reading an excel file: the cells as array or as table, depending on the
    /// requested <see cref="Formats"/>, or the exception that stopped the read.
    /// </summary>
    public class ExcelResult
    {
        public ExcelResult(string[,] resultArray, DataTable resultTable)
        {
            ResultArray = resultArray;
            ResultTable = resultTable;
        }

        public ExcelResult(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public string[,] ResultArray { get; private set; }

        public DataTable ResultTable { get; private set; }
    }
}
