/*
 * Holds the count limits for current distribution and single selectivity as constants.
 */
namespace Cyravex.Business.SelectionTool.Specific.PowerSupplies
{
    public struct Constants
    {
        public const int MaxCurrentDistributionCount = 99;
        public const int SelectivitySingleCount = 4;
    }
}
