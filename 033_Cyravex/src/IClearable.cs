/*
 * Contract for objects whose contents can be cleared.
 */
namespace Cyravex
{
    public interface IClearable
    {
        void Clear();
    }
}
