/*
 * Holds the mutable visit state that TopologicalSorter reads and updates through getMarking.
 */
namespace Cyravex.Algorithms.TopologicalSort
{
    public class Marking
    {
        public MarkingLevel Level
        {
            get; set;
        }
    }
}
