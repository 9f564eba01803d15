/*
 * Outcome of comparing two values, with NaN as a separate outcome.
 */
namespace Cyravex.Windows.Converters.Math
{
    public enum ComparisonResult
    {
        Equal,
        Greater, 
        Smaller,
        NaN
    }
}
