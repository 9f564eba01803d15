/*
 * Extends a Prism module with a read-only flag telling whether it is active.
 */
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.Windows.Prism
{
    public interface IActivatableModule : IModule
    {
        bool Active { get; }
    }
}
