/*
 * Holds sub-module name constants; the single entry is a dotted settings header key.
 */
namespace Cyravex.Base.SelectionTool
{
    public static class SubModuleNames
    {
        public const string OptionsUpdates = "Settings.Headers.Update";
    }
}
