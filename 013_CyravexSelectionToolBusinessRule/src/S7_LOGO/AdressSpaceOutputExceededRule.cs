/*
 * For LOGO devices that carry a module in the "Cpu" article group, reads the current and maximum
 * output address space from the LOGO calculation service and records an error violation when the
 * current value is larger than the maximum. The inherited When() passes only once the
 * all-auto-rules-completed fact is present, and this class's When() then filters devices by
 * DeviceTypeId "LOGO" through IterateDevices. After a violation, the device and its graph are
 * retracted from the fact locator.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    /// <summary>
    /// Ensures that the address space for outputs is not exceeded.
    /// </summary>
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleS7Logo
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="AdressSpaceOutputExceededRule"/> class.
        /// </summary>
        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
	        var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);

            // A device with no plugged modules is not checked at all.
            if (!pluggedModules.Any()) { return; }
            // Sobald eine CPU vorhanden ist, wird noch einmal geprueft.
            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"))) { return; }

			int current;
			// The calculated value is turned into text and parsed with invariant culture. If that
			// text is not a whole number, for example "12.5", the rule returns without a
			// violation.
			if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out current)) { return; }

            int max;
			if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max)) { return; }

			if (current > max)
            {
                // Only the maximum is attached as an involved object, so the violation carries the
                // limit but not the current value.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
				{
					InvolvedObjects = new object[] { max },
                });
                // Both retracts follow the violation, so they run only on failure.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When()) { return false; }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
