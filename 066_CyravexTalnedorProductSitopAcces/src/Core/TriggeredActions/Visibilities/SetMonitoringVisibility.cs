/*
 * Controls the monitoring option from the current distribution count. A positive count shows the
 * option, and switches its choices to the Siplus value set when the device from the shared
 * ServiceWrapper is a Siplus power supply. Any other state hides the option and restores the
 * default values.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions.Visibilities
{
    /// <summary>
    /// Überwachung: Option wird nur angezeigt, wenn Stromauslegung vorhanden ist
    /// </summary>
    internal class SetMonitoringVisibility : SitopTriggeredAction
    {
        /// <summary>
        /// Gives access to the current device, the global solution graph and the group service.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public SetMonitoringVisibility(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CurrentDistributionCount";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var currentDistributionCount = StructureHelper.GetCurrentDistributionCountOption(model);
            var monitoringOption = StructureHelper.GetMonitoringOption(model);
            if (currentDistributionCount.HasValue && currentDistributionCount.Value > 0)
            {
                // Non-Siplus devices keep whatever available values were last assigned.
                if (IsSiplusPowerSupply(_serviceWrapper.CurrentDevice, 
                    _serviceWrapper.GlobalSolutionGraph, _serviceWrapper.GroupService))
                {
                    SetAvailableValuesAndSelectValue(monitoringOption, Constants.MonitoringValuesSiplus);
                }

                SetVisibility(monitoringOption, () => true);
                return;
            }

            SetVisibility(monitoringOption, () => false);
            // The value and the choices are cleared before the default set is applied.
            monitoringOption.ClearValue();
            monitoringOption.AvailableValues.Clear();
            SetAvailableValuesAndSelectValue(monitoringOption, Constants.MonitoringValues);
        }
    }
}
