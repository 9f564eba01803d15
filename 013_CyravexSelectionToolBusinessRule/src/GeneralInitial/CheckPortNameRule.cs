/*
 * Renames ports of industrial-communication devices to the name that ComboSlotPortHelper derives
 * for them. Each device's ports are collected by a breadth-first walk over outgoing edges. If any
 * port is renamed, the device subgraph is replaced in the global solution graph.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.ComboSlotPort;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class CheckPortNameRule : BaseDeviceAutoRule
    {
        public CheckPortNameRule()
        {
            RuleType = "Auto";
        }

        private bool CheckPort(ISolutionGraph solutionGraph, Device device, Port port)
        {
            var portName = ComboSlotPortHelper.GetPortName(ProductService, solutionGraph, device, port);
            // An empty derived name or one that already matches leaves the port as is; e.g. port
            // "P1" with derived "P1" returns false, while derived "X1 P1" renames it and returns
            // true.
            if (string.IsNullOrEmpty(portName) || port.Name == portName)
            {
                return false;
            }

            port.Name = portName;
            return true;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var changed = false;
            // The ports are materialised into a list before any rename, so the graph walk is
            // finished before names change.
            var ports = Search<IGraph, INode, IEdge>.BreathFirst.OutgoingEdges(deviceGraph, device).OfType<Port>().ToList();
            ports.ForEach(port =>
            {
                var portChanged = CheckPort(deviceGraph, device, port);
                // The flag is only accumulated, so each port is still checked and renamed after an
                // earlier change.
                changed |= portChanged;
            });

            if (changed)
            {
                var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();

            MarkAsDone<CheckPortNameRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IndustrialCommunication.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
