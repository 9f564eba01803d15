/*
 * Warns when an ET200_ISP device is marked for a redundant power supply but has just one power
 * supply module plugged. The check is split in two. OnDeviceSelected stores each device together
 * with its graph as a when-result. Then() later unpacks those pairs, counts the plugged
 * "PowerSupply" modules and records violations. Nothing is retracted, so the device stays
 * available to other rules.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections.Generic;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class NoRedundantPowerSupplyRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public NoRedundantPowerSupplyRule()
        {
            this.RuleType = "Warning";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
            {
                return;
            }

            Device device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            // The pair is stored as an object array in the order graph then device, which is the
            // layout Then() expects.
            this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            foreach (object[] whenResultObject in this.GetWhenResultObjects<object[]>())
            {
                // Skips results that are not in the two-element layout written by
                // OnDeviceSelected.
                if (whenResultObject.Length != 2)
                {
                    continue;
                }

                ISolutionGraph graph = whenResultObject[0] as ISolutionGraph;
                Device device = whenResultObject[1] as Device;

                if (graph == null || device == null)
                {
                    continue;
                }

                var pluggedPowerSupplies = this.GetPluggedPowerSupplies(graph, device);

                // A device with no power supply plugged gets no warning from this rule.
                if (!pluggedPowerSupplies.Any())
                {
                    continue;
                }

                // Requires the property to be a string exactly equal to bool.TrueString ("True");
                // other values mean no redundancy was requested.
                if (device.Properties.GetKeyValue("RedundantPowerSupply") as string == bool.TrueString)
                {
                    // Exactly one supply is the warning case: two or more satisfy the redundancy
                    // request.
                    if (pluggedPowerSupplies.Count() == 1)
                    {
                        // The violation points at the single power supply, with the device as its
                        // parent.
                        this.ConstraintViolations.Add(
                            new RuleConstraintViolation
                                {
                                    Parent = device,
                                    Object = pluggedPowerSupplies.FirstOrDefault(),
                                    Rule = this
                                });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the plugged modules in the "PowerSupply" article group across the device's
        /// racks. The sequence is enumerated several times by Then().
        /// </summary>
        private IEnumerable<Module> GetPluggedPowerSupplies(ISolutionGraph deviceGraph, Device device)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(
                device,
                new List<string> { "PowerSupply" },
                deviceGraph,
                this.ProductService);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
