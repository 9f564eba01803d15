/*
 * State machine client side that publishes messages implementing IMessage.
 */
using Cyravex.Messaging;

namespace Cyravex.State
{
	public interface IStateMachineMessageClient
	{
		#region Methods

		void Publish<TMessage>(TMessage message) where TMessage : IMessage;

		#endregion
	}
}
