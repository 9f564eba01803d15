namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>
    /// Side of an expression an operand stands on.
    /// </summary>
    public enum OperandPositions
    {
        Left,
        Right
    }
}
