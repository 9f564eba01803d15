/*
 * Reports an error when a digital output relay module on an ET200_ISP device, or the module in the
 * slot before it, carries a non-relay terminal module. For each device graph, OnDeviceSelected
 * lists the plugged "DigitalOutputRelay" modules and checks each one. It checks the module's own
 * accessories first and then the predecessor slot's module. The first failure records one
 * violation, retracts the device and its graph, and ends processing of that device.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    public class DoRelayWrongTerminalmoduleRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public DoRelayWrongTerminalmoduleRule()
        {
            this.RuleType = "Error";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when any accessory is in the "Terminalmodule" group but not in
        /// "TerminalModuleRelay". A module with no terminal module accessories, or with only relay
        /// terminal modules, therefore passes.
        /// </summary>
        private bool HasModuleRightTerminalmodule(ISolutionGraph deviceGraph, Module module)
        {
            if (deviceGraph == null)
            {
                throw new RuleException(this, "solution graph is null");
            }

            if (module == null)
            {
                throw new RuleException(this, "module is null");
            }

            var accessories = ModuleHelper.GetAccessories(deviceGraph, module);
            // Example: an accessory in both groups passes. One in "Terminalmodule" alone makes the
            // result false.
            if (accessories.Any(
                accessory => !this.ProductService.IsMemberOfArticleGroup(
                                 accessory.Mlfb,
                                 "TerminalModuleRelay")
                             && this.ProductService.IsMemberOfArticleGroup(
                                 accessory.Mlfb,
                                 "Terminalmodule")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same terminal-module test to the module in the slot before the relay module.
        /// The relay module's own check is done separately by the caller.
        /// </summary>
        private bool HasPredecessorSlotRightTerminalModule(ISolutionGraph deviceGraph, Module doRelayModule)
        {
            if (deviceGraph == null)
            {
                throw new RuleException(this, "solution graph is null");
            }

            if (doRelayModule == null)
            {
                throw new RuleException(this, "module is null");
            }

            var doRelaySlot = ArticleHelper.GetSlot(deviceGraph, doRelayModule);
            var predecessorSlot = SlotHelper.GetPredecessorSlot(deviceGraph, doRelaySlot, true);
            // No predecessor slot, for example when the relay module sits in the first slot,
            // counts as correct.
            if (predecessorSlot == null)
            {
                return true;
            }

            var module = SlotHelper.GetModule(deviceGraph, predecessorSlot);
            // An empty predecessor slot counts as correct as well.
            if (module == null)
            {
                return true;
            }

            return this.HasModuleRightTerminalmodule(deviceGraph, module);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            var doRelayModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device,
                "DigitalOutputRelay",
                deviceGraph,
                this.ProductService);

            // The loop stops at the first failing module, so a device gets at most one violation
            // from this rule even when several relay modules are wrong.
            foreach (var doRelayModule in doRelayModules)
            {
                if (!this.HasModuleRightTerminalmodule(deviceGraph, doRelayModule))
                {
                    this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    this.FactLocator.Retract(device);
                    this.FactLocator.Retract(deviceGraph);
                    return;
                }

                // Runs only after the module's own terminal module has passed.
                if (!this.HasPredecessorSlotRightTerminalModule(deviceGraph, doRelayModule))
                {
                    this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    this.FactLocator.Retract(device);
                    this.FactLocator.Retract(deviceGraph);
                    return;
                }
            }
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
