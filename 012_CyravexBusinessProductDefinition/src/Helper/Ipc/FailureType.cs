/*
 * Enumerates the reasons an IPC search can fail; None is listed first, so it is the enum's zero
 * default value.
 */
namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    /// <summary>
    /// Reason an IPC search failed.
    /// </summary>
    public enum FailureType
    {
        None,
        InvalidMlfb,
        InputTooLong,
        InvalidConfiguration,
        IpcDefinitionDoesNotExist,
        IpcDefinitionFailedToLoad,
        NonConfigurableAtIndex,
        OptionDoesNotExist
    }
}
