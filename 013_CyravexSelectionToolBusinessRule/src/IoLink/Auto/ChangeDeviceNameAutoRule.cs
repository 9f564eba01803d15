/*
 * Renames each selected IoLink device after the Mlfb of the first article plugged in its racks and
 * its one-based port number. It then replaces the device subgraph and marks itself done in Then.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Specific.IoLink;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class ChangeDeviceNameAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var master = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).FirstOrDefault();
            var selectedPort = IoLinkCommandAndRuleHelper.GetIoLinkDevicePortNumber(device, SolutionGraph);
            // A negative port number is treated as no port, and the name is left unchanged.
            if (selectedPort < 0)
            {
                return;
            }

            // The zero-based port is passed as one-based, so port 0 becomes 1. With no plugged
            // article, the Mlfb part is an empty string.
            var newName = IoLinkCommandAndRuleHelper.CreateProperDeviceName(master == null ? string.Empty : master.Mlfb, selectedPort + 1, ProductService, TextProvider);
            // Skipping a name that is equal when case is ignored avoids a subgraph replacement
            // when nothing changes.
            if (device.Name.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            device.Name = newName;
            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
        }

        public override void Then() {
            base.Then();
            MarkAsDone<ChangeDeviceNameAutoRule>();
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
