/*
 * A recording strategy that accepts objects with arguments and can be cleared.
 */
namespace Cyravex.Transaction

{
    public interface IRecordingStrategy<out T> : IRecordedObjectsProvider<T>
    {
        void AddObject(object obj, object args);

        void Clear();
    }
}
