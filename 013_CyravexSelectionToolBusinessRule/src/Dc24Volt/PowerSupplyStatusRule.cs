/*
 * Acts as a warning rule that reports each selected power supply device, and each device connected
 * to any network fact. A device counts as conforming when its "Dc24VoltNetworkErrorStatus" is
 * "Ok", and as a violation carrying the helper's error text otherwise. When collects both sources
 * as constraints; Then resolves them to devices, drops duplicates and reports each device once.
 * Nothing is collected until the gate rule marking all auto rules complete is done.
 */
namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto;
    using System.Collections.Generic;
    using System.Linq;

    public class PowerSupplyStatusRule : BaseDeviceRule
    {
        public PowerSupplyStatusRule()
        {
            RuleType = "Warning";
        }

        private void ReportStatus(Device device)
        {
            if (string.Equals(device.GetProperty("Dc24VoltNetworkErrorStatus") as string, "Ok"))
            {
                ReportConformity(device);
                return;
            }

            var errorText = Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(device);
            var involvedObjects = new object[] { errorText };

            // The parent is null, so the violation is not attached under another object.
            ReportViolation(null, device, involvedObjects);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        private void ReportConformity(object subject)
        {
            Conformities.Add(new RuleConformity { Object = subject, Rule = this });
        }

        private void ReportViolation(object optionalParent, object subject, object[] involvedObjects)
        {
            var violation = new RuleConstraintViolation { Object = subject, Rule = this, InvolvedObjects = involvedObjects, Parent = optionalParent };
            ConstraintViolations.Add(violation);
        }

        public override void Then()
        {
            base.Then();
            var graphs = GetWhenResultObjects<ISolutionGraph>();
            var networks = GetWhenResultObjects<Network>();

            // Each selected graph is mapped to its device, and network-connected devices are added
            // afterwards without a power-supply filter. A power supply reached both ways appears
            // twice until Distinct removes the copy.
            var devices = graphs.Select(GetDevice).ToList();

            foreach (var network in networks)
            {
                devices.AddRange(NetworkHelper.GetConnectedDevices(SolutionGraph, network));
            }

            foreach (var device in devices.Distinct())
            {
                ReportStatus(device);
            }
        }

        public override bool When()
        {
            if (!this.IsDone<AllAutoRulesCompletedRule>())
            {
                return false;
            }

            // The base result is ignored, so networks are still collected and When returns true
            // even if the base precondition fails.
            base.When();
            var networks = FactLocator.Resolve<Network>(this).ToList();

            foreach (var network in networks)
            {
                WhenResults.Add(new RuleConstraint(network, this));
            }

            IterateDevices(d => DeviceTypes.PowerSupplies.GetAll().Contains(d.DeviceTypeId));
            return true;
        }
    }
}
