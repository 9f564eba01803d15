/*
 * A contract for a navigation graph that links nodes and lists app modules, either all of them or
 * per group, and the module groups.
 */
using System.Collections.Generic;
using Cyravex.Graph;

namespace IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model
{
    public interface INavigationGraph : IXGraph
    {
        void Add(IXNode source, IXNode target);

        /// <summary>
        /// The params overload links one source to several targets in a single call.
        /// </summary>
        void Add(IXNode source, params IXNode[] targets);

        IEnumerable<AppModule> GetAppModules();

        IEnumerable<AppModule> GetAppModules(AppModuleGroup appModuleGroup);

        IEnumerable<AppModuleGroup> GetModuleGroups();
    }
}
