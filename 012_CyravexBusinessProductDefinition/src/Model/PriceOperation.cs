/*
 * Three price operations, numbered 0 to 2 by declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum PriceOperation
    {
        AddPrice,
        SubtractPrice,
        Add
    }
}
