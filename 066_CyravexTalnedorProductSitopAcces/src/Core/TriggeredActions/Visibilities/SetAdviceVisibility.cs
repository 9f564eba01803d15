/*
 * Recomputes the visibility of the advice option whenever the current distribution count, the
 * selectivity module list or any module's count changes. The advice shows only when a count above
 * zero is set and the configured module total differs from the required total.
 */
using Cyravex.Business.SelectionTool.Specific.PowerSupplies;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions.Visibilities
{
    /// <summary>
    /// Die Option, welche die Warnung vor zu wenig Selektivitätsmodulen beinhaltet wird nur angezeigt, wenn:
    /// - Eine Stromauslegung vorhanden ist
    /// - ... UND die Anzahl der erforderlichen Selektivitätsmodule nicht mit vorhandenen übereinstimmt
    /// </summary>
    internal class SetAdviceVisibility : SitopTriggeredAction
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CurrentDistributionCount";
                yield return "SelectivityModules";
                yield return "ModuleCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var advice = StructureHelper.GetAdviceOption(model);
            var currentDistributionCount = StructureHelper.GetCurrentDistributionCountOption(model);
            // An unset or zero count hides the advice without looking at the modules.
            if (!currentDistributionCount.HasValue || currentDistributionCount.Value == 0)
            {
                SetVisibility(advice, () => false);
                return;
            }

            // The required total is computed from the distribution count alone. The advice shows
            // when there are too many modules as well as too few.
            var requiredCount = Cyravex.Business.SelectionTool.Specific.PowerSupplies.Helper.CalculateRequiredSelectivityModuleCount(currentDistributionCount.Value);
            var currentCount = StructureHelper.GetSelectivityModulesCount(model);
            SetVisibility(advice, () => requiredCount != currentCount);
        }
    }
}
