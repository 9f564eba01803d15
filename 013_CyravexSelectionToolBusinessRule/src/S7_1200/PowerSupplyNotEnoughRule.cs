using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// This rule checks for a power supply which is not powerful enough for the number of cpus and racks.
    /// </summary>
    public class PowerSupplyNotEnoughRule : BaseDeviceRuleS71200
    {
        public PowerSupplyNotEnoughRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {

            // Select the device
            var device = GetDevice(deviceGraph);

            // Device has to exist
            if (null == device)
                return;

            // The check runs only when a CPU is plugged. Without one the bus current is not
            // evaluated.
            var cpus = new List<string> { ArticleProperties.Values.ArticleGroup.CPU };

            // Try to get plugged modules
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, cpus, deviceGraph, ProductService, false);

            if (null == modules || !modules.Any())
                return;

            // Both values are computed for the whole device from the backplane bus limits by the
            // calculation service.
            var currentCurrent = CalculationService.CalculateValueWithUnit("Limits.BackplaneBusCurrent.Current", device, deviceGraph);
            var maxCurrent = CalculationService.CalculateValueWithUnit("Limits.BackplaneBusCurrent.Max", device, deviceGraph);

            // As both values are currents, I can compare them in order to being lower or
            // greater without having to use the UnitService
            if (!(currentCurrent > maxCurrent))
                return;

            // Current is higher than the max. current.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });

            // Retract device from model
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
