/*
 * Contract with a single Update method that takes any object.
 */
namespace Cyravex
{
    public interface IUpdateable
    {
        void Update(object obj);
    }
}
