/*
 * Four selection modes, single or multi, each with a count variant, numbered 0 to 3.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum SelectionModes
    {
        Single,
        Multi,
        SingleCount,
        MultiCount
    }
}
