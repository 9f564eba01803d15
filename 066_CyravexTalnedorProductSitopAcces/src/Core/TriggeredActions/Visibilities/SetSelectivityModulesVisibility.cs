/*
 * Shows the selectivity module list only while the current distribution count is set and above
 * zero.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions.Visibilities
{
    /// <summary>
    /// Die Liste mit den aktuellen Selektivitätsmodulen soll nur angezeigt werden, wenn eine mögliche Anzahl an Stromauslegung vorhanden ist.
    /// </summary>
    internal class SetSelectivityModulesVisibility : SitopTriggeredAction
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CurrentDistributionCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var currentDistributionCountOption = StructureHelper.GetCurrentDistributionCountOption(model);
            var selectivityModules = StructureHelper.GetSelectivityModulesListOption(model);
            // Only visibility changes here: list entries are not removed when the list is hidden,
            // unlike the count option, which is reset to its minimum when it is hidden.
            SetVisibility(selectivityModules, () => currentDistributionCountOption.HasValue && currentDistributionCountOption.Value > 0);
        }
    }
}
