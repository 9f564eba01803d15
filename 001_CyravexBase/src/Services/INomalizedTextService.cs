/*
 * Returns a cat text id built from a prefix, a graph element and a postfix.
 */
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    public interface INomalizedTextService
    {
        string GetCatTextId(string prefix, IGraphElement graphElement, string postfix);
    }
}
