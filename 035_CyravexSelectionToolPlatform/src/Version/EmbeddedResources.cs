/*
 * Full manifest resource name of an embedded XML file; lookups must match it exactly.
 */
namespace Cyravex.SelectionTool.Platform.Version
{
    public struct EmbeddedResources
    {
        public const string PatchDescription = "Cyravex.SelectionTool.Platform.Version.PatchDescription.xml";
    }
}
