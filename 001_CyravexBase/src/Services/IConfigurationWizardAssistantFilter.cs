using System.Collections.Generic;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Interface to get assistant elements like assistant filters or groups or option or options
    /// </summary>
    public interface IConfigurationWizardAssistantFilter
    {
        /// <summary>
        /// Returns pairs of active option to all the option values 
        /// which are contained by device types that fit to the selected
        /// assistant filters
        /// </summary>
        /// <param name="graph">Graph to get information about the filters and option values from</param>
        /// <param name="filterSettings">Session only settings to know which filters are selected</param>
        Dictionary<SelectionOption, IBusinessObject> GetActiveOptionToFilterItemMap(IXGraph graph, IEnumerable<SelectionOption> filterSettings);
        /// <summary>
        /// Returns all device types that fit to the selected assistant filters
        /// </summary>
        /// <param name="graph">Graph to get information about the filters and option values and device types from</param>
        /// <param name="filterSettings">Session only settings to know which filters are selected</param>
        IEnumerable<IBusinessObject> GetDeviceTypesByFilterItems(IXGraph graph, IEnumerable<SelectionOption> filterSettings);
    }
}
