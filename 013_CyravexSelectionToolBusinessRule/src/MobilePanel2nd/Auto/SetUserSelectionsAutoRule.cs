/*
 * Keeps a second-generation mobile panel's connection-box link and its stored user selections in
 * step with each other. When() enables the rule only if the base check passes and a device of type
 * "MobilePanel2nd" is found. For each selected panel, OnDeviceSelected reads the
 * "ExistingConnectionBoxDevices" selection and removes, replaces or adds "ConnectionBox"
 * connections to match it. It may also reset that selection. It then always serializes the
 * selections through Transform and writes them back onto the panel. Then() records a
 * RulePassedFact for this rule once the base Then has run.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralFinal;

namespace Cyravex.SelectionTool.Business.Rules.MobilePanel2nd.Auto
{
    public class SetUserSelectionsAutoRule : BaseSetUserSelectionsRule
    {
        public SetUserSelectionsAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// The base handler runs first; this rule then works on the panel returned by GetDevice and
        /// stops early when there is none.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var mobilePanel2NdDevice = GetDevice(deviceGraph);
            if (mobilePanel2NdDevice == null)
                return;
            var userSelections = GetUserSelections(mobilePanel2NdDevice);
            // If the key is absent, FirstOrDefault yields a default pair whose Value is null, so
            // the IsNullOrEmpty test below sends that case to the else branch.
            var existingConnectionBoxDevices =
                userSelections.FirstOrDefault(
                    item => item.Key == "MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices");

            if (!string.IsNullOrEmpty(existingConnectionBoxDevices.Value))
            {
                var existingDevice = SolutionGraph.GetIdentifiable<Device>(existingConnectionBoxDevices.Value);

                // The connection box is looked up by the id stored as the selection value.
                CheckSolutionLoading(mobilePanel2NdDevice, existingDevice, "ConnectionBox");

                var recordedObjectList = GetRecordedObjects().ToList();
                // Looks for a recorded association whose source is the panel and whose target is
                // the selected connection-box device.
                var hasCbConnectionAlready =
                    recordedObjectList.OfType<IdentifiableAssociation>().Any(
                        edge =>
                            edge.Source as Device == mobilePanel2NdDevice &&
                            edge.Target as Device == existingDevice);
                // This is true when a recorded "ConnectionBox" connection points at the chosen
                // box, whatever its source.
                var hasCbConnectedAlready =
                    recordedObjectList.OfType<Connection>().Any(
                        conn => conn.ConnectionType == "ConnectionBox" && conn.Target as Device == existingDevice);

                // clear
                if (hasCbConnectionAlready == false && hasCbConnectedAlready &&
                    FactLocator.Resolve<SolutionLoadingFact>(this).Any() == false)
                {
                    // This branch runs only when no matching association was recorded, a matching
                    // connection was, and no SolutionLoadingFact is present. It removes every
                    // panel-to-box connection and nulls the selection so the stored value no
                    // longer names the box.
                    var deviceConns = GetDeviceConnections(mobilePanel2NdDevice,
                            "ConnectionBox");
                    ConnectionHelper.Remove(SolutionGraph, deviceConns.ToArray());
                    userSelections = ResetUserSelection(userSelections).ToList();
                }
                // selected other cd
                else if (null != existingDevice && existingConnectionBoxDevices.Value != null)
                {
                    // All() is true on an empty list, so a panel with no box connection gets the
                    // new one without any removal. If a connection to the chosen box already
                    // exists, nothing changes.
                    var existingConnections =
                        GetDeviceConnections(mobilePanel2NdDevice, "ConnectionBox").ToList();
                    if (existingConnections.All(conn => conn.Target.Id != existingDevice.Id))
                    {
                        if (existingConnections.Any())
                        {
                            ConnectionHelper.Remove(SolutionGraph, existingConnections.ToArray());
                        }
                        AddConnection(mobilePanel2NdDevice, existingDevice, "ConnectionBox");
                    }
                }
            }
            else
            {
                // An empty or missing selection means no box is wanted, so every "ConnectionBox"
                // connection of the panel is removed.
                var deviceConns = GetDeviceConnections(mobilePanel2NdDevice,
                            "ConnectionBox");
                ConnectionHelper.Remove(SolutionGraph, deviceConns.ToArray());
            }

            // Whichever branch ran, the selections are normalized and persisted, so any reset
            // above reaches the device property.
            var comAdapterSettingsSerialized = UserSelectionPersistenceHelper.GetFormattedUserSelections(Transform(userSelections));
            UserSelectionPersistenceHelper.SetUserSelectionsProperty(mobilePanel2NdDevice, comAdapterSettingsSerialized);
        }

        /// <summary>
        /// Drops every entry with the connection-box key, so duplicates collapse to one, then
        /// appends a single entry with a null value. For example, [(K,"7"),(A,"x")] becomes
        /// [(A,"x"),(K,null)].
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ResetUserSelection(
            IEnumerable<KeyValuePair<string, string>> userSelections)
        {
            var keyValuePairs = userSelections.ToList();
            keyValuePairs.RemoveAll(
                item => item.Key.Equals("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices"));
            keyValuePairs.Add(new KeyValuePair<string, string>("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices", null));
            return keyValuePairs;
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetUserSelectionsAutoRule>(), this);
        }

        /// <summary>
        /// Guarantees exactly one connection-box entry, placed last, with a null value turned into
        /// string.Empty. For example, [(K,null),(A,"x")] becomes [(A,"x"),(K,"")]. Only the first
        /// entry's value survives when the key appears more than once.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Transform(
            IEnumerable<KeyValuePair<string, string>> selections)
        {
            var userSelectionList = selections.ToList();
            string comAdapterDevicesValue = userSelectionList.FirstOrDefault(item => item.Key.Equals("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices")).Value;
            userSelectionList.RemoveAll(item => item.Key.Equals("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices"));
            if (!string.IsNullOrEmpty(comAdapterDevicesValue))
            {
                userSelectionList.Add(new KeyValuePair<string, string>("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices", comAdapterDevicesValue));
            }
            else
            {
                userSelectionList.Add(new KeyValuePair<string, string>("MobilePanel2ndConfigurator.MainPage.ExistingConnectionBoxDevices", string.Empty));
            }
            return userSelectionList;
        }

        public override bool When()
        {
            if (base.When() == false)
                return false;

            return IterateDevices(d => "MobilePanel2nd" == d.DeviceTypeId);
        }
    }
}
