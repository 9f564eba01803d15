/*
 * Reports an ET200_SP device when a colour code label accessory on a non-interface module does not
 * match the label that the module's ColourCode property maps to. For each module, its
 * ColorCodeLabel accessories are paired with the module's ColourCode value.
 * ProductService.GetColorCodeLabel turns that value into an expected label Mlfb. Each accessory
 * whose Mlfb differs adds an Error violation and retracts the device and graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>Provides functionality for the type <see cref="ColorCodeLabelForModuleRule" />.
    /// </summary>
    public class ColorCodeLabelForModuleRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>Provides functionality for the type <see cref="ColorCodeLabelForModuleRule" />.
        /// </summary>
        public ColorCodeLabelForModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Called when [device selected].
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modules = deviceGraph.GetModules(device);

            foreach (var module in modules)
            {
                // Interface modules are skipped, so their label accessories are never checked.
                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    continue;
                }

                var accessories = deviceGraph.GetAccessories(module);

                // A label is compared only when the module has a ColourCode value and the lookup
                // yields a non-empty Mlfb; otherwise the accessory passes unchecked. The
                // ColourCode value depends only on the module, yet it is read again for every
                // label accessory.
                foreach (var accessory in accessories.Where(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "ColorCodeLabel")).Select(accessory => new
                {
                    accessory,
                    colorLabelType = ProductService.GetArticlePropertyValue(module.Mlfb, "ColourCode")
                }).Where(a => null != a.colorLabelType).Select(a => new
                {
                    a.accessory,
                    a.colorLabelType,
                    colourLabeMlfb = ProductService.GetColorCodeLabel(a.colorLabelType.AsString())
                }).Where(a => !string.IsNullOrEmpty(a.colourLabeMlfb)).Where(a => a.accessory.Mlfb != a.colourLabeMlfb).Select(a => a.accessory))
                {
                    // Each mismatching label adds its own violation and retract calls, so two
                    // wrong labels on one module give two violations.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        /// <summary>
        /// Called when [before selection update].
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
        }
    }
}
