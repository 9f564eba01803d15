/*
 * Carries only its sender and signals a login change without any payload.
 */
using Cyravex.Business.Messages;

namespace Cyravex.Business.SelectionTool.Messages
{
	public class LoginChangedMessage : Cyravex.Messaging.Message
	{
        public LoginChangedMessage(object sender) : base(sender)
		{
		}
	}
}
