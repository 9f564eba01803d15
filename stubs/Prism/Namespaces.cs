// Stand-in for the Prism 5 namespaces that the code names only in `using` lines and calls nothing from
// (Microsoft.Practices.Prism.Composition, .Events, .Regions and .ViewModel): each holds just an
// internal anchor so that the namespace exists.
namespace Microsoft.Practices.Prism.Composition
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.Prism.Events
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.Prism.Regions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.Prism.ViewModel
{
    internal static class NamespaceAnchor
    {
    }
}
