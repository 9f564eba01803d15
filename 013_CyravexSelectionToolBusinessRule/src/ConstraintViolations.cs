/*
 * Holds string constants that describe solution graph constraint violations, grouped in a nested
 * struct.
 */
namespace Cyravex.SelectionTool.Business.Rules
{
    public struct ConstraintViolations
    {
        public struct SolutionGraph
        {
            public const string GraphDoesNotExist = "graph does not exist";
        }
    }
}
