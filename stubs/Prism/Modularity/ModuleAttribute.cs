// Stand-in for Prism 5's ModuleAttribute (not served by any registry): names a module class.
using System;

namespace Microsoft.Practices.Prism.Modularity
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }
}
