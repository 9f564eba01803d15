using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// Reports an error for a serial interface (SI) module whose chosen address space
    /// ("AddressSpaceSerialInterface", e.g. "32Byte") is bigger than the smaller of its input and
    /// output address space. The first such module is named.
    /// </summary>
    public class AddressSpaceSiModuleToBigRule : BaseDeviceRuleEt200S
    {
        public AddressSpaceSiModuleToBigRule()
        {
            RuleType = "Error";
        }

        private bool IsTooBig(Module module)
        {
            var chosen = module.Properties.GetKeyValue(ArticleProperties.Keys.AddressSpaceSerialInterface) as string;
            int chosenBytes;
            if (string.IsNullOrEmpty(chosen)
                || !int.TryParse(chosen.Replace("Byte", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out chosenBytes))
            {
                return false;
            }

            var input = ProductService.GetArticlePropertyValue(module.Mlfb, ArticleProperties.Keys.AdressSpaceInput);
            var output = ProductService.GetArticlePropertyValue(module.Mlfb, ArticleProperties.Keys.AdressSpaceOutput);
            // Missing or zero sizes are not checked, as in the property filter of the address space.
            if (input.IsNull || output.IsNull || 0 == input.AsInt() || 0 == output.AsInt())
            {
                return false;
            }

            return chosenBytes > Math.Min(input.AsInt(), output.AsInt());
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var module = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "SerialInterface", deviceGraph, ProductService).FirstOrDefault(IsTooBig);
            if (null == module) return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { new TextId(module.Mlfb, TextId.TextTypes.ProductText), module.Properties.GetKeyValue(ArticleProperties.Keys.AddressSpaceSerialInterface) }
            });
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "ET200_S");
        }
    }
}
