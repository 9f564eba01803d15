/*
 * Writes a DataTable as tab-separated text, either to a file that can then be opened or to a
 * stream. Both paths build a writer with one column per table column, reading each cell through
 * ItemArray, and then pass all rows to the CSV service.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Text;
using System.Windows;

using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Data;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Export
{
	public static class CsvOrderExport
	{
		/// <summary>
		/// Columns are separated by tabs, not commas.
		/// </summary>
		private const string CsvElementSeperator = "\t";

		/// <summary>
		/// Returns false when there is no service or when finishing or opening fails. Returns true
		/// only after the file is complete and, if requested, has been opened.
		/// </summary>
		public static bool CreateCvsFile(ICsvService csvService, DataTable dataTable, string fileName, bool openFile = true)
		{
			if (csvService == null)
			{
				return false;
			}

			// The locator is fetched up front so that both catch blocks can resolve services from
			// it.
			IServiceLocator serviceLocator = ServiceLocator.Current;
			CsvWriter<DataRow> csvContainer = GetBaseCsvContainer(csvService, dataTable, fileName);
			// Building the writer and writing the content happen outside the try, so their
			// exceptions reach the caller instead of being logged.
			csvService.WriteCsvFileContent(csvContainer, dataTable.Rows.ToList());

			try
			{
				// Encoding.Unicode writes UTF-16 little-endian.
				csvService.FinishCsvWriter(csvContainer, Encoding.Unicode);
				if (openFile)
				{
					// The file is opened only after the writer has finished, so the program that
					// opens it sees the full content.
					Process.Start(fileName);
				}

				return true;
			}
			catch (IOException ioException)
			{
				// On an I/O failure the waiting pop-up is stopped before the modal warning is
				// shown, and the error is then logged. Other exceptions are only logged.
				serviceLocator.GetInstance<IInfoWaitingPopUpService>().StopWaitingPopUp();
				var textService = serviceLocator.GetInstance<ITextAppComponent>();
				MessageBox.Show(textService.GetText("PDF.EXP.WarningText"), textService.GetText("PDF.EXP.WarningCap"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
				serviceLocator.GetInstance<ILogger>().Error(ioException, typeof(CsvOrderExport).FullName);
			}
			catch (Exception ex)
			{
				serviceLocator.GetInstance<ILogger>().Error(ex, typeof(CsvOrderExport).FullName);
			}

			return false;
		}

		/// <summary>
		/// Unlike the file variant, this throws when no service is given.
		/// </summary>
		public static Stream CreateCvsStream(ICsvService csvService, DataTable dataTable)
		{
			if (csvService == null)
			{
				throw new ArgumentNullException(nameof(csvService));
			}

			CsvWriter<DataRow> csvContainer = GetBaseCsvContainer(csvService, dataTable);
			return csvService.WriteCsvStream(csvContainer, dataTable.Rows.ToList());
		}

		/// <summary>
		/// The file name is null for the stream case.
		/// </summary>
		private static CsvWriter<DataRow> GetBaseCsvContainer(ICsvService csvService, DataTable dataTable, string fileName = null)
		{
			var csvContainer = csvService.CreateCsvWriter<DataRow>(fileName, true, CsvElementSeperator);
			int numColumns = dataTable.Columns.Count;
			for (int i = 0; i < numColumns; i++)
			{
				// The index is copied because a for-loop variable is shared by all iterations.
				// With three columns, lambdas that captured i would all read index 3 and fail.
				int index = i;
				// DBNull cells convert to an empty string.
				csvService.CreateCsvColumn(csvContainer, dataTable.Columns[i].ColumnName, x => x.ItemArray[index].ToString());
			}

			return csvContainer;
		}
	}
}
