/*
 * Holds string constants that name solution graph constraints. They are grouped in a nested
 * struct, so callers write Constraints.SolutionGraph.GraphExists and the like.
 */
namespace Cyravex.SelectionTool.Business.Rules
{
    public struct Constraints
    {
        public struct SolutionGraph
        {
            public const string CanAddProject = "can add project";
            public const string CanAddSolution = "can add solution";
            public const string GraphExists = "graph exists";
            public const string SolutionExists = "solution exists";
        }
    }
}
