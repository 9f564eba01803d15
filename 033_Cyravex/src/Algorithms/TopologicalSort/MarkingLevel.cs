/*
 * Visit states: None is unvisited, Temporary is on the current path, Permanent is finished.
 */
namespace Cyravex.Algorithms.TopologicalSort
{
    public enum MarkingLevel
    {
        None = 0,
        Temporary = 1,
        Permanent = 2
    }
}
