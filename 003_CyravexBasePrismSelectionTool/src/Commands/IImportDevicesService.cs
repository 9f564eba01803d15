namespace Cyravex.Base.Prism.SelectionTool.Commands
{
    /// <summary>
    /// Service for running the import of devices
    /// </summary>
    public interface IImportDevicesService
    {
        /// <summary>
        /// Returns true if the import of devices can be executed
        /// </summary>
        /// <returns></returns>
        bool CanExecute();

        /// <summary>
        /// Executes the import
        /// </summary>
        void Execute();
    }
}
