using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter
{
    /// <summary>
    /// Creates the smart filter content shown in a popup.
    /// </summary>
    public static class SmartFilterFactory
    {
        public static ISmartFilterArea GetSmartFilterContentArea(SmartFilterParameter smartFilterParameter)
        {
            return new SmartFilterViewModel(smartFilterParameter);
        }
    }
}
