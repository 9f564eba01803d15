/*
 * Turns a sequence of objects into delimiter-separated text, where each registered column pairs a
 * header name with a function that renders one field of an item. WriteToStream writes an optional
 * header line and then one line per non-null item, quoting fields that need it. WriteToString runs
 * the same path into memory and keeps the result. Close writes that kept string to the file given
 * at construction. The expected order is therefore AddColumn calls, then WriteToString, then
 * Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Cyravex.IO
{
    /// <summary>
    /// Pairs a header name with the function that renders one item's field; both must be non-null.
    /// </summary>
    public class CsvWriterColumn<T>
    {
        public string Name { get; private set; }

        public Func<T, string> Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriterColumn{T}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The values.</param>
        public CsvWriterColumn(string name, Func<T, string> value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (value == null)
                throw new ArgumentNullException("value");

            Name = name;
            Value = value;
        }
    }

    public class CsvWriter<T>
    {
        private readonly string _fileName;
        private readonly List<CsvWriterColumn<T>> _columns = new List<CsvWriterColumn<T>>();
        /// <summary>
        /// Set only by WriteToString and null until then; Close writes it, so output from
        /// WriteToStream alone never reaches the file.
        /// </summary>
        private string _csvContent;

        /// <summary>
        /// Placed between fields and also tested by the quoting rule, so any value containing it is
        /// quoted; only the second constructor can change it.
        /// </summary>
        public readonly string CsvElementSeperator = ";";
        /// <summary>
        /// Ends every line, the last one included.
        /// </summary>
        public readonly string CsvLineSeperator = "\r\n";

        /// <summary>
        /// Gets the columns.
        /// </summary>
        public IEnumerable<CsvWriterColumn<T>> Columns { get { return _columns; } }

        /// <summary>
        /// Gets or sets a value indicating whether [with header].
        /// </summary>
        public bool WithHeader { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [quote all].
        /// </summary>
        public bool QuoteAll { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter{T}"/> class.
        /// </summary>
        /// <param name="filename">
        /// The filename which will be used to write the CSV file.
        /// </param>
        public CsvWriter(string filename)
        {
            _fileName = filename;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter{T}"/> class.
        /// </summary>
        /// <param name="filename">
        /// The filename which will be used to write the CSV file.
        /// </param>
        /// <param name="csvElementSeperator">
        /// The string to use to separate adjacent elements in the CSV file.
        /// Defaults to a semicolon when not set.
        /// </param>
        public CsvWriter(string filename, string csvElementSeperator)
        {
            _fileName = filename;
            // Replaces the semicolon default, e.g. "," turns a row into a,b.
            CsvElementSeperator = csvElementSeperator;
        }

        /// <summary>
        /// Adds a new column.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public void AddColumn(string name,  Func<T, string> value)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (value == null)
                throw new ArgumentNullException("value");
            // Names are compared with ordinal, case-sensitive equality, so Id and id may coexist.
            if (_columns.Any(column => column.Name == name))
                throw new Exception("Column with same name already added.");

            // Insertion order fixes the field order in both the header and the rows.
            _columns.Add(new CsvWriterColumn<T>(name, value));
        }

        /// <summary>
        /// Writes to string.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>The CSV content string.</returns>
        public string WriteToString(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            
            var stream = new StringWriter();
            WriteToStream(stream, items);

            // Each call replaces the cached content that Close will write.
            return _csvContent = stream.ToString();
        }

        /// <summary>
        /// Writes to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="items">The items.</param>
        public void WriteToStream(TextWriter stream, IEnumerable<T> items)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (items == null)
                throw new ArgumentNullException("items");


            // The header is written on every call, even for an empty sequence, which then yields a
            // single header line.
            if (WithHeader)
                WriteHeader(stream);

            foreach (var item in items)
                WriteRow(stream, item);
        }

        /// <summary>
        /// Writes the header.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void WriteHeader(TextWriter stream)
        {
            // isFirst puts separators only between fields, so columns A, B, C give A;B;C with no
            // trailing separator.
            var isFirst = true;
            foreach (var column in _columns)
            {
                if (isFirst)
                    isFirst = false;
                else
                    stream.Write(CsvElementSeperator);

                WriteValue(stream, column.Name);
            }
            stream.Write(CsvLineSeperator);
        }

        /// <summary>
        /// Writes the row.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="item">The item.</param>
        private void WriteRow(TextWriter stream, T item)
        {
            // Null items produce no line at all, not an empty one.
            if (item == null)
                return;

            var isFirst = true;
            foreach (var column in _columns)
            {
                if (isFirst)
                    isFirst = false;
                else
                    stream.Write(CsvElementSeperator);

                // Each column's delegate runs once per item; an exception from it stops writing
                // and leaves a partial line in the stream.
                WriteValue(stream, column.Value(item));
            }
            stream.Write(CsvLineSeperator);
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="value">The value.</param>
        private void WriteValue(TextWriter stream, string value)
        {
            // A null field writes nothing, leaving an empty slot such as a;;c.
            if (value == null)
                return;

            // According to RFC 4180
            if(QuoteAll || ContainsAny(value, "\"", CsvElementSeperator, "\n", "\r", "\n\r"))
            {
                // Quoted fields double each inner quote: He said "hi" becomes "He said ""hi""".
                stream.Write("\"");
                stream.Write(value.Replace("\"", "\"\""));
                stream.Write("\"");
            }
            else
                stream.Write(value);
        }

        private static bool ContainsAny(string value, params string[] characters)
        {
            // Ordinal search: true as soon as any of the given strings occurs in value.
            return characters.Any(character => value.IndexOf(character, StringComparison.Ordinal) != -1);
        }

        /// <summary>
        /// Closes the writer.
        /// </summary>
        /// <returns>True if some data was written, otherwise false.</returns>
        public bool Close()
        {
            // Encoding.Unicode is UTF-16.
            return Close(Encoding.Unicode);
        }

        /// <summary>
        /// Closes the writer.
        /// </summary>
        /// <param name="encoding">The encoding.</param>
        /// <returns>True if some data was written, otherwise false.</returns>
        public bool Close(Encoding encoding)
        {
            if (encoding == null)
                throw new ArgumentNullException("encoding");

            // The cache is not cleared, so calling Close again rewrites the same content;
            // File.WriteAllText replaces any existing file.
            if (_csvContent != null)
            {
                File.WriteAllText(_fileName, _csvContent, encoding);
                
                return true;
            }

            return false;
        }
    }
}
