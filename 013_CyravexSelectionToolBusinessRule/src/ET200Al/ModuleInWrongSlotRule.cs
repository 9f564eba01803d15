/*
 * Raises an error when an ET200_AL module sits in the wrong kind of slot. Interface modules must
 * be in the slot named "0", and every other module must be in a slot with some other name. The
 * rule derives from BaseDeviceRule and not from the ET200_AL base, so its gate is a passed fact
 * from RenameSlotsAutoRule, which makes slot names available before the check. On the first
 * misplaced module it reports the slot name, retracts the device and its graph, and stops. If
 * every module is placed correctly, it inserts its own passed fact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200Al.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class ModuleInWrongSlotRule : BaseDeviceRule
    {
        #region Constructor

        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }
        #endregion

        /// <summary>
        /// Slot name reserved for the interface module; the comparison is by name, not by position.
        /// </summary>
        private const string InterfaceModuleSlotName = "0";

        /// <summary>
        /// Returns true when the placement is correct. The out slot is always set to the module's
        /// slot, even on success, so the caller can report its name. A RuleException is thrown for
        /// a null module or graph.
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

            IEnumerable<string> articleGroupNames = ProductService.GetArticleGroupNames(module.Mlfb);

            wrongSlot = deviceGraph.GetSlot(module);

            // A module in the "Interfacemodule" group is correct only in slot "0". Any other
            // module is correct anywhere except slot "0", so a digital module in "0" fails.
            if (articleGroupNames.Contains("Interfacemodule"))
            {
                return wrongSlot.Name == InterfaceModuleSlotName;
            }

            return wrongSlot.Name != InterfaceModuleSlotName;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var modules = deviceGraph.GetModulesPluggedInRacks(device);
            foreach (var module in modules)
            {
                Slot slot;

                if(!HasModuleRightSlotPosition(module, out slot, deviceGraph))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[]{slot.Name}});
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // Only the first misplaced module is reported, and the loop ends there.
                    return;
                }
            }

            // This fact is inserted only on full success. After a violation the return above means
            // it is never inserted.
            FactLocator.Insert(new RulePassedFact<ModuleInWrongSlotRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Without a passed fact from RenameSlotsAutoRule, the slot names may not be final yet,
            // so the rule does not fire.
            var previousRuleCompleted = FactLocator.Resolve<IRulePassedFact<RenameSlotsAutoRule>>(this);
            if(null == previousRuleCompleted.FirstOrDefault())
            {
                return false;
            }

            return IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
