/*
 * Warns when, in any rack of an ET200_ISP device, the last electronic module carries an accessory
 * of article group "Terminalmodule". GetLastModule finds that module for each rack, and
 * OnDeviceSelected checks its accessories. One violation is added per matching rack, without
 * retracting the device or its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     NoModuleOnLastTerminalmoduleRule.
    /// </summary>
    public class NoModuleOnLastTerminalmoduleRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public NoModuleOnLastTerminalmoduleRule()
        {
            RuleType = "Warning";
        }

        #endregion ctors

        /// <summary>
        /// Walks all slots by ascending position and overwrites the result with each electronic
        /// module found, so the highest-positioned one wins. Empty slots and modules of other
        /// groups are skipped, and a rack with no electronic module gives null.
        /// </summary>
        private Module GetLastModule(ISolutionGraph deviceGraph, Rack rack)
        {
            var sortedSlots = RackHelper.GetSlots(deviceGraph, rack).OrderBy(item => item.SlotPositionInRack);
            Module lastModule = null;
            foreach (var slot in sortedSlots)
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module)
                {
                    continue;
                }
                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "ElectronicModule"))
                {
                    lastModule = module;
                }
            }
            return lastModule;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                var module = GetLastModule(deviceGraph, rack);
                // Racks without an electronic module are skipped rather than reported.
                if (null == module)
                {
                    continue;
                }
                if (ModuleHelper.GetAccessories(deviceGraph, module).Any(
                    accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "Terminalmodule")))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
