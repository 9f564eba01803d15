/*
 * Shared compile-time string constants, inlined into each caller when it builds.
 */
namespace Cyravex.SelectionTool.Platform.File
{
    public struct SimaticSelectionToolGlobals
    {
        public const string Dummy = "Dummy";

        public const string InvalidMlfbPrefix = "invalid";
    }
}
