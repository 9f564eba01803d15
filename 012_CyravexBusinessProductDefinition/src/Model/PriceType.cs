/*
 * Four price type codes, numbered 0 to 3 by declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum PriceType
    {
        LN,
        L,
        E,
        Other
    }
}
