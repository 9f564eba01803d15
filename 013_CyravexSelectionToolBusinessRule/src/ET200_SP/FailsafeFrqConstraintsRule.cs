/*
 * Warns about an ET200_SP device holding a module with article number 6ES7136-6RA00-0BF0 unless
 * some ET200_M, ET200_SP or ET200_S device in the same project has a failsafe digital output or
 * digital input/output module. It resolves the global solution graph to find the project and scan
 * its devices, not just the per-device graph. When waits for a passed fact of
 * OneBaseUnitPerModuleRule before running the base checks. The class also implements
 * IAcknowledgebalRule.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeFrqConstraintsRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        public FailsafeFrqConstraintsRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var modulesPluggedInRack = deviceGraph.GetModulesPluggedInRacks(device).ToList();
            // All returns true for an empty module list, so a device with no modules also leaves
            // here.
            if (modulesPluggedInRack.All(module => "6ES7136-6RA00-0BF0" != module.Mlfb)) 
            {
                return;
            }

            // The project lookup needs the global graph; if it is missing, the rule throws instead
            // of skipping the device.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new System.NullReferenceException("solutionGraph");
            }

            var project = solutionGraph.GetParent<Project>(device);

            var devices = solutionGraph.GetDevices(project).Where(dev => dev.DeviceTypeId == "ET200_M" || dev.DeviceTypeId == "ET200_SP" || dev.DeviceTypeId == "ET200_S");

            foreach (var projectDevice in devices)
            {
                var modulesPluggedInRacks = solutionGraph.GetModulesPluggedInRacks(projectDevice);

                // One qualifying module in any matching project device, this one included,
                // suppresses the warning. The module must be in Failsafe and in DigitalOutput or
                // DigitalInputOutput.
                if (modulesPluggedInRacks.Any(mod => (ProductService.IsMemberOfArticleGroup(mod.Mlfb, "DigitalOutput") || ProductService.IsMemberOfArticleGroup(mod.Mlfb, "DigitalInputOutput")) && ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Failsafe")))
                {
                    return;
                }
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        }

        public override bool When()
        {
            // This is checked before base.When, so without a passed OneBaseUnitPerModuleRule fact
            // the base logic is not run.
            var modulesUpdateAcknowledgement = FactLocator.Resolve<IRulePassedFact<OneBaseUnitPerModuleRule>>(this).FirstOrDefault();
            if (modulesUpdateAcknowledgement == null)
            {
                return false;
            }
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
