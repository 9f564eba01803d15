/*
 * Profibus address defaults: valid addresses run from MinAddress to MaxAddress and are exposed as
 * a Range built once, plus the master's default address.
 */
using System;

namespace Cyravex.Business.SelectionTool.Specific.Profibus
{
    public struct DefaultValues
    {
        public const int MaxAddress = 125;
        public const int MinAddress = 1;

        public static Range<int> Range
        {
            get { return InternalRange; }
        }

        private static readonly Range<int> InternalRange = new Range<int>(MinAddress, MaxAddress);

        public struct Master
        {
            public const int Address = 2;
        }
    }
}
