using System;

namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// interface for printer document, which can be used to print or save documents.
    /// </summary>
    public interface IPrintDocument
    {
        /// <summary>
        /// Adds content to the print document.
        /// </summary>
        void AddContent(PrintContent printContent);
        /// <summary>
        /// Prints the print document to the printer. 
        /// Depending on the settings of the printer a dialog to select a printer will be displayed or not.
        /// </summary>
        void ToPrinter();
        /// <summary>
        /// Creates a xps stream document.
        /// </summary>
        void ToStream();
        /// <summary>
        /// Created a file of the print document. Depending on the settings of the printer a save dialog will be displayed or not.
        /// </summary>
        void ToFile();
        /// <summary>
        /// event, which is fired when the print content is changed. The name of the print content is passed to the event.
        /// </summary>
        event Action<string> PrintContentChanged;
        /// <summary>
        /// event, which is fired when the print content is changing. The name of the print content is passed to the event.
        /// </summary>
        event Action<string> PrintContentChanging;
    }
}
