/*
 * Edge aggregation kinds as uint values: Composite 0, Shared 1, and All with every bit set.
 */
namespace Cyravex.Graph
{
    public enum AggregationType : uint
    {
        Composite = 0x0,

        Shared = 0x1,

        All = 0xFFFFFFFF
    }
}
