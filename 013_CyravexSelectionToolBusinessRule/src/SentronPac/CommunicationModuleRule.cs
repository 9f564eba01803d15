using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.SentronPac.Auto;

namespace Cyravex.SelectionTool.Business.Rules.SentronPac
{
    /// <summary>
    /// Reports an error for a module plugged into a SENTRON PAC that does not belong to the
    /// article group of the meter's own model, the only modules the catalog offers for it (compact
    /// holders aside).
    /// </summary>
    public class CommunicationModuleRule : BaseDeviceRule
    {
        private static readonly string[] ModelGroups = { "SentronPac3100", "SentronPac3200", "SentronPac4200", "SentronPac5000" };

        public CommunicationModuleRule()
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

            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var modelGroup = ModelGroups.FirstOrDefault(group => ProductService.IsMemberOfArticleGroup(rack.Mlfb, group));
                if (null == modelGroup)
                {
                    continue;
                }

                var module = RackHelper.GetPluggedModules(deviceGraph, rack).FirstOrDefault(m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, modelGroup) && !ProductService.IsMemberOfArticleGroup(m.Mlfb, "SentronPacKompakthalter"));
                if (null != module)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { module, rack } });
                    return;
                }
            }
        }

        public override bool When()
        {
            // The check waits until the automatic rules have built the meter's slots.
            return base.When() && IsDone<AllAutoRulesCompletedRule>() && IterateDevices(d => "SentronPac" == d.DeviceTypeId);
        }
    }
}
