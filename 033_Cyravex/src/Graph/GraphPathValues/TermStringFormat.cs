/*
 * Brace strings that mark where a terminal term begins and ends.
 */
namespace Cyravex.Graph.GraphPathValues
{
    public struct TermStringFormat
    {
        public const string TerminalTermBegin = "{";
        public const string TerminalTermEnd = "}";
    }
}
