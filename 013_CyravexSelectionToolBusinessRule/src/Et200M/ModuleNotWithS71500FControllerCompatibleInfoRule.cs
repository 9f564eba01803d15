/*
 * When selects ET200_M devices. For each one, OnDeviceSelected asks SolutionProductHelper for the
 * modules plugged in racks that belong to the NotWithS7500FControllerCompatible article group, and
 * adds an info violation naming the device when any are found. The class also implements
 * IAcknowledgebalRule.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    /// <summary>
    /// Informs once per device that a plugged module of the article group
    /// "NotWithS7500FControllerCompatible" cannot be used with an S7-1500 F controller.
    /// </summary>
    public class ModuleNotWithS71500FControllerCompatibleInfoRule : BaseDeviceRuleEt200M, IAcknowledgebalRule
    {
        public ModuleNotWithS71500FControllerCompatibleInfoRule()
        {
            // This uses the RuleTypes.Info constant, where the other rules assign string literals.
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // However many modules match, the device gets a single violation.
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, ArticleProperties.Values.ArticleGroup.NotWithS7500FControllerCompatible, deviceGraph, ProductService).Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
