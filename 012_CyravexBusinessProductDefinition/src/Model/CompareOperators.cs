namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Operators of a condition expression.
    /// </summary>
    public enum CompareOperators
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        IsNull,
        IsNotNull,
        PropertyValue
    }
}
