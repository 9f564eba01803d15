// Stand-in for Prism 5's IEventAggregator (not served by any registry): hands out one event object per
// event type.
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }
}
