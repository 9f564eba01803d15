/*
 * Warns about RFID and code-reading devices that have no ident communication connection. When
 * passes only if the base check holds and at least one device of either type exists. Then repeats
 * that type filter and looks up each reader's first IdentCommunication connection. It adds a
 * violation when there is none and the reader's saved user selections do not name an "Other"
 * communication type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    public class IdentReadersWithoutCommunicationRule : BaseRule
    {
        public IdentReadersWithoutCommunicationRule() => this.RuleType = "Warning";

        public override void Then()
        {
            foreach (var device in this.SolutionGraph.GetIdentifiables<Device>().ToList().Where(device => device.DeviceTypeId == "RfidSystems" || device.DeviceTypeId == "CodeReadingSystems"))
            {
                var communicationConnection = this.SolutionGraph
                    .GetConnections(device, false, conn => conn.ConnectionType == "IdentCommunication")
                    .FirstOrDefault();

                // Both conditions must hold. A reader with a connection is never reported, and a
                // reader without one is skipped when its selection names "Other".
                if (null == communicationConnection && CheckCommunicationInUserSelections(device))
                {
                    this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            var devices = this.SolutionGraph.GetIdentifiables<Device>().ToList();

            var containsOneOfTheSpecifiedDeviceTypes =
                devices.Any(device => device.DeviceTypeId == "RfidSystems");
            // The two Any checks are ORed, so a single device of either type is enough for Then to
            // run.
            containsOneOfTheSpecifiedDeviceTypes |=
                devices.Any(device => device.DeviceTypeId == "CodeReadingSystems");
            if (!containsOneOfTheSpecifiedDeviceTypes)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Are there any other communications other than ident-communication besides the ones from the predefined list.
        /// </summary>
        /// <param name="readerDevice">Reader device</param>
        private static bool CheckCommunicationInUserSelections(IBusinessObject readerDevice)
        {
            var userSelectionResults = UserSelectionPersistenceHelper
                .GetUserSelections(readerDevice, device => new List<KeyValuePair<string, string>>(), "UserSelections")
                .ToList();

            // FirstOrDefault on a KeyValuePair returns the default pair when no key matches. Its
            // Value is then null, the next check returns true, and the reader is reported.
            var communicationSelection =
                userSelectionResults.FirstOrDefault(item => item.Key.Contains("ReaderCommunicationType"));
            if (string.IsNullOrEmpty(communicationSelection.Value))
            {
                // An empty or missing selection counts as "not Other". Example: a value of "Other"
                // returns false and suppresses the warning, while any value without that text
                // returns true.
                return true;
            }

            //The value is not null or emtpy therefore we want to show the error, when there exists a communicationSelection and it isn't "Other"!
            return !communicationSelection.Value.Contains("Other");
        }
    }
}
