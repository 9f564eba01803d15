using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    /// <summary>
    /// Informs once per device that holds a module for the Ex zone (its "ExZone" article property,
    /// interface modules and CPUs left out, as in <see cref="ExZoneInfoRule"/>) while the active
    /// backplane bus ("ActiveBackplaneBus") is not switched on for the device.
    /// </summary>
    public class AutoActiveBackplaneBusForExModuleRule : BaseDeviceRuleEt200M, IAcknowledgebalRule
    {
        private static readonly IList<string> NotCheckedArticleGroups = new List<string> { "Interfacemodule", "Cpu" };

        public AutoActiveBackplaneBusForExModuleRule()
        {
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device || GraphPropertiesHelper.GetBooleanPropery(device, DeviceProperties.Keys.ActiveBackplaneBus))
            {
                return;
            }

            var exModule = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .Where(module => !ProductService.GetArticleGroupNames(module.Mlfb).Intersect(NotCheckedArticleGroups).Any())
                .FirstOrDefault(module => ProductService.GetArticlePropertyValue(module.Mlfb, "ExZone").AsBool());
            if (null == exModule)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name, exModule } });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
