/*
 * Refresh contracts, either parameterless or taking an object of type T.
 */
namespace Cyravex
{
    public interface IRefreshable
    {
        void Refresh();
    }

    public interface IRefreshable<in T>
    {
        void Refresh(T obj);
    }
}
