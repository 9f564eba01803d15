namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Operators joining the conditions of a logical operator.
    /// </summary>
    public enum LogicalOperators
    {
        And,
        Or,
        Not,
        Nand,
        Nor,
        Select
    }
}
