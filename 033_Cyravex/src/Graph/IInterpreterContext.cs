/*
 * Context contract exposing an input of type TIn, covariant in TIn.
 */
namespace Cyravex.Graph
{
    public interface IInterpreterContext<out TIn>
    {
        TIn Input { get; }
    }
}
