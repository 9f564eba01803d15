/*
 * Warns for each rack of an S7_400 device that holds a module in the Im4613 article group but has
 * no module in the PowerSupply group. Racks are first picked by their plugged modules, then each
 * is searched again for a supply. Every rack without one yields its own violation, carrying the
 * rack name. No retraction takes place. When restricts the rule to S7_400 devices once the base
 * conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using System.Linq;

    /// <summary>
    /// RackWithIm4613NoPowerSupplyRule for S7-400
    /// </summary>
    [Invariant("RULES>S7_400>Rack_With_IM4613_NoPowerSupply_WarnType")]
    [Rule(DisplayName = "Rack.With.Im4613.No.PowerSupply.Warn.DisplayName", Description = "Rack.With.Im4613.No.PowerSupply.Warn.Description", IsFact = true)]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "rack.with.Im4613.no.powerSupply", SortOrderHint = 12)]
    public class RackWithIm4613NoPowerSupplyRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RackWithIm4613NoPowerSupplyRule()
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
            
            // A rack is picked when any plugged module's Mlfb belongs to Im4613; ToList evaluates
            // the filter once.
            var racksWithIm4613 = DeviceHelper.GetRacks(deviceGraph, device, false).Where(ra => RackHelper.GetPluggedModules(deviceGraph, ra).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Im4613"))).ToList();

            // No Im4613 rack means no warning.
            if (racksWithIm4613.Count < 1)
            {
                return;
            }

            foreach (var rackWithIm4613 in racksWithIm4613)
            {
                // Example: three Im4613 racks with supplies in only one of them produce two
                // violations.
                if (!RackHelper.GetPluggedModules(deviceGraph, rackWithIm4613).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "PowerSupply")))
                {
                    // Only the rack's Name is attached, which identifies the rack in each warning.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { rackWithIm4613.Name} });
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

            // Ordinal equality keeps the rule to devices typed exactly S7_400.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
        #endregion
    }
}
