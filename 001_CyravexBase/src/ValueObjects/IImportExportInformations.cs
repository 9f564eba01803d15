/*
 * A disposable bundle of an export stream, an imported solution graph and header text for a
 * writer.
 */
using System;
using System.IO;

using Cyravex.Business.SelectionTool.Model;


namespace Cyravex.Base.ValueObjects
{
    public interface IImportExportInformations : IDisposable
    {
        Stream ExportStream { get; }

        ISolutionGraph ImportGraph { get; }

        string WriterHeaderInfo { get; }
    }
}
