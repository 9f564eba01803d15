namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// interface for printing services.
    /// </summary>
    public interface IPrintingService
    {
        /// <summary>
        /// Returns the instance of the print manager.
        /// </summary>
        IPrintManager Manager { get; }
    }
}
