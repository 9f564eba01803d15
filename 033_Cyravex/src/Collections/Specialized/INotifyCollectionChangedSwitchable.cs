/*
 * Extends INotifyCollectionChanged with a flag that switches its CollectionChanged event.
 */
namespace Cyravex.Collections.Specialized
{
    using System.Collections.Specialized;

    public interface INotifyCollectionChangedSwitchable : INotifyCollectionChanged
    {
        bool CollectionChangedEventEnabled { get; set; }
    }
}
