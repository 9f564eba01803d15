namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// enum with the defined print formats for SGA
    /// </summary>
    public enum PrintFormats
    {
        /// <summary>
        /// pdf format
        /// </summary>
        Pdf,
        /// <summary>
        /// stream wich can be shown in the preview or the portal
        /// </summary>
        PdfStream,
        /// <summary>
        /// print to printer
        /// </summary>
        Printer,
        /// <summary>
        /// xps format
        /// </summary>
        Xps,
        /// <summary>
        /// doc-format
        /// </summary>
        Docx,
        /// <summary>
        /// file exported for further use, written like pdf
        /// </summary>
        Export,
        /// <summary>
        /// excel format, written like pdf
        /// </summary>
        Excel,
        /// <summary>
        /// written into the target stream of the print options
        /// </summary>
        Stream,
        /// <summary>
        /// file only for printing, opened once it is written
        /// </summary>
        PrintOnly,
        /// <summary>
        /// print to printer, as Printer
        /// </summary>
        Print,
        /// <summary>
        /// xml paper format, written as Xps
        /// </summary>
        Xml,
        /// <summary>
        /// json format
        /// </summary>
        Json,
        /// <summary>
        /// electronical print, printed as Print
        /// </summary>
        Electronical,
    }
}
