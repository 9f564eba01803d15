/*
 * Reports an error when a LOGO device with a rack mixes modules of the Logo8 article group with
 * modules outside it. The violation's Object is the first Logo8 module and its Parent is the
 * device. After the violation the device and its graph are retracted. When applies base.When and a
 * LOGO device-type filter.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class NoMixingLogoOldAndLogo8Rule : BaseDeviceRuleS7Logo
    {
        public NoMixingLogoOldAndLogo8Rule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var rack = deviceGraph.GetRacks(device).FirstOrDefault();

            // The rack is only checked for existence and is not used further.
            if (null == rack)
            {
                return;
            }

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            Module logo8Digital = modules.FirstOrDefault(mod =>
                ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Logo8"));

            // Without any Logo8 module there is nothing to mix, so the rule stays silent.
            if (logo8Digital == null)
            {
                return;
            }

            // All modules being Logo8 is the accepted case. For example, a Logo8 CPU plus an
            // expansion module outside the group raises the error.
            if (modules.All(mod => ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Logo8")))
            {
                return;
            }


            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Parent = device,
                Object = logo8Digital,
                Rule = this
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);

        }


        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
    }
}
