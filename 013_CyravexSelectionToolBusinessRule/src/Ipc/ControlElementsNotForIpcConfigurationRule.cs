/*
 * Flags PanelIpc477DPro and IndustrialFlatPanelWide devices whose IPC article does not support
 * control elements but still carries control elements or racks, and can correct that by deleting
 * them. OnDeviceSelected stores each device graph as a when-result. Then reads the graphs back
 * through GetWhenResultObjects and raises one error per offending device. Correct later receives
 * such a violation and edits SolutionGraph. Then sets the device as Parent so that Correct can
 * recover it from the violation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Ipc.Auto;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class ControlElementsNotForIpcConfigurationRule : PureBaseDeviceRule,
        IRuleConstraintViolationCorrection
    {
        public ControlElementsNotForIpcConfigurationRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Removes every article in the ControlElement or ControlElementsAccessory group, then
        /// every rack of the device, from the whole SolutionGraph rather than from the per-device
        /// graph, and reports success whenever it does not throw.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            // Relies on Then having stored the device as Parent; any other parent type yields null
            // here.
            var device = violation.Parent as Device;

            var controlElementsToDelete = DeviceHelper.GetArticles<Article>(SolutionGraph, device)
                .Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "ControlElement") ||
                                  ProductService.IsMemberOfArticleGroup(article.Mlfb, "ControlElementsAccessory"));
            SolutionGraph.Remove(controlElementsToDelete);

            var racksToDelete = DeviceHelper.GetRacks(SolutionGraph, device);
            SolutionGraph.Remove(racksToDelete);

            return true;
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
                var ipcMlfbs = DeviceHelper.GetArticles<Article>(deviceGraph, device).ToList();

                if (!ipcMlfbs.Any()) continue;

                // Only the first IPC article is considered, and devices without one are skipped.
                var ipcMlfb = ipcMlfbs.FirstOrDefault(article => ProductService.IsIpc(article.Mlfb));

                if (ipcMlfb == null) continue;
                if (IpcMlfbsForControlElementsHelper.DoesIpcSupportControlElements(ipcMlfb.Mlfb, device))
                    continue;

                var controlElements = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device)
                    .Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "ControlElement"));
                var racks = DeviceHelper.GetRacks(deviceGraph, device);
                // A rack on its own is enough to raise the error, even if nothing is plugged into
                // it.
                if (controlElements || racks.Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation {Parent = device, Object = device, Rule = this});
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId ||
                        DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
