/*
 * Central lookup for the five string options the runtime-options module reads and writes. Each is
 * found by option name on the "MainPage" page of the selection graph through
 * UserSelectionStructureHelper.GetStringOnPage. The triggered actions and the article action fetch
 * their options through these methods. The page and option names written here must therefore match
 * the graph's structure.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core
{
    public static class StructureHelper
    {
        public static UserSelectionConfiguratorOptionalString GetCpuMlfbOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "CpuMlfb");
        }

        public static UserSelectionConfiguratorOptionalString GetControlDeviceTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "ControlDeviceType");
        }

        public static UserSelectionConfiguratorOptionalString GetPanelTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "PanelType");
        }

        public static UserSelectionConfiguratorOptionalString GetPanelMlfbOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "PanelMlfb");
        }

        /// <summary>
        /// Holds the serialized graph path that CreateArticles deserializes with
        /// GraphPathSerializer to restore a selection.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetGraphPathValues(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "GraphPathValues");
        }
    }
}
