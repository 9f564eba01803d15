/*
 * Reports an error for the first module in an ET200_ISP device's racks that sits in a slot not
 * allowed for its article group. Slots are checked by name: power supplies belong in "00",
 * interface modules in "02", and electronic modules in any slot except those two. OnDeviceSelected
 * walks the plugged modules and asks HasModuleRightSlotPosition about each one. On the first
 * failure it records that slot's name, retracts the device and its graph, and stops.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     ModuleInWrongSlotRule.
    /// </summary>
    public class ModuleInWrongSlotRule : BaseDeviceRuleEt200Isp
    {
        private const string PowerSupplySlotName = "00";
        private const string InterfaceModuleSlotName = "02";

        #region ctors

        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        /// <summary>
        /// After the null checks, wrongSlot is always set to the module's current slot, even when
        /// the position is valid. Groups are tested in order, so a module listed as both
        /// PowerSupply and Interfacemodule is judged only as a power supply. Modules in none of the
        /// three groups always pass.
        /// </summary>
        private bool HasModuleRightSlotPosition(Module module, out Slot wrongSlot, ISolutionGraph deviceGraph)
        {
            if (null == module)
            {
                throw new RuleException(this, "module is null.");
            }
            if (null == deviceGraph)
            {
                throw new RuleException(this, "solution graph is null.");
            }
            var articleGroupNames = ProductService.GetArticleGroupNames(module.Mlfb);
            wrongSlot = ArticleHelper.GetSlot(deviceGraph, module);
            if (articleGroupNames.Contains("PowerSupply"))
            {
                return wrongSlot.Name == PowerSupplySlotName;
            }
            if (articleGroupNames.Contains("Interfacemodule"))
            {
                return wrongSlot.Name == InterfaceModuleSlotName;
            }
            return !articleGroupNames.Contains("ElectronicModule")
                   || (wrongSlot.Name != PowerSupplySlotName && wrongSlot.Name != InterfaceModuleSlotName);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            foreach (var module in DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device))
            {
                Slot wrongSlot;
                if (HasModuleRightSlotPosition(module, out wrongSlot, deviceGraph))
                {
                    continue;
                }
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        wrongSlot.Name
                    }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
