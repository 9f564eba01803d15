using Cyravex.Structures;

namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// interface for Service for structured context officer providing the latest structured context
    /// </summary>
    public interface IStructuredContextService
    {
        /// <summary>
        /// returns the current structured context container
        /// </summary>
        StructuredContextContainer StructuredContextContainer { get; }
    }
}
