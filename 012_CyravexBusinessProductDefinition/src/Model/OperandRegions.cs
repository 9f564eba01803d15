namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Region whose variables an operand reads.
    /// </summary>
    public enum OperandRegions
    {
        ProductType
    }
}
