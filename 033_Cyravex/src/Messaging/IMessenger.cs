using Cyravex.DesignPatterns;

namespace Cyravex.Messaging
{
    /// <summary>
    /// Publishes messages and delivers them to the handlers subscribed for their type.
    /// </summary>
    public interface IMessenger : IPublisher, ISubscribtionProvider
    {
    }
}
