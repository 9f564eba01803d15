/*
 * Raises an acknowledgeable informational notice when the reserved address space of an ET200_SP
 * device's CPU or interface module leaves too little room for the input or output space in use.
 * OnDeviceSelected reads the reserve from the catalogue and takes the current and maximum input
 * and output space from the calculation service, then compares them. Then inserts a passed fact
 * for this rule after the base handling.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class PayLoadLengthRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        // Constructor
        public PayLoadLengthRule()
        {
            RuleType = "Info";
        }

        // Private methods
        private int GetCalculatedValueAsInt(string limitsKey, Device device, ISolutionGraph deviceGraph)
        {
            var limitAsString = CalculationService.CalculateValueWithUnit(limitsKey, device, deviceGraph);
            // The calculated value is converted straight to an int, following the conversion rules
            // of AsInt.
            return limitAsString.AsInt();
        }

        /// <summary>
        /// Gets the CPU or the Interface module from the device
        /// </summary>
        private Module GetCpuOrInterfaceModule(ISolutionGraph deviceGraph, Device device)
        {
            var allmodules = deviceGraph.GetModules(device, false);
            // The first module in either group wins, so a device with both gets whichever one
            // comes first in the GetModules order.
            return allmodules.FirstOrDefault(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "Interfacemodule") 
                                               || ProductService.IsMemberOfArticleGroup(m.Mlfb, "Cpu"));
        }

        /// <summary>
        /// Gets the property value as integer.
        /// </summary>
        private int GetPropertyValueAsInt(Article article, string propertyKey)
        {
            var propertyValue = ProductService.GetArticlePropertyValue(article.Mlfb, propertyKey);
            return propertyValue.AsInt();
        }


        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var cpuOrInterfaceModule = GetCpuOrInterfaceModule(deviceGraph, device);
            if (null == cpuOrInterfaceModule)
                return;

            var reservedSpace = GetPropertyValueAsInt(cpuOrInterfaceModule, "ReserveAddressSpace");
            // A reserve of zero holds nothing back, so the comparison is skipped.
            if (reservedSpace == 0)
                return;

            var currentAdressSpaceIn = GetCalculatedValueAsInt("Limits.AdressSpaceIn.Current", device, deviceGraph);
            var currentAdressSpaceOut = GetCalculatedValueAsInt("Limits.AdressSpaceOut.Current", device, deviceGraph);
            var maxAdressSpaceIn = GetCalculatedValueAsInt("Limits.AdressSpaceIn.Max", device, deviceGraph);
            var maxAdressSpaceOut = GetCalculatedValueAsInt("Limits.AdressSpaceOut.Max", device, deviceGraph);

            // Usable space is the maximum minus the reserve. For example, a maximum of 256, a
            // reserve of 64 and a current value of 200 give 192 < 200, which is a violation, while
            // a current value of 192 would pass.
            var notValidInput = (maxAdressSpaceIn - reservedSpace) < currentAdressSpaceIn;
            var notValidOutput = (maxAdressSpaceOut - reservedSpace) < currentAdressSpaceOut;

            if (notValidInput || notValidOutput)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });
            }
        }


        public override void Then()
        {
            base.Then();
            // The fact is inserted on every Then call, whether or not a violation was recorded.
            FactLocator.Insert(new RulePassedFact<PayLoadLengthRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);  
        }
    }
}
