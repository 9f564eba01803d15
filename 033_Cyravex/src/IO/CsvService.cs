/*
 * Thin facade that creates CSV readers and writers and forwards reading, writing, column setup and
 * closing to them. When no separator is given, both factories fall back to the current culture's
 * list separator rather than a fixed character.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Cyravex.Text;

namespace Cyravex.IO
{
    public class CsvService : ICsvService
    {
        /// <summary>
        /// This is read once, when the type is first initialized. Later changes to the current
        /// culture are not picked up.
        /// </summary>
        private static readonly string CsvElementSeperator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        public DataTable ReadCsvFileContent(CsvReader csvReader)
        {
            return csvReader.GetCsvContent();
        }

        public CsvWriter<TItem> CreateCsvWriter<TItem>(string fileName, bool withHeader, string csvElementSeperator = null)
        {
            if (string.IsNullOrEmpty(csvElementSeperator))
            {
                csvElementSeperator = CsvElementSeperator;
            }

            if (!withHeader)
            {
                return new CsvWriter<TItem>(fileName, csvElementSeperator);
            }

            return new CsvWriter<TItem>(fileName, csvElementSeperator)
            {
                WithHeader = true
            };
        }

        public void WriteCsvFileContent<TItem>(CsvWriter<TItem> csvWriter, IEnumerable<TItem> items)
        {
            csvWriter.WriteToString(items);
        }

        /// <summary>
        /// Callers must handle null. It is returned both for a null writer and when WriteToString
        /// yields null or empty text.
        /// </summary>
        public Stream WriteCsvStream<TItem>(CsvWriter<TItem> csvWriter, IEnumerable<TItem> items)
        {
            if (csvWriter == null)
            {
                return null;
            }

            string content = csvWriter.WriteToString(items);
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            return content.ToStream();
        }

        public void FinishCsvWriter<TItem>(CsvWriter<TItem> csvWriter, Encoding encoding)
        {
            csvWriter.Close(encoding);
        }

        public void CreateCsvColumn<TItem>(CsvWriter<TItem> csvWriter, string headerText, Func<TItem, string> func)
        {
            csvWriter.AddColumn(headerText, func);
        }

        public CsvReader CreateCsvReader(string fileName, bool withHeader, string csvElementSeperator = null)
        {
            // This parse always runs, even when an explicit separator is passed. It throws
            // FormatException if the culture's list separator is longer than one character.
            var seperator = char.Parse(CsvElementSeperator);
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
