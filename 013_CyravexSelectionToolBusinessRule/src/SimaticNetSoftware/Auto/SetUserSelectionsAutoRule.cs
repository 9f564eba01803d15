using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.SimaticNetSoftware.Auto
{
    /// <summary>
    /// Keeps a SIMATIC NET software device's "SimaticNetSoftwareIpc" connection in step with the
    /// existing IPC stored in its user selections.
    /// </summary>
    public class SetUserSelectionsAutoRule : BaseSetUserSelectionsRule
    {
        private const string ExistingIpcOptionName = "SimaticNetSoftwareConfigurator.MainPage.ExistingIpc";

        private const string ConnectionType = "SimaticNetSoftwareIpc";

        public SetUserSelectionsAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var softwareDevice = GetDevice(deviceGraph);
            if (softwareDevice == null)
                return;

            // The IPC is stored by its identifier; an empty or stale one means no IPC.
            var existingIpcSelection = GetUserSelections(softwareDevice).FirstOrDefault(item => item.Key == ExistingIpcOptionName);
            var existingIpc = string.IsNullOrEmpty(existingIpcSelection.Value)
                ? null
                : SolutionGraph.GetIdentifiable<Device>(existingIpcSelection.Value);

            CheckSolutionLoading(softwareDevice, existingIpc, ConnectionType);

            // Connections to any other device are dropped; the selected IPC is connected once.
            var connections = GetDeviceConnections(softwareDevice, ConnectionType).ToList();
            var staleConnections = connections.Where(conn => existingIpc == null || conn.Target.Id != existingIpc.Id).ToArray();
            if (staleConnections.Any())
            {
                ConnectionHelper.Remove(SolutionGraph, staleConnections);
            }

            if (existingIpc != null && connections.Count == staleConnections.Length)
            {
                AddConnection(softwareDevice, existingIpc, ConnectionType);
            }
        }

        public override void Then()
        {
            base.Then();
            // AllAutoRulesCompletedRule waits for this fact.
            FactLocator.Insert(new RulePassedFact<SetUserSelectionsAutoRule>(), this);
        }

        public override bool When()
        {
            if (base.When() == false)
                return false;

            return IterateDevices(d => "SimaticNetSoftware" == d.DeviceTypeId);
        }
    }
}
