/*
 * Fact sender that also records whether its fact was inserted or removed.
 */
namespace Cyravex.Rule
{
    public class FactSenderWithAction : FactSender, IFactSenderWithAction
    {
        public FactSenderAction Action { get; set; }
    }
}
