using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Annotations;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.Rules;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    ///   Der Basiseinheit Einspeisung muss die 1. Basiseinheit im Strang sein
    /// </summary>
    public class FirstBaseUnitMitEinspeisungRule : BaseDeviceRuleEt200Sp
    {
        public FirstBaseUnitMitEinspeisungRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// True only when the module has the accessory with that exact order number among its
        /// accessories. An empty accessory list yields false.
        /// </summary>
        private static bool Check230VDigitalOutputRelayModuleBaseUnit([NotNull] Module module, [NotNull] ISolutionGraph solutionGraph)
        {
            var accessories = solutionGraph.GetAccessories(module).ToList();
            return accessories.Any() && accessories.Any(accessory => accessory.Mlfb == "6ES7193-6BP20-0BB1");
        }

        /// <summary>
        /// Decides whether a module may sit between the interface module and the feed-in base unit.
        /// BA-Send, EnergyMeter and TechnologyModulePulse modules always qualify. Other modules
        /// qualify only when they support up to 230V, and relay outputs qualify only with the
        /// matching base unit. A null module or service gives false.
        /// </summary>
        private static bool CheckSpecialBusinessContext(Module module , ISolutionGraph solutionGraph, IProductService productService )
        {
            if (null == module || null == productService) return false;

            var articleGroups = productService.GetArticleGroupNames(module.Mlfb).ToList();

            if (articleGroups.Contains("BA-Send")) return true;

            // - slot ist mit Energy-Modul belegt, wenn der Modul-Mlfb in VLM-Tabelle in der Spalte "EnergyMeter" den Feldinhalt "X" hat
            if (articleGroups.Contains("EnergyMeter") ||
                articleGroups.Contains("TechnologyModulePulse")) return true;

            if (!articleGroups.Contains("SupportsVoltageUpTo230V"))
            {
                return false;
            }

            if (articleGroups.Contains("DigitalOutputRelay"))
            {
                return Check230VDigitalOutputRelayModuleBaseUnit(module, solutionGraph);
            }

            return true;
        }

        /// <summary>
        /// Returns an empty list instead of null when there is no successor slot, so callers can
        /// use Any directly.
        /// </summary>
        private static IEnumerable<Article> GetArticlesOfSuccessorSlot([NotNull] Slot slot, [NotNull] ISolutionGraph solutionGraph)
        {
            var succSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slot);
            if (null != succSlot)
            {
                return SlotHelper.GetArticles( solutionGraph, succSlot, false, false);
            }
            return new List<Article>();
        }

        /// <summary>
        /// Only the first interface module found, in rack and slot order, is reported. All three
        /// outputs stay null when none exists.
        /// </summary>
        private void GetInterfaceModuleInfos([NotNull] ISolutionGraph deviceGraph, [CanBeNull] out Article interfaceModule, [CanBeNull] out Slot interfaceModuleSlot, [CanBeNull] out Rack interfaceModuleRack)
        {
            interfaceModule = null;
            interfaceModuleSlot = null;
            interfaceModuleRack = null;

            var device = GetDevice(deviceGraph);

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var articles = SlotHelper.GetArticles(deviceGraph, slot, false, false);
                    foreach (var currentModule in articles)
                    {
                        if (!ProductService.IsMemberOfArticleGroup(currentModule.Mlfb, "Interfacemodule")) continue;
                        interfaceModule = currentModule;
                        interfaceModuleSlot = slot;
                        interfaceModuleRack = rack;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Iterate through all succeeding empty slots. If an 'feedin' module is split through a module with a special business context (Efficient or EnergyMeter) return the slot afterwards.
        /// </summary>
        [CanBeNull]
        private Slot GetNextSlotWithoutSpecialBusinessContextRecursive([NotNull] ISolutionGraph deviceGraph, [CanBeNull] Slot slot)
        {
            if (null == deviceGraph) throw new ArgumentNullException("deviceGraph");

            if (null == slot)
            {
                return null;
            }

            if (CheckSpecialBusinessContext(SlotHelper.GetModule(deviceGraph, slot), deviceGraph, ProductService))
            {
                return GetNextSlotWithoutSpecialBusinessContextRecursive(deviceGraph, SlotHelper.GetSuccessorSlot(deviceGraph, slot));
            }

            return slot;
        }

        private bool IsMotorstarterModule([NotNull] string mlfb)
        {
            return ProductService.IsMemberOfArticleGroup(mlfb, "MotorStarter");
        }

        /// <summary>
        /// Flags a base unit whose Einspeisung property is "Ohne" in the first regular slot right
        /// of the interface module, because that slot must hold the feed-in base unit.
        /// </summary>
        protected override void OnDeviceSelected([NotNull] ISolutionGraph deviceGraph)
        {
            // if there no interface module -> exit
            Article interfaceModule;
            Slot interfaceModuleSlot;
            Rack interfaceModuleRack;
            GetInterfaceModuleInfos(deviceGraph, out interfaceModule, out interfaceModuleSlot, out interfaceModuleRack);
            if (null == interfaceModule) return;

            // if module has no mlfb -> not possible to check
            if (String.IsNullOrEmpty(interfaceModule.Mlfb))
            {
                return;
            }

            var rule = this;
            var device = GetDevice(deviceGraph);

            // get next slot after the interface module
            var nextSlotRightOfInterfaceModuleSlot = deviceGraph.GetSlot(deviceGraph.GetRack(interfaceModuleSlot), interfaceModuleSlot.SlotPositionInRack + 1);

            // If next slot right of the interface module slot is in special business context -> get next slot after the slot in special business context.
            Module interfaceModuleSlotNextModule = SlotHelper.GetModule(deviceGraph, nextSlotRightOfInterfaceModuleSlot);
            if (interfaceModuleSlotNextModule != null && CheckSpecialBusinessContext(interfaceModuleSlotNextModule, deviceGraph, ProductService))
            {
                nextSlotRightOfInterfaceModuleSlot = GetNextSlotWithoutSpecialBusinessContextRecursive(
                    deviceGraph,
                    nextSlotRightOfInterfaceModuleSlot);

                // The rack ends inside the special-context run, so there is no slot to check.
                if (null == nextSlotRightOfInterfaceModuleSlot)
                {
                    return;
                }
            }

            // It is allowed to put a motor starter there after the interface module
            if (SuccessorSlotOfSlotRightOfImIsMotorstarter(nextSlotRightOfInterfaceModuleSlot)) return;

            // add constraint violation if the next slot (right of the IM) has a baseunit without feeding inside
            foreach (var article in SlotHelper.GetArticles(deviceGraph, nextSlotRightOfInterfaceModuleSlot, false, false))
            {
                //Pruefung, ob der Steckplatz rechts vom IM mit einer Basiseinheit ohne Einspeisung belegt ist
                if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "BaseUnit")
                    && ProductService.GetArticlePropertyValue(article.Mlfb, "Einspeisung").AsString(null) == "Ohne")
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Parent = device, Object = article, Rule = rule });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // Only one violation is added per device.
                    return;
                }
            }
        }

        /// <summary>
        /// Uses SolutionGraph rather than the device graph that OnDeviceSelected received.
        /// </summary>
        private bool SuccessorSlotOfSlotRightOfImIsMotorstarter([CanBeNull] Slot slot)
        {
            return GetArticlesOfSuccessorSlot(slot, SolutionGraph).Any(article => IsMotorstarterModule(article.Mlfb));
        }

        public override bool When()
        {
            // Runs only after OneBaseUnitPerModuleRule has inserted its passed fact, so each
            // module here is known to have at most one base unit.
            var oneBaseUnitPerModuleRulePassedFacts = FactLocator.Resolve<IRulePassedFact<OneBaseUnitPerModuleRule>>(this);
            if (null == oneBaseUnitPerModuleRulePassedFacts.FirstOrDefault())
            {
                return false;
            }

            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
