/*
 * Info rule implementing IAcknowledgebalRule that reports a PanelIpc477DPro device whose IPC
 * article needs control elements while none is plugged into its racks. OnDeviceSelected stores
 * every device graph, and Then evaluates them one by one. Because it derives from
 * PureBaseDeviceRule rather than BaseDeviceRuleIpc, it does not get that class's
 * AllAutoRulesCompletedRule check.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Ipc.Auto;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class IpcNeedControlElementsRule : PureBaseDeviceRule, IAcknowledgebalRule
    {
        public IpcNeedControlElementsRule()
        {
            RuleType = RuleTypes.Info;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                // Only the first article recognised as an IPC decides whether control elements are
                // required.
                var ipcMlfb = DeviceHelper.GetArticles<Article>(deviceGraph, device).FirstOrDefault(article => ProductService.IsIpc(article.Mlfb));
                
                if (ipcMlfb == null) continue;
                if (!IpcMlfbsForControlElementsHelper.DoesIpcNeedControlElements(ipcMlfb.Mlfb))
                    continue;

                var controlElements = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device)
                    .Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "ControlElement")).Any();

                // Racks that hold other modules but no ControlElement-group article still trigger
                // the message.
                if (!controlElements)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            // Unlike the sibling rules, only PanelIpc477DPro is matched here.
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId);
        }
    }
}
