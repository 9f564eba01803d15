/*
 * String comparer that puts the 3RT2 prefix before 3RT1 and the 3RB3 prefix before 3RB2. Every
 * other pair falls back to ordinal ordering, so "3RT2..." sorts ahead of "3RT1..." even though
 * ordinal comparison would reverse them.
 */
using System;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    internal class SiriusMlfbComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x.StartsWith("3RT1"))
            {
                if (y.StartsWith("3RT2"))
                {
                    return 1;
                }
            }

            if (x.StartsWith("3RT2"))
            {
                if (y.StartsWith("3RT1"))
                {
                    return -1;
                }
            }

            if (x.StartsWith("3RB2"))
            {
                if (y.StartsWith("3RB3"))
                {
                    return 1;
                }
            }

            if (x.StartsWith("3RB3"))
            {
                if (y.StartsWith("3RB2"))
                {
                    return -1;
                }
            }

            // Also reached when both strings share one of these prefixes, such as two 3RT1 values.
            return string.CompareOrdinal(x, y);
        }
    }
}
