namespace Cyravex.Base.Prism.SelectionTool.Commands
{
    /// <summary>
    /// Handlers for clipboard XML export and import of the device list. Export is possible only
    /// when the list is not empty. Import is possible only when the clipboard text is XML.
    /// </summary>
    public interface IImportExportCommandContext
    {
        /// <summary>
        /// Checks if export of device list (clipboard, xml) is possible.
        /// </summary>
        /// <returns>True if device list is not empty.</returns>
        bool OnXmlExportCanExecute();

        /// <summary>
        /// Export deviceViewmodel list to XML and copies it to the system clipboard.
        /// </summary>
        void OnXmlExportExecute();

        /// <summary>
        /// Checks if import into the device list (clipboard, xml) is possible.
        /// </summary>
        /// <returns>True if clipboard text is xml.</returns>
        bool OnXmlImportCanExecute();

        /// <summary>
        /// Imports the xml devicelist from the system clipboard.
        /// </summary>
        void OnXmlImportExecute();
    }
}
