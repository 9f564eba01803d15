/*
 * Reports an error when a LOGO8 device carries more modules from the AnalogInputOutput group than
 * its logic module allows. The limit comes from the MaxAnalogModulesCount article property of the
 * first Cpu-group module found. The check is skipped when the device, its rack or its Cpu module
 * is missing, and when the property is null or zero. A Cpu that also belongs to Module230V is
 * always allowed up to four analog modules. The error is attached to the first analog module, with
 * the device as parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Units;

using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class MaxAnalogModulesWith1224Rule : BaseDeviceRuleS7Logo8
    {
        public MaxAnalogModulesWith1224Rule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (ReferenceEquals(null, device))
                return;

            Rack rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (ReferenceEquals(null, rack))
                return;

            IEnumerable<Module> modulesPluggedInRacks = deviceGraph.GetModulesPluggedInRacks(device);

            Module logicModule = modulesPluggedInRacks.FirstOrDefault(mod => ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Cpu"));   // Technically, only 1 Cpu per device is possible, FirstOrDefault just to get one
            if (logicModule == null)
                return;

            ValueWithUnit maxAnalogModulesPropertyValue = ProductService.GetArticlePropertyValue(logicModule.Mlfb, "MaxAnalogModulesCount");
            int maxAnalogModulesCount = (int)maxAnalogModulesPropertyValue.AsInt();
            // A missing property or a value of zero is treated as no limit, so the rule stops
            // here.
            if (maxAnalogModulesPropertyValue.IsNull || maxAnalogModulesCount == 0)
                return;

            IEnumerable<Module> analogModules = modulesPluggedInRacks.Where(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains("AnalogInputOutput"));   // Module plugged into device that belong to Product group AnalogInputOutput
            // If the analog module count is within the article limit, there is no violation. Only
            // counts above the limit reach the 230V exception below.
            if (analogModules.Count() <= maxAnalogModulesCount)
                return;

            // With a 230V Cpu, up to four analog modules are accepted even above the article
            // limit. For example, with a limit of 2, three analog modules pass and five are
            // reported.
            if (modulesPluggedInRacks.Any(module => ProductService.GetArticleGroupNames(module.Mlfb).Contains("Cpu") && ProductService.GetArticleGroupNames(module.Mlfb).Contains("Module230V")) && analogModules.Count() <= 4)
                return;

            // 'MaxCountAnalogModules exceeded' error
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Parent = device,
                Object = analogModules.First(),
                InvolvedObjects = new object[] {(int)maxAnalogModulesCount},
                Rule = this,
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
