/*
 * Reports an error on an S7_400 device when a rack holds two or more PowerSupply modules that are
 * not all in the Redundant article group. Racks in the RackUr2h group are judged per half: slots
 * below 9 and slots 9 and above. Every other rack is judged as a whole. Each offending rack adds a
 * violation with no involved objects and retracts the device and its graph. When restricts the
 * rule to S7_400 devices once the base conditions pass.
 */
namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using System.Linq;

    [Invariant("RULES>S7_400>Redundant_PowerSupply_ErrorType")]
    [Rule(DisplayName = "Redundant.PowerSupply.Error.DisplayName", Description = "Redundant.PowerSupply.Error.Description")]
    [LdmlSnippetTextAttribute(LdmlSnippetType.Rule, LdmlSnippetScope.Device, DeviceTypeId = "S7_400", TextId = "redundant.powerSupply", SortOrderHint = 9)]
    public class RedundantPowerSupplyRule : BaseDeviceRuleS7400
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RedundantPowerSupplyRule()
        {
            RuleType = "Error";
        }

        #endregion

        #region Protected Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Every rack of the device is checked, so one device can yield a violation for each
            // offending rack.
            foreach (Rack rackWithRedundantPowerSupplies in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                // Keeps only modules whose Mlfb is in the PowerSupply group; ToList lets the list
                // be counted and split repeatedly.
                var powerSupplies = RackHelper.GetPluggedModules(deviceGraph, rackWithRedundantPowerSupplies).Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "PowerSupply")).ToList();

                // A rack with zero or one power supply needs no redundancy check.
                if (powerSupplies.Count < 2)
                {
                    continue;
                }

                if (rackWithRedundantPowerSupplies != null && ProductService.IsMemberOfArticleGroup(rackWithRedundantPowerSupplies.Mlfb, "RackUr2h"))
                {
                    // Example for a RackUr2h: supplies in slots 2, 5 and 12 put two in the lower
                    // half and one in the upper half. The lower pair must both be Redundant, and
                    // the supply in slot 12 is not checked.
                    var powerSuppliesSlot1to8 = powerSupplies.Where(ps => ArticleHelper.GetSlot(deviceGraph, ps).SlotPositionInRack < 9);
                    var powerSuppliesSlot9to16 = powerSupplies.Where(ps => ArticleHelper.GetSlot(deviceGraph, ps).SlotPositionInRack >= 9);

                    // Supplies in slots 3 and 12, one per half, are skipped even though the rack
                    // holds two in total.
                    if (powerSuppliesSlot1to8.Count() < 2 && powerSuppliesSlot9to16.Count() < 2)
                    {
                        continue;
                    }

                    // A half with two or more supplies must hold only redundant supplies; a lone
                    // supply in the other half needs no redundancy.
                    if ((powerSuppliesSlot1to8.Count() >= 2 && powerSuppliesSlot1to8.Count(ps => ProductService.IsMemberOfArticleGroup(ps.Mlfb, "Redundant")) != powerSuppliesSlot1to8.Count()) || 
                        (powerSuppliesSlot9to16.Count() >= 2 && powerSuppliesSlot9to16.Count(ps => ProductService.IsMemberOfArticleGroup(ps.Mlfb, "Redundant")) != powerSuppliesSlot9to16.Count()))
                    {
                        // Violations from this rule carry only the device and the rule, with no
                        // involved objects.
                        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }
                }

                else if (powerSupplies.Count(ps => ProductService.IsMemberOfArticleGroup(ps.Mlfb, "Redundant")) != powerSupplies.Count)
                {
                    // Outside RackUr2h, all supplies count together. Three supplies with two
                    // Redundant give 2 against 3 and raise the error.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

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

            // Ordinal string equality limits the rule to the exact type id S7_400.
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

        #endregion
    }
}
