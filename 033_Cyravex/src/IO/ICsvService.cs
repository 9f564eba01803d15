/*
 * Declares CSV reading and writing over CsvReader and CsvWriter: a writer is created, given
 * columns, fed items to a file or a stream, then finished with an encoding.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Cyravex.IO
{
	public interface ICsvService
	{
		#region CSV

		/// <summary>
		/// Each column pairs a header text with a function that gives an item's cell string.
		/// </summary>
		void CreateCsvColumn<TItem>(CsvWriter<TItem> csvWriter, string headerText, Func<TItem, string> func);

		CsvReader CreateCsvReader(string fileName, bool withHeader, string csvElementSeperator = null);

		CsvWriter<TItem> CreateCsvWriter<TItem>(string fileName, bool withHeader, string csvElementSeperator = null);

		void FinishCsvWriter<TItem>(CsvWriter<TItem> csvWriter, Encoding encoding);

		void WriteCsvFileContent<TItem>(CsvWriter<TItem> csvWriter, IEnumerable<TItem> items);

		System.IO.Stream WriteCsvStream<TItem>(CsvWriter<TItem> csvWriter, IEnumerable<TItem> items);

		#endregion
	}
}
