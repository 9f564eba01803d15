/*
 * Interpreter term that turns a TIn context into a TOut result.
 */
namespace Cyravex.Graph
{
    public interface ITerminalTerm<TIn, out TOut> : IInterpreterContext<TIn>
    {
        TOut Interpret(TIn context);
    }
}
