/*
 * Computes how many selectivity modules cover a given number of current distributions, rounding
 * up.
 */
using System;

namespace Cyravex.Business.SelectionTool.Specific.PowerSupplies
{
    public static class Helper
    {
        public static int CalculateRequiredSelectivityModuleCount(int currentDistributionCount = Constants.MaxCurrentDistributionCount)
        {
            // Ceiling division: 10 with 4 per module gives 2 remainder 2, so 3 modules.
            var quotient = Math.DivRem(currentDistributionCount, Constants.SelectivitySingleCount, out var remainder);
            return remainder == 0 ? quotient : quotient + 1;
        }
    }
}
