/*
 * Defines the kinds of change a concurrent queue reports and the handler delegate that receives
 * them.
 */
namespace Cyravex.ComponentModel
{
    public enum ConcurrentQueueChangedAction
    {
        Enqueue,

        Dequeue,

        Peek,

        Empty
    }

    public delegate void ConcurrentQueueChangedEventHandler<T>(object sender, ConcurrentQueueChangedEventArgs<T> args);
}
