/*
 * Exposes a settable flag for checking can-execute asynchronously.
 */
namespace Cyravex.Windows
{
    public interface ISupportsDelayedCanExecute
    {
        bool CheckExecuteAsync { get; set; }
    }
}
