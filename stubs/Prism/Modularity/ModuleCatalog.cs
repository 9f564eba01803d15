// Stand-in for Prism 5's ModuleCatalog (not served by any registry): the modules added to it, in order.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public class ModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => _modules;

        public ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
            return this;
        }
    }
}
