/*
 * Four rule kinds, numbered 0 to 3 in declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum RuleTypes
    {
        Error,
        Info,
        Warning,
        Auto
    }
}
