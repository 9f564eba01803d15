/*
 * Warns when an ET200_SP device has at least one rack-plugged module in article group
 * "ImHighSpeed" and any rack-plugged module whose "AdressSpace" property exceeds 32 bytes. The
 * module over the limit need not be the high-speed IM itself. DeviceContainsHighSpeedIm runs
 * first, so the per-module address-space lookups only happen for devices that contain such an IM.
 * Each check fetches the plugged modules from DeviceHelper separately. When requires the base
 * conditions and an ET200_SP device.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class HighSpeedImMaxAddressSpacePerModulehRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>
        /// The limit is compared with ValueWithUnit operators and the test is strict: 32 bytes
        /// pass, 33 bytes warn.
        /// </summary>
        private static readonly ValueWithUnit MaxModuleAddressSpace = ValueWithUnit.Create(32, Unit.Byte);

        public HighSpeedImMaxAddressSpacePerModulehRule()
        {
            RuleType = "Warning";
        }

        private bool CheckModulesForHighSpeedIm(IEnumerable<Module> pluggedModules)
        {
            return pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "ImHighSpeed"));
        }

        private bool CheckModulesForMaxAddressSpace(IEnumerable<Module> pluggedModules)
        {
            foreach (var mod in pluggedModules)
            {
                var addressSpaceValueWithUnit = ProductService.GetArticlePropertyValue(mod.Mlfb, "AdressSpace");
                // Modules without the property are skipped, not treated as zero or as over the
                // limit.
                if (addressSpaceValueWithUnit.IsNull)
                {
                    continue;
                }

                // Returns at the first module over 32 bytes. Later modules are not read.
                if (addressSpaceValueWithUnit > MaxModuleAddressSpace)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This re-queries the plugged modules instead of reusing the list from the high-speed
        /// check, so the two checks work on separate enumerations.
        /// </summary>
        private bool CheckModulesMaxAddressSpace(Device device, ISolutionGraph deviceGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            return CheckModulesForMaxAddressSpace(pluggedModules);
        }

        private bool DeviceContainsHighSpeedIm(Device device, ISolutionGraph deviceGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            return CheckModulesForHighSpeedIm(pluggedModules);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            if (!DeviceContainsHighSpeedIm(device, deviceGraph))
            {
                return;
            }

            if (!CheckModulesMaxAddressSpace(device, deviceGraph))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name }
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
