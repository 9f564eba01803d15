/*
 * Reports an error for each rack of an S7_400 device that holds both a module in the Im4611
 * article group and a module in the PowerSupply group. This is the reverse of the Im4610 and
 * Im4613 rules, which warn when the supply is missing. Every offending rack adds a violation
 * naming the rack and retracts the device and its graph. When restricts the rule to S7_400 devices
 * once the base conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using System.Linq;

    /// <summary>
    /// RackWithIm4611HasPowerSupplyRule for S7-400
    /// </summary>
    [Invariant("RULES>S7_400>Rack_With_IM4611_Has_PowerSupply_ErrorType")]
    [Rule(DisplayName = "Rack.With.Im4611.Has.PowerSupply.Error.DisplayName", Description = "Rack.With.Im4611.Has.PowerSupply.Error.Description", IsDeflatable = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "rack.with.im4611.has.powerSupply", SortOrderHint = 11)]
    public class RackWithIm4611HasPowerSupplyRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RackWithIm4611HasPowerSupplyRule()
        {
            RuleType = "Error";
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Executed when a device inside the solution graph is found
        /// </summary>
        /// <param name="deviceGraph">The solution graph of the found device</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            
            // Selects racks where any plugged module's Mlfb belongs to Im4611; ToList fixes the
            // set before looping.
            var racksWithIm4611 = DeviceHelper.GetRacks(deviceGraph, device, false).Where(ra => RackHelper.GetPluggedModules(deviceGraph, ra).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Im4611"))).ToList();

            // With no Im4611 rack, there is nothing to report.
            if (racksWithIm4611.Count < 1)
            {
                return;
            }

            foreach (var rackWithIm4611 in racksWithIm4611)
            {
                // Here a power supply being present is the error, so the test has no negation.
                if (RackHelper.GetPluggedModules(deviceGraph, rackWithIm4611).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")))
                {
                    // The violation names the rack, so each offending rack gets its own entry.
                    ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { rackWithIm4611.Name } });

                    // Retraction sits inside the loop, so it runs once for each offending rack,
                    // not once per device.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The rules context.
        /// </summary>
        /// <returns>True whether the rules context can be applied</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only the exact type id S7_400 passes, by ordinal comparison.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        #endregion
    }
}
