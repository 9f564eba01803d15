/*
 * A mutable value type bundling a network, a network interface and a vertical position. Being a
 * struct, it is copied on assignment, so changing a copy leaves the original untouched.
 */
using Cyravex.Business.SelectionTool.Model.Network;
using System.Diagnostics;

namespace Cyravex.Base.SelectionTool.Helper
{
    [DebuggerDisplay("NetworkInterface={NetworkInterface}, Network={Network}, XPosition={XPosition}, YPosition={YPosition}")]
// ReSharper disable once InconsistentNaming
    public struct LogicalConnectionMetaInfo
    {
        public Network Network { get; set; }
        public NetworkInterface NetworkInterface { get; set; }
        public double YPosition { get; set; }
    }
}
