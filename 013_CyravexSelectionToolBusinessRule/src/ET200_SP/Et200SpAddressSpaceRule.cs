/*
 * Raises an error when the summed input address space of the modules in an ET200_SP device's first
 * rack exceeds 2048 bytes. OnDeviceSelected finds a CPU that is not an open controller and leaves
 * it out of the sum, then adds each other module's input space. Above the limit it adds a
 * violation and retracts the device and its graph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class Et200SpAddressSpaceRule : BaseDeviceRuleEt200Sp
    {
        // Members
        private readonly ValueWithUnit _maxAdressSpace = ValueWithUnit.Create(2048.0, Unit.Byte);
        private readonly ValueWithUnit _additionalAddressSpaceForAl = ValueWithUnit.Create(512.0, Unit.Byte);

        // Constructor
        public Et200SpAddressSpaceRule()
        {
            RuleType = "Error";
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            // No rack found for the device
            if (rack == null)
                return;

            var pluggedModules = deviceGraph.GetPluggedModules(rack).ToList();

            var cpu = pluggedModules.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "OpenController"));
            // Without such a CPU the rack is not checked at all.
            if (cpu == null)
                return;
            pluggedModules.Remove(cpu);

            ValueWithUnit sum = ValueWithUnit.CreateNull(Unit.Byte);
            foreach (var module in pluggedModules)
            {
                ValueWithUnit adressSpaceIn;
                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "EnergyMeter"))
                {
                    // Energy meters read their input space from the module instance property,
                    // using "0" when it is absent or not a string. All other modules read the
                    // catalogue property of their article.
                    adressSpaceIn = ValueWithUnit.Create((module.GetProperty("AddressSpaceInput") as string) ?? "0", Unit.Byte, null);
                }
                else
                {
                    adressSpaceIn = ProductService.GetArticlePropertyValue(module.Mlfb, "AdressSpaceInput");
                }
                sum += adressSpaceIn;
            }

            // Exactly 2048 bytes still passes. For example, four modules of 512 bytes sum to 2048
            // and return here, while a fifth makes the check fail.
            if (sum <= _maxAdressSpace)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Object = device,
                InvolvedObjects = new object[] { cpu, _maxAdressSpace },
                Rule = this
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }


        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
