/*
 * Supplies a fixed list of property key names through a static iterator, so callers can enumerate
 * the same keys in the same order each time.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Platform.File
{
    public class PropertiesBlackList
    {
        /// <summary>
        /// Each enumeration restarts the iterator and yields these ten keys in order; nothing is
        /// cached between calls.
        /// </summary>
        public static IEnumerable<string> PropertyKeys
        {
            get
            {
                yield return @"CreationTime";
                yield return @"DeviceTypeId";
                yield return @"Id";
                yield return @"LastWriteTime";
                yield return @"Mlfb";
                yield return @"NetworkingPlacement";
                yield return @"NetworkingPositionX";
                yield return @"NetworkingPositionY";
                yield return @"NetworkingPositionZ";
                yield return @"NetworkingVisibility";
            }
        }
    }
}
