/*
 * Rejects an Siplus_Hcs4200 device when a module in its racks sits in a slot that the product
 * service does not allow and that the fallback in HasModuleRightSlotPosition does not accept
 * either. OnDeviceSelected walks the rack modules in order. On the first offending module it
 * reports that module with its slot position, retracts the device and its graph, and stops. At
 * most one violation is therefore raised per device.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft ob sich die gesteckten Baugruppen auf ihren zugewiesenen Positionen befinden.
    /// Dazu wird auch ihre Erlaubnis geprüft, den aktuellen Steckplatz zu wählen.
    /// </summary>
    public class ModuleInWrongSlotRule : PureBaseDeviceRule
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// The fallback decides by article group: PseudoArticle is accepted only at position 0,
        /// Interfacemodule only at 1, InputOutputHcs never, and any other module only at 2 or
        /// higher. The first matching group wins, so a module in both PseudoArticle and
        /// Interfacemodule is judged as PseudoArticle.
        /// </summary>
        private bool HasModuleRightSlotPosition(IArticle module, Slot slot)
        {
            var moduleArticleGruppe = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            if (moduleArticleGruppe.Contains(ArticleGroups.PseudoArticle))
            {
                if (slot.SlotPositionInRack == 0)
                {
                    return true;
                }
            }
            else if (moduleArticleGruppe.Contains(ArticleGroups.Interfacemodule))
            {
                if (slot.SlotPositionInRack == 1)
                {
                    return true;
                }
            }
            else
            {
                // This branch is reached only for modules outside the PseudoArticle and
                // Interfacemodule groups. An InputOutputHcs module reaching it is refused at every
                // position.
                if (moduleArticleGruppe.Contains(ArticleGroups.InputOutputHcs))
                {
                    return false;
                }

                if (slot.SlotPositionInRack >= 2)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
            // A device without rack modules has nothing to check.
            if (!modules.Any())
            {
                return;
            }

            foreach (Module module in modules)
            {
                Slot slot = ArticleHelper.GetSlot(deviceGraph, module);
                // The position fallback is consulted only when the product service refuses the
                // slot. A slot the service allows needs no further check.
                if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, false, device.DeviceTypeId, deviceGraph))
                {
                    if (HasModuleRightSlotPosition(module, slot))
                    {
                        continue;
                    }

                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { module, slot.SlotPositionInRack }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);

                    // Leaving after the first violation means the retracted device is not examined
                    // any further.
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

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
