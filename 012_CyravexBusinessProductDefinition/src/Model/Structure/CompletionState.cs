namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    /// Whether an option or group still needs input.
    /// </summary>
    public enum CompletionState
    {
        complete,
        incomplete
    }
}
