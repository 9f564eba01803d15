namespace Cyravex.SelectionTool.Platform.CloudNotification.Models
{
    /// <summary>
    /// A message sent through the cloud push channel from one connection to another; each kind of
    /// message derives from it and subscribers choose it by type.
    /// </summary>
    public abstract class Push
    {
        /// <summary>
        /// Connection id of the client that sent the push.
        /// </summary>
        public string SenderId { get; set; }

        /// <summary>
        /// Connection id of the client the push is meant for.
        /// </summary>
        public string ReceiverId { get; set; }
    }
}
