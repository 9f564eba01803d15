/*
 * Observer contract called with a sender and an argument on update.
 */
namespace Cyravex.DesignPatterns
{
    public interface IObserver
    {
        void ObserverSubjectUpdated(object sender, object arg);
    }
}
