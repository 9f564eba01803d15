/*
 * Warns when an ET200_SP device built by the sizer, which carries "CreatedBySizer" and
 * "SizerBasisCpuMlfb", holds a module at slot position 0 whose article number no longer begins
 * with the stored basis CPU number. OnDeviceSelected only stores qualifying graphs. Then() does
 * the comparison per stored graph. Devices with no basis value, no racks, no slot at position 0 or
 * no plugged module there are skipped without a violation. The class derives from BaseDeviceRule
 * directly and limits itself to ET200_SP in When().
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///     Warns the user if the CPU property 'SizerBasisCpuMlfb' from an ILM Sizer device is changed in the solution and does
    ///     not match the 'SizerBasisCpuMlfb' property of the device anymore.
    /// </summary>
    public class CpuNotSizerBasisCpuRule : BaseDeviceRule
    {
        public CpuNotSizerBasisCpuRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // This rule only applies for ILM Sizer solutions
            if (!device.Properties.ContainsKey("CreatedBySizer"))
            {
                return;
            }

            if (!device.Properties.ContainsKey("SizerBasisCpuMlfb"))
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var sizerCpuMlfbBasis = GraphPropertiesHelper.GetStringPropery(device, "SizerBasisCpuMlfb");

                if (string.IsNullOrEmpty(sizerCpuMlfbBasis))
                {
                    continue;
                }

                // Dots and dashes are stripped on both sides before comparing, so for example
                // "AB-12.3" and "AB12.3" both become "AB123".
                sizerCpuMlfbBasis = sizerCpuMlfbBasis.Replace(".", string.Empty).Replace("-", string.Empty);

                var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();

                if (!racks.Any())
                {
                    continue;
                }

                // Get all slots with are in the default slot position
                // (some ET200SP devices e.g. an ET200SP with a fail-safe cpu fail have additional slots!)
                var slots = racks.SelectMany(rack =>
                                             {
                                                 // Only slot position 0 on each rack is checked, so
                                                 // modules in any extra slots are ignored.
                                                 return RackHelper.GetSlots(deviceGraph, rack,
                                                                            slot => slot.SlotPositionInRack == 0);
                                             }).ToList();

                if (!slots.Any())
                {
                    continue;
                }

                // Empty position-0 slots are dropped here, so they never count as a mismatch.
                var modules = slots.Select(slot => { return SlotHelper.GetModule(deviceGraph, slot); })
                                              .Where(item => { return item != null; }).ToList();

                if (!modules.Any())
                {
                    continue;
                }

                // This is a prefix test: a module number that starts with the normalized basis
                // passes even if it is longer. Any single non-matching module at position 0 is
                // enough to warn.
                if (!modules.Any(
                                 item =>
                                 {
                                     return !item.Mlfb.Replace(".", string.Empty).Replace("-", string.Empty)
                                                 .StartsWith(sizerCpuMlfbBasis);
                                 }))
                {
                    continue;
                }

                // At most one warning is added per device, however many modules mismatch.
                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }
    }
}
