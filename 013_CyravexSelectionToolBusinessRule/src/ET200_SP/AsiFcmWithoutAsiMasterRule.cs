/*
 * Raises an "Info" violation for an ET200_SP device that holds a fail-safe AS-i communication
 * module but no AS-i master. It works in two steps. OnDeviceSelected only stores each device graph
 * as a When result. Then() walks the stored graphs and checks the articles plugged in their racks.
 * No facts are retracted, so the device stays in play for other rules.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AsiFcmWithoutAsiMasterRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {
        public AsiFcmWithoutAsiMasterRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            // The real check is deferred to Then(), which reads these stored graphs back through
            // GetWhenResultObjects.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var plugedModules = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).ToList();

                // A module counts only if it is in all three groups at once; for example, a
                // fail-safe communication module outside "AsiModule" does not trigger the rule.
                // Any single "AsiMaster" module anywhere in the racks suppresses the violation.
                if (plugedModules.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationModule") && ProductService.IsMemberOfArticleGroup(module.Mlfb, "Failsafe") && ProductService.IsMemberOfArticleGroup(module.Mlfb, "AsiModule"))
                    && !plugedModules.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "AsiMaster")))
                {
                    var constraintViolation = new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    };

                    ConstraintViolations.Add(constraintViolation);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }
    }
}
