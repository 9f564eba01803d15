/*
 * Loads a delimited file into a DataTable whose column count comes from the first line's field
 * count. GetCsvContent splits every line on the separator character. GetCsvContentFromCsvParser
 * passes the text to CsvParser so that quoted fields are handled. CreateCsvReader builds a reader
 * from a separator string and defaults to a semicolon.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Cyravex.IO
{
    /// <summary>
    /// Reads a delimited file into a DataTable whose columns are named after the first line, or
    /// get default names (Column1, Column2...) when WithHeader is false.
    /// </summary>
    public class CsvReader
    {
        /// <summary>
        /// This is set from the static default before any constructor body runs. Only the
        /// constructor that takes a separator replaces it.
        /// </summary>
        public readonly char CsvElementSeperator = DefaultCsvElementSeperator;
        /// <summary>
        /// Used only to put the first line back in front of the remaining text before parsing.
        /// </summary>
        public readonly string CsvLineSeperator = "\r\n";
        private readonly List<string> _columns = new List<string>();
        private readonly string _fileName;

        public IEnumerable<string> Columns { get { return _columns; } }

        public bool QuoteAll { get; set; }
        private static readonly char DefaultCsvElementSeperator = char.Parse(";");
        public bool WithHeader { get; set; }

        public CsvReader()
        {
        }

        public CsvReader(string filename)
        {
            _fileName = filename;
        }

        /// <summary>
        /// Sets both the file and the separator. The parameterless and file-only constructors keep
        /// the default separator.
        /// </summary>
        public CsvReader(string filename, char csvElementSeperator)
        {
            _fileName = filename;
            CsvElementSeperator = csvElementSeperator;
        }

        /// <summary>
        /// Splits each line on the separator with no quote handling. Rows whose value count differs
        /// from the first line are skipped without notice. The reader is disposed when the method
        /// returns.
        /// </summary>
        public DataTable GetCsvContent()
        {
            using (var streamReader = new StreamReader(_fileName))
            {

            var table = new DataTable();

            string firstLine = streamReader.ReadLine();
            
            if (firstLine == null)
            {
                return table;
            }

            // The first line fixes the number of columns even when WithHeader is false and that
            // line is data.
            foreach (string item in firstLine.Split(new[] { CsvElementSeperator }))
            {
                table.Columns.Add(WithHeader ? item : null);
            }

            if (!WithHeader)
            {
                // Without a header, the first line is both the column template and the first data
                // row.
                table.Rows.Add(firstLine.Split(new[] { CsvElementSeperator }));
            }

            while (!streamReader.EndOfStream)
            {
                string currentLine = streamReader.ReadLine();

                if (currentLine == null)
                {
                    continue;
                }

                // With ';' and a first line "a;b;c", the line "1;2" splits into 2 values, which is
                // not 3, so it is dropped.
                object[] rows = currentLine.Split(new[] { CsvElementSeperator })
                    .ToArray();

                if (rows.Length != table.Columns.Count)
                {
                    continue;
                }

                table.Rows.Add(rows);
            }
            return table;
            }
        }

        public DataTable GetCsvContentFromCsvParser()
        {
            using (var streamReader = new StreamReader(_fileName))
            {

            var table = new DataTable();

            string firstLine = streamReader.ReadLine();

            if (firstLine == null)
            {
                return table;
            }

            // Columns come from a plain split that ignores quotes. A quoted header containing the
            // separator therefore yields more columns than the parser yields fields.
            foreach (string item in firstLine.Split(new[] { CsvElementSeperator }))
            {
                table.Columns.Add(WithHeader ? item : null);
            }

            // The CsvParser constructor throws ArgumentException if the separator is the double
            // quote character.
            var csvParser = new CsvParser(CsvElementSeperator);
            // Without a header the first line is parsed again as a data row.
            string[][] rows = csvParser.Parse(WithHeader ? (TextReader)streamReader : new StringReader(firstLine + CsvLineSeperator + streamReader.ReadToEnd()));
            // Unlike GetCsvContent, row lengths are not checked here. A row with more fields than
            // columns makes Rows.Add throw, and a shorter row leaves its remaining cells unset.
            foreach (object[] row in rows)
            {
                table.Rows.Add(row);
            }

            return table;
            }
        }

        /// <summary>
        /// char.Parse accepts exactly one character. "," works, but ", " or "\t\t" throws
        /// FormatException.
        /// </summary>
        public static CsvReader CreateCsvReader(string fileName, bool withHeader, string csvElementSeperator = null)
        {
            var seperator = DefaultCsvElementSeperator;
            if (!string.IsNullOrEmpty(csvElementSeperator))
            {
                seperator = char.Parse(csvElementSeperator);
            }

            if (!withHeader)
            {
                return new CsvReader(fileName, seperator);
            }

            return new CsvReader(fileName, seperator)
            {
                WithHeader = true
            };
        }
    }
}
