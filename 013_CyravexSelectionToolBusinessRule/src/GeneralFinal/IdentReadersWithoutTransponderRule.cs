/*
 * Checks every RFID or handheld reader device in the solution graph and records it as a constraint
 * violation when it has no IdentTransponder connection, or as a conformity when it has one. When
 * runs the check once the graph holds any reader or transponder device.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Rule for Ident readers without transponder
    /// </summary>
    public class IdentReadersWithoutTransponderRule : BaseRule
    {
        public IdentReadersWithoutTransponderRule()
        {
            // A missing transponder is reported as a warning rather than an error.
            RuleType = "Warning";
        }

        public override void Then()
        {
            var readers = SolutionGraph.GetIdentifiables<Device>().ToList();
            // Devices of any other type, including the transponders themselves, are neither
            // violations nor conformities.
            foreach (var reader in readers.Where(device => device.DeviceTypeId == "RfidSystems" || device.DeviceTypeId == "HandheldSystems"))
            {
                // A reader needs only one matching connection to pass.
                if (SolutionGraph.GetConnections(reader, false, conn => conn.ConnectionType == "IdentTransponder").FirstOrDefault() == null)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = reader, Rule = this });
                    // Skipping ahead keeps a failing reader from also being listed as a
                    // conformity.
                    continue;
                }

                Conformities.Add(new RuleConformity() { Object = reader, Rule = this });
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            var devices = SolutionGraph.GetIdentifiables<Device>().ToList();

            var hasRfidSystems = devices.Any(device => device.DeviceTypeId == "RfidSystems");
            var hasHandheldSystems = devices.Any(device => device.DeviceTypeId == "HandheldSystems");
            var hasIdentTransponder = devices.Any(device => device.DeviceTypeId == "IdentTransponder");

            // If the graph holds only transponders, When returns true but Then finds no readers
            // and records nothing.
            return hasHandheldSystems || hasRfidSystems || hasIdentTransponder;
        }
    }
}
