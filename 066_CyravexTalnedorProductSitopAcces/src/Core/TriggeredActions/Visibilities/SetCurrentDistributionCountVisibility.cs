/*
 * Shows the current distribution count option only while the current distribution option is set
 * and true; otherwise it hides the count and resets it to its minimum value.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions.Visibilities
{
    /// <summary>
    /// Die Anzahl der Stromauslegungen soll nur angezeigt werden, wenn eine Stromauslegung vorhanden ist.
    /// </summary>
    internal class SetCurrentDistributionCountVisibility : SitopTriggeredAction
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CurrentDistribution";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var currentDistributionOption = StructureHelper.GetCurrentDistributionOption(model);
            var currentDistributionCountOption = StructureHelper.GetCurrentDistributionCountOption(model);
            if (currentDistributionOption.HasValue && currentDistributionOption.Value)
            {                
                SetVisibility(currentDistributionCountOption, () => true);
                return;
            }

            // An unset option is treated the same as an explicit false. Resetting to MinValue
            // means a count entered earlier does not remain once the option is hidden.
            SetVisibility(currentDistributionCountOption, () => false);
            currentDistributionCountOption.Value = currentDistributionCountOption.MinValue;
        }
    }
}
