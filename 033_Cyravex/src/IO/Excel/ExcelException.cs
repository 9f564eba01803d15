using System;

namespace Cyravex.IO.Excel
{
    /// <summary>
    /// Thrown when an excel file cannot be read or written; the cause is the inner exception.
    /// </summary>
    public class ExcelException : Exception
    {
        public ExcelException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
