/*
 * Holds a fixed lookup table that pairs one slot key with another, keyed by exact, case-sensitive
 * string match.
 */
#region

using System.Collections.Generic;

#endregion

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    internal static class SlotDependencies
    {
        /// <summary>
        /// Only the field reference is readonly, so entries can still be added or changed at run
        /// time. The indexer throws KeyNotFoundException for a key that is missing, while
        /// TryGetValue reports it without throwing.
        /// </summary>
        public static readonly Dictionary<string, string> Table = new Dictionary<string, string>
                                                                  {
                                                                      { "3RT1_8", "3RT1_4" },
                                                                      { "3RT1_8a", "3RT1_4a" },
                                                                      { "3RT1_8b", "3RT1_4b" },
                                                                      { "3RT1_8c", "3RT1_4c" },
                                                                      { "3RT1_9", "3RT1_5" },
                                                                      { "3RT1_9a", "3RT1_5a" },
                                                                      { "3RT1_9b", "3RT1_5b" },
                                                                      { "3RT1_9c", "3RT1_5c" }
                                                                  };
    }
}
