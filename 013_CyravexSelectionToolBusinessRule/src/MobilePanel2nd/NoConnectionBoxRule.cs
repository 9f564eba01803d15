/*
 * Warns about MobilePanel2nd devices that have no connection of type "ConnectionBox". When waits
 * for base.When and SetUserSelectionsAutoRule's passed fact, then iterates only MobilePanel2nd
 * devices. For each one OnDeviceSelected adds a constraint violation pointing at the device if it
 * has no such connection.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.Auto;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel2nd
{
    public class NoConnectionBoxRule : BaseDeviceRule
    {
        public NoConnectionBoxRule()
        {
            RuleType = "Warning";
        }

        private bool ExistsConnectionBoxConnection(Device device)
        {
            return GetDeviceConnections(device, "ConnectionBox").Any();
        }

        private IEnumerable<Connection> GetDeviceConnections(Device device, string connectionType)
        {
            // Connections are looked up in the whole SolutionGraph rather than the device
            // subgraph, then filtered by an exact, case-sensitive type match.
            return ConnectionHelper.GetConnections(SolutionGraph, device, false, null).Where(conn => conn.ConnectionType == connectionType);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // A single ConnectionBox connection is enough to skip the warning.
            if (ExistsConnectionBoxConnection(device))
            {
                return;
            }

            var violation = new RuleConstraintViolation { Object = device, Rule = this };
            ConstraintViolations.Add(violation);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The resolved sequence is never null, so an empty result means the fact is not present yet.
            if (!FactLocator.Resolve<IRulePassedFact<SetUserSelectionsAutoRule>>(this).Any())
            {
                return false;
            }

            // The iteration result becomes the rule's When result, unlike the auto rules that
            // always return true.
            return IterateDevices(d => "MobilePanel2nd" == d.DeviceTypeId);
        }
    }
}
