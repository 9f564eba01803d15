using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
    /// <summary>
    /// Command handlers for hardware configuration import and export, and for device validation.
    /// Each CanExecute method guards the Execute method of the same name. The validation pair comes
    /// in two variants, foreground and background, both taking the identifiable to check.
    /// </summary>
    public interface IBusinessCommandContext
    {
        /// <summary>
        /// Checks if import of hardware configuration is possible.
        /// </summary>
        /// <returns>True if project changes can be imported.</returns>
        bool OnHwConfigImportCanExecute();

        /// <summary>
        /// Executes import of hardware configuration.
        /// </summary>
        void OnHwConfigImportExecute();

        /// <summary>
        /// Checks if export of hardware configuration is possible.
        /// </summary>
        /// <param name="identifiable"></param>
        /// <returns>True if project changes can be exported.</returns>
        bool OnHwConfigExportCanExecute(Identifiable identifiable);

        /// <summary>
        /// Executes export of hardware changes.
        /// </summary>
        /// <param name="identifiable"></param>
        void OnHwConfigExportExecute(Identifiable identifiable);

        /// <summary>
        /// Checks if the Validation command can be executed.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        bool OnValidateCommandCanExecute(Identifiable identifiable);

        /// <summary>
        /// Starts the device validation and reports wrong devices.
        /// </summary>
        /// <param name="identifiable"></param>
        void OnValidateCommandExecute(Identifiable identifiable);

        /// <summary>
        /// Checks if the Validation command can be executed.
        /// </summary>
        /// <returns>True if valid, otherwise false.</returns>
        bool OnValidateInBackgroundCommandCanExecute(Identifiable identifiable);

        /// <summary>
        /// Starts the device validation and reports wrong devices.
        /// </summary>
        /// <param name="identifiable"></param>
        void OnValidateInBackgroundCommandExecute(Identifiable identifiable);
    }
}
