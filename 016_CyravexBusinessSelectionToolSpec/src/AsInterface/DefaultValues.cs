/*
 * Holds the lowest and highest address values, 1 and 31, as compile-time constants.
 */
namespace Cyravex.Business.SelectionTool.Specific.AsInterface
{
    public struct DefaultValues
    {
        public const int MaxAddress = 31;
        public const int MinAddress = 1;
    }
}
