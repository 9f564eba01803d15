/*
 * Carries the message for an action, the message that reverses it, and a text id.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.ValueObjects.PatchGroups
{
    public class PatchGroupState
    {
        public IMessage ActionMessage { get; set; }
        public IMessage InverseActionMessage { get; set; }
        public string TextId { get; set; }
    }
}
