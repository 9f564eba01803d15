/*
 * Pairs one SignalR connection id with the SessionId, UId and Username tied to it.
 */
#region

using System.Diagnostics;

#endregion

namespace Cyravex.TstCloud.Business
{
    [DebuggerDisplay("ConnectionId={ConnectionId}")]
    public class SignalRUser
    {
        public string ConnectionId { get; set; }
        public string SessionId { get; set; }
        public string UId { get; set; }
        public string Username { get; set; }
    }
}
