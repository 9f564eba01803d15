using Cyravex.Messaging;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Wird geworfen, wenn ein DropTarget aktiviert wird.
    /// </summary>
    public class ActivatedDropTargetTechMessage : Message
    {
        /// <summary>
        /// The object offered to the drop target; any type may be sent, receivers must check it.
        /// </summary>
        public object SendObject { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivatedDropTargetTechMessage"/> class.
        /// </summary>
        public ActivatedDropTargetTechMessage(object sender, object sendObject)
            : base(sender)
        {
            SendObject = sendObject;
        }
    }
}
