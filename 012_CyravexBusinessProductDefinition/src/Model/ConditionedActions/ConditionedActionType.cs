namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>
    /// Kind of a conditioned action; Default for all not generated for an IPC.
    /// </summary>
    public enum ConditionedActionType
    {
        Default,
        IpcMlfbSetter,
        IpcInvalidMlfb
    }
}
