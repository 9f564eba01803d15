/*
 * Exposes one read-only integer count to any type that implements it.
 */
namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    public interface ICount
    {
        int Count { get; }
    }
}
