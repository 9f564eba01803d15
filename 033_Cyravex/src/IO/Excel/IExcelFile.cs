using System;
using System.Collections.Generic;

namespace Cyravex.IO.Excel
{
    /// <summary>
    ///  Defines an interface for a excel automation class.
    /// </summary>
    public interface IExcelFile
    {
        /// <summary>
        /// Occurs to indicate progress during <see cref="ReadFile"/>.
        /// <para>Argument 1: Number of read cells.</para>
        /// <para>Argument 2: Number of cells to read.</para>
        /// </summary>
        event Action<int, int> ReadCellCounterChanged;

        /// <summary>
        /// Occurs to indicate that the current <see cref="ReadExcelSettings"/> has finished.
        /// </summary>
        event Action<ExcelResult> ReadCompleted;

        /// <summary>
        /// Occurs to indicate progress during <see cref="Write"/>.
        /// <para>Argument 1: Type of read information.</para>
        /// <para>Argument 2: Number of written cells.</para>
        /// <para>Argument 3: Number of cells to write.</para>
        /// </summary>
        event Action<string, int, int> WriteCellCounterChanged;

        /// <summary>
        /// Occurs to indicate that this instance has complete the processing of <see cref="IExcelFile.Write"/>
        /// </summary>
        event Action<bool> WriteCompleted;

        /// <summary>
        /// Gets a collection containing the sheet names of an excel file if exists; otherwise empty.
        /// Based on <see cref="ReadExcelSettings.FilePath"/>.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetSheetNames(ReadExcelSettings settings);

        /// <summary>
        /// Reads asynchronously the content regarding settings. Notifies back by event <see cref="IExcelFile.ReadCompleted"/> or callback method if specified.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        void ReadFileAsync(ReadExcelSettings settings, Action<ExcelResult> callback);

        /// <summary>
        /// Reads the content of a file regarding the <see cref="WriteExcelSettings"/>.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        ExcelResult ReadFile(ReadExcelSettings settings);

        /// <summary>
        /// Writes the content of a file async if <see cref="WriteExcelSettings.Callback"/> is not set; otherwise synchronously.
        /// Notifies via event <see cref="IExcelFile.WriteCompleted"/> or via callback if specified.
        /// </summary>
        /// <param name="settings"></param>
        void Write(WriteExcelSettings settings);

		/// <summary>
		/// Writes asynchronously the content of a file which regards to excel style settings.
		/// </summary>
		/// <param name="writeExcelSettings"></param>
		/// <param name="callback"></param>
		void WriteMigratedDataToFile(WriteExcelSettings writeExcelSettings, Action<bool> callback);
    }
}
