/*
 * Checks that two attribute sets hold the same name/value pairs in any order: the counts must
 * match, and each attribute in the first set needs a twin in the second.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Xml.Linq
{
    public static class XAttributeHelper
    {
        public static bool AreEqual(IEnumerable<XAttribute> attributes1, IEnumerable<XAttribute> attributes2)
        {
            // Example: a=1,b=2 against b=2,a=1 gives true; a=1 against a=2 gives false.
            var attributes1List = attributes1.ToList();
            var attributes2List = attributes2.ToList();

            if (attributes1List.Count != attributes2List.Count)
            {
                return false;
            }

            if (attributes1List.Any(attribute => attributes2List.All(a => (a.Name != attribute.Name) || (a.Value != attribute.Value))))
            {
                return false;
            }

            return true;
        }
    }
}
