using System;
using System.Collections.Generic;
using System.Text;

namespace Cyravex.Text
{
    /// <summary>
    /// A helper class which merges and splits multiple strings
    /// </summary>
    public class MultiValueStringHelper
    {
        /// <summary>
        /// Merges an enumerable of strings into one string using a default seperator
        /// </summary>
        /// <param name="subStrings">The enumerable of strings</param>
        /// <returns>The merged string</returns>
        public static string Merge(IEnumerable<string> subStrings)
        {
            // Uses "#-;-#", which MultiValueStringToList splits on again.
            return Merge(subStrings, StringExtensions.ValueSeperator);
        }

        /// <summary>
        /// Merges an enumerable of strings into one string using the seperator
        /// </summary>
        /// <param name="subStrings">The eneumerable of strings</param>
        /// <param name="separator">The seperator</param>
        /// <returns>The merged string</returns>
        public static string Merge(IEnumerable<string> subStrings, string separator)
        {
            if (subStrings == null)
            {
                throw new ArgumentNullException("subStrings");
            }

            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }

            var counter = 0;
            var s = new StringBuilder();
            foreach (var str in subStrings)
            {
                // The separator goes only between items. An empty input gives an empty string, and
                // null items add nothing.
                if (counter++ == 0)
                {
                    s.Append(str);
                }
                else
                {
                    s.Append(separator);
                    s.Append(str);
                }
            }

            return s.ToString();
        }
    }
}
