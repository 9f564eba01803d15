/*
 * Warns about each rack of an S7_400 device that holds a module in the Im4610 article group but no
 * module in the PowerSupply group. Racks are first selected by their plugged modules, then each
 * selected rack is checked again for a power supply. Each offending rack adds its own violation,
 * naming that rack; nothing is retracted. When restricts the rule to S7_400 devices once the base
 * conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using System.Linq;

    /// <summary>
    /// RackWithIm4610NoPowerSupplyRule for S7-400
    /// </summary>
    [Invariant("RULES>S7_400>Rack_With_IM4610_No_PowerSupply_WarnType")]
    [Rule(DisplayName = "Rack.With.Im4610.No.PowerSupply.Warn.DisplayName", Description = "Rack.With.Im4610.No.PowerSupply.Warn.Description", IsFact = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "rack.with.Im4610.no.powerSupply", SortOrderHint = 13)]
    public class RackWithIm4610NoPowerSupplyRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RackWithIm4610NoPowerSupplyRule()
        {
            RuleType = "Warning";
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
            
            // A rack qualifies when at least one plugged module's Mlfb is in the Im4610 group.
            // ToList fixes the selection before the loop.
            var racksWithIm4610 = DeviceHelper.GetRacks(deviceGraph, device, false).Where(ra => RackHelper.GetPluggedModules(deviceGraph, ra).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Im4610"))).ToList();

            // A device without such a rack gets no warning.
            if (racksWithIm4610.Count < 1)
            {
                return;
            }

            foreach (var rackWithIm4610 in racksWithIm4610)
            {
                // Example: two Im4610 racks, one with a PowerSupply module and one without, give
                // exactly one violation, for the second rack.
                if (!RackHelper.GetPluggedModules(deviceGraph, rackWithIm4610).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")))
                {
                    // The rack's Name is the involved object, so several warnings from one device
                    // can be told apart.
                    ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { rackWithIm4610.Name } });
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

            // Ordinal equality restricts the rule to the exact type id S7_400.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        #endregion
    }
}
