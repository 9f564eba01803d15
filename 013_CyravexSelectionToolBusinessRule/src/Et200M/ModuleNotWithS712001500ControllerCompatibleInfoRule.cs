/*
 * Emits an acknowledgeable info entry for an ET200_M device when any module plugged in its racks
 * belongs to the NotWithS712001500ControllerCompatible article group. Unlike the error rules here,
 * it retracts no facts after reporting.
 */
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Et200M;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Graph;
using System;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class ModuleNotWithS712001500ControllerCompatibleInfoRule : BaseDeviceRuleEt200M, IAcknowledgebalRule
    {
        public ModuleNotWithS712001500ControllerCompatibleInfoRule()
        {
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Any() stops at the first module found in that group, so each device gets at most one
            // entry.
            if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "NotWithS712001500ControllerCompatible", deviceGraph, ProductService).Any())
            {
                // The device name is the only involved object carried with the violation.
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
