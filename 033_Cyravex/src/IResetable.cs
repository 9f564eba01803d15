/*
 * Reset contracts, either parameterless or taking an object of type T.
 */
namespace Cyravex
{
    public interface IResetable
    {
        void Reset();
    }

    public interface IResetable<in T>
    {
        void Reset(T obj);
    }
}
