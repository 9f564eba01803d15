/*
 * Holds mutable state about the open document: paths, name, version, load-time flags, and the
 * loaded and converted solution graphs. Only two members do more than store values: the TIA path,
 * which raises a change event on each set, and the context container, which is created on first
 * read and disposed when replaced.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Structures;
using System;

namespace Cyravex.Base.SelectionTool
{
    public class FileProperties
    {
        private string _activTiaFilePath = string.Empty;
        private StructuredContextContainer _structuredContextContainer;
        public event Action<string, string> ActivTiaFilePathChanged;

        public string ActivTiaFilePath
        {
            get { return _activTiaFilePath; }
            set
            {
                // The old value is saved before the field is overwritten, so handlers receive the
                // new path first and the old path second. The event fires even when the value does
                // not change.
                var tempPath = _activTiaFilePath;
                _activTiaFilePath = value;

                ActivTiaFilePathChanged?.Invoke(_activTiaFilePath, tempPath);
            }
        }

        public ISolutionGraph ConvertedGraph { get; set; }

        public string FileName { get; set; }

        [Obsolete("I want to never be used again!")]
        public bool FileOpened { get; set; }

        public bool FileSimaticSelectionToolOpened { get; set; }

        public string FileVersion { get; set; }

        public bool FileVersionConvertedOrRepaired { get; set; }

        public ISolutionGraph LoadedGraph { get; set; }

        public bool MlfbConvertedOnFileLoad { get; set; }

        [Obsolete("I want to never be used again!")]
        public bool SstDocumentLoaded { get; set; }

        public string TiaFileDirectory { get; set; } = string.Empty;

        public StructuredContextContainer StructuredContextContainer
        {
            get
            {
                return _structuredContextContainer ?? (_structuredContextContainer = new StructuredContextFactory().CreateStructuredContextContainer());
            }
            set
            {
                // The previous container is disposed before the new one is stored. Storing null
                // makes the next read create a fresh container.
                _structuredContextContainer?.Dispose();
                _structuredContextContainer = value;
            }
        }

        public bool FileCloseCancelled { get; set; }
    }
}
