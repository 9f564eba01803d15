/*
 * Holds the network group name General as a constant string.
 */
namespace Cyravex.SelectionTool.Business.Rules.Networks
{
    public struct Group
    {
        public const string General = "General";
    }
}
