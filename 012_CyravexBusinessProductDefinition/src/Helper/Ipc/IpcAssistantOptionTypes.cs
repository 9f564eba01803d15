namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    /// <summary>
    /// Kind of value an IPC assistant option takes.
    /// </summary>
    public enum IpcAssistantOptionTypes
    {
        Number,
        NumberList,
        TextList
    }
}
