/*
 * Keeps each S7-1500 software controller's IPC connections in line with the IPC picked in its user
 * selections. OnDeviceSelected reads the stored IPC id and looks the device up in the solution
 * graph. It then removes every "SoftwareControllerIpc" connection that does not lead to that IPC,
 * and adds one if none is left. When the IPC id is empty, every such connection is removed and
 * none is added. Then inserts a pass fact for this rule after the base work.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto
{
    /// <summary>
    /// Keeps a software controller's "SoftwareControllerIpc" connection in step with the existing
    /// IPC stored in its user selections.
    /// </summary>
    public class SetUserSelectionsAutoRule : BaseSetUserSelectionsRule
    {
        private const string ExistingIpcOptionName = "SoftwareControllerConfigurator.MainPage.ExistingIpc";

        private const string ConnectionType = "SoftwareControllerIpc";

        public SetUserSelectionsAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var softwareController = GetDevice(deviceGraph);
            if (softwareController == null)
                return;

            // The IPC is stored by its identifier; an empty or stale one means no IPC.
            var existingIpcSelection = GetUserSelections(softwareController).FirstOrDefault(item => item.Key == ExistingIpcOptionName);
            var existingIpc = string.IsNullOrEmpty(existingIpcSelection.Value)
                ? null
                : SolutionGraph.GetIdentifiable<Device>(existingIpcSelection.Value);

            CheckSolutionLoading(softwareController, existingIpc, ConnectionType);

            // Connections to any other device are dropped; the selected IPC is connected once.
            var connections = GetDeviceConnections(softwareController, ConnectionType).ToList();
            // With no IPC every connection counts as stale; e.g. connections to A and B with IPC B
            // leave [A] as stale.
            var staleConnections = connections.Where(conn => existingIpc == null || conn.Target.Id != existingIpc.Id).ToArray();
            if (staleConnections.Any())
            {
                ConnectionHelper.Remove(SolutionGraph, staleConnections);
            }

            // Equal counts mean no kept connection reaches the IPC. For example, [A] with IPC B
            // gives 1 == 1, so B is connected, and an empty list gives 0 == 0. [A, B] with IPC B
            // gives 2 != 1, so nothing is added.
            if (existingIpc != null && connections.Count == staleConnections.Length)
            {
                AddConnection(softwareController, existingIpc, ConnectionType);
            }
        }

        public override void Then()
        {
            base.Then();
            // Inserted after base.Then, so the pass fact follows the base rule's own work.
            FactLocator.Insert(new RulePassedFact<SetUserSelectionsAutoRule>(), this);
        }

        public override bool When()
        {
            if (base.When() == false)
                return false;

            return IterateDevices(d => "S7_1500_Software_Controller" == d.DeviceTypeId);
        }
    }
}
