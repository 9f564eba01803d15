using System.Linq;
using System.Net;

namespace Cyravex.Net
{
    /// <summary>
    /// Writes an IP address byte by byte in a given format.
    /// </summary>
    public static class IpAddressExtension
    {
        /// <summary>
        /// Formats every byte of the address with <paramref name="format"/> and joins them without separator, e.g.
        /// "{0:x2}" turns 192.168.0.1 into "c0a80001".
        /// </summary>
        public static string ToString(this IPAddress address, string format)
        {
            return string.Concat(address.GetAddressBytes().Select(b => string.Format(format, b)));
        }
    }
}
