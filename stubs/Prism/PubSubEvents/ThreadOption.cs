// Stand-in for Prism 5's ThreadOption (not served by any registry): where a subscriber is called; the code
// asks only for the publisher's thread.
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public enum ThreadOption
    {
        PublisherThread
    }
}
