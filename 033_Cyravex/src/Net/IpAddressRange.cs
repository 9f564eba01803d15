using System.Net;

namespace Cyravex.Net
{
    /// <summary>
    /// A range of IPv4 addresses from <see cref="Min"/> to <see cref="Max"/>, both included.
    /// </summary>
    public class IpAddressRange
    {
        public IpAddressRange(IPAddress min, IPAddress max)
        {
            Min = min;
            Max = max;
        }

        public IPAddress Max { get; }

        public IPAddress Min { get; }

        public bool IsInRange(IPAddress address)
        {
            return address.Compare(Min) >= 0 && address.Compare(Max) <= 0;
        }
    }
}
