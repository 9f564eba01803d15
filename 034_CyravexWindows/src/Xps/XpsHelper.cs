using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using Cyravex.ServiceLocation;

namespace Cyravex.Windows.Xps
{
    /// <summary>
    /// Helfer Methoden für XPS
    /// </summary>
    public static class XpsHelper
    {
        /// <summary>
        /// Umwandlung eines FlowDocuments(RichTextBox.Document) zu einem Stream (z.B. zum Drucken)
        /// </summary>
        /// <param name="flowDoc"></param>
        /// <param name="stream"></param>
        public static void ConvertFromFlowDocument(FlowDocument flowDoc, Stream stream)
        {
            // Create IOPackage file Package
            using (var package = Package.Open(stream,
                                              FileMode.Create,
                                              FileAccess.ReadWrite))
            {
                // Create XpsDocument.
                using (var xpsDoc = new XpsDocument(package, CompressionOption.Maximum))
                {
                    // The second argument turns off batch mode, so the paginator is serialized in
                    // one pass.
                    var xpsSerializationManager =
                        new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);

                    // The explicit cast is needed because FlowDocument implements this interface
                    // explicitly.
                    var paginator = ((IDocumentPaginatorSource)flowDoc).DocumentPaginator;

                    // Change the PageSize for the document to match the page size of the document.
                    paginator.PageSize = new System.Windows.Size(flowDoc.PageWidth, flowDoc.PageHeight);

                    xpsSerializationManager.SaveAsXaml(paginator);
                    // Commit has to run before the document and package are disposed, or the
                    // written package is incomplete.
                    xpsSerializationManager.Commit();
                }
            }

            // after the convert, reset the position to 0, so we can reuse the stream.
            stream.Position = 0;
        }

        /// <summary>
        /// XPS-Stream in XPS-Datei speichern
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="fileName">Dateiname</param>
        public static void SaveXpsStreamToFile(Stream stream, string fileName)
        {
            try
            {
                // Stream.Length must be supported, so the stream must be seekable, and the file is
                // read from its current position onward.
                var writeFileStream = File.Create(fileName, (int)stream.Length);

                var buffer = new byte[stream.Length];
                // A single Read may return fewer bytes than requested, and the return value is not
                // checked, so the rest of the buffer can remain zero.
                stream.Read(buffer, 0, buffer.Length);

                writeFileStream.Write(buffer, 0, buffer.Length);
                // On an exception the file stream is not closed here; errors are logged as a
                // warning and rethrown.
                writeFileStream.Close();
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Current.GetInstance<Logging.ILogger>().Warning(ex, ex);
                throw;
            }
        }
    }
}
