/*
 * Base class for triggered actions that read option values either from the action's own option
 * model or from devices linked to the current device in a solution graph. The constructor stores
 * the graph and device, then maps the device type id to an IdentSystemType once. Lookups follow a
 * connection of a given type (outgoing first, else incoming). They resolve its target as a device
 * or an article, and read the user selections persisted on a device under "UserSelections".
 * Results are a string plus a flag, and an empty string with false means nothing was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal abstract class CommonSystemTriggeredAction : IdentTriggeredActionBase
    {
        /// <summary>
        /// Source for every connection, device and article lookup made by the helpers below.
        /// </summary>
        protected ISolutionGraph SolutionGraph { get; }

        protected CommonSystemTriggeredAction(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer)
        {
            SolutionGraph = solutionGraph;
            CurrentDevice = currentDevice;
            // Must run after CurrentDevice is assigned, because GetIdentTypeSystem reads
            // CurrentDevice.DeviceTypeId.
            IdentSystemType = GetIdentTypeSystem();
        }

        protected Device CurrentDevice { get; }

        public IdentSystemType IdentSystemType { get; }

        protected Tuple<string, bool> GetAntennaOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("AntennaMlfb");
        }

        protected Tuple<string, bool> GetCommunicationOptionFromConnection()
        {
            // TryGetConnection accepts either direction and throws if the current device has one
            // of each.
            var communicationConnection = TryGetConnection("IdentCommunication");
            if(communicationConnection == null)
            {
                return Tuple.Create(string.Empty, false);
            }
            // The connection target may be a device or an article, so the device case is tried
            // first and the article case is the fallback.
            var otherDevice = SolutionGraph.GetIdentifiable<Device>(communicationConnection.Target.Id);
            if (null != otherDevice && otherDevice.DeviceTypeId == "IdentCommunication")
            {
                // Reads the persisted selections of the device reached through the same
                // IdentCommunication connection.
                var userSelections = GetUserSelectionFromTarget("IdentCommunication");
                if (!userSelections.Any())
                {
                    return Tuple.Create(string.Empty, false);
                }

                return GetCommunicationOptionFromUserSelections(userSelections);
            }
            var existingArticle = SolutionGraph.GetIdentifiable<Article>(communicationConnection.Target.Id);
            if (null != existingArticle)
            {
                // A directly connected article yields its Mlfb with the flag set.
                return Tuple.Create(existingArticle.Mlfb, true);
            }
            return Tuple.Create(string.Empty, false);
        }

        /// <summary>
        /// Resolves the option's value as a device or article id, in the same order as
        /// GetCommunicationOptionFromConnection; an option without a value yields ("", false).
        /// </summary>
        protected Tuple<string, bool> GetCommunicationOption(UserSelectionConfiguratorOptionalString identCommunicationOption)
        {
            if(!identCommunicationOption.HasValue)
            {
                return Tuple.Create(string.Empty, false);
            }

            var connectedDevice = SolutionGraph.GetIdentifiable<Device>(identCommunicationOption.Value);
            if (null != connectedDevice && connectedDevice.DeviceTypeId == "IdentCommunication")
            {
                var userSelections = GetUserSelectionFromTarget("IdentCommunication");
                if (!userSelections.Any())
                {
                    return Tuple.Create(string.Empty, false);
                }

                return GetCommunicationOptionFromUserSelections(userSelections);
            }
            var existingArticle = SolutionGraph.GetIdentifiable<Article>(identCommunicationOption.Value);
            if (null != existingArticle)
            {
                return Tuple.Create(existingArticle.Mlfb, true);
            }
            return Tuple.Create(string.Empty, false);
        }

        /// <summary>
        /// Both First calls throw InvalidOperationException if no key ends with "ConnectionType" or
        /// "CommunicationModuleMlfb". The flag is true only for the NonIoLinkModule and
        /// SiemensIoLinkMaster types. For example, NonIoLinkModule with a null module Mlfb gives
        /// ("", true), and ForeignIoLinkMaster with a module Mlfb gives (that Mlfb, false).
        /// </summary>
        public static Tuple<string, bool> GetCommunicationOptionFromUserSelections(List<KeyValuePair<string, string>> userSelection)
        {
            var connectionTypeOption = userSelection.First(item => item.Key.EndsWith("ConnectionType"));
            // A connection type that was stored without a value counts as no result.
            if (connectionTypeOption.Value == null)
            {
                return Tuple.Create(string.Empty, false);
            }
            bool isIoLinkModuleSelected = connectionTypeOption.Value == "RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule"
                || connectionTypeOption.Value == "RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster";

            return Tuple.Create(userSelection.First(item => item.Key.EndsWith("CommunicationModuleMlfb")).Value ?? string.Empty, 
                isIoLinkModuleSelected);
        }

        /// <summary>
        /// Unlike TryGetConnection, only outgoing connections are searched. The first match wins,
        /// and none gives an empty string.
        /// </summary>
        protected string GetConnectedDeviceId(string connectionType)
        {
            var connection = SolutionGraph.GetDirectOutgoingConnections(CurrentDevice, conn => conn.ConnectionType == connectionType)
                .FirstOrDefault();
            if (connection == null)
            {
                return string.Empty;
            }
            return connection.Target.Id;
        }

        /// <summary>
        /// First tries the communication module Mlfb option, falling back to the connection when
        /// needed. If that result is hidden or empty, the answer comes from resolving the ident
        /// communication device option instead.
        /// </summary>
        protected Tuple<string, bool> GetCommunicationModuleAndVisiblity(IGraph model)
        {
            var identCommunicationCommunicationOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            var communicationOption = GetOptionValueAndVisibility(identCommunicationCommunicationOption, GetCommunicationOptionFromConnection);

            if(!communicationOption.Item2 || string.IsNullOrEmpty(communicationOption.Item1))
            {
                var identCommunicationOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);
                return GetCommunicationOption(identCommunicationOption);
            }
            return communicationOption;
        }

        protected Tuple<string, bool> GetHandHeldAntennaOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("HandheldAntennaMlfb");
        }

        protected Tuple<string, bool> GetHandheldReaderOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("HandheldReaderMlfb");
        }

        /// <summary>
        /// Any device type id not listed falls back to IdentPlantConfiguration.
        /// </summary>
        private IdentSystemType GetIdentTypeSystem()
        {
            switch (CurrentDevice.DeviceTypeId)
            {
                case "IdentPlantConfiguration":
                    return IdentSystemType.IdentPlantConfiguration;
                case "IdentCommunication":
                    return IdentSystemType.IdentCommunication;
                case "IdentTransponder":
                    return IdentSystemType.IdentTransponder;
                case "RfidSystems":
                    return IdentSystemType.RfidSystems;
                case "CodeReadingSystems":
                    return IdentSystemType.CodeReaderSystems;
                case "HandheldSystems":
                    return IdentSystemType.HandheldSystems;
                default:
                    return IdentSystemType.IdentPlantConfiguration;
            }
        }

        protected Tuple<string, bool> GetOptionalAntennaOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("OptionalAntennaMlfb");
        }

        /// <summary>
        /// Matches by key suffix, so the first key in list order that ends with optionName wins. A
        /// key ending in "HandheldAntennaMlfb" or "OptionalAntennaMlfb" also ends in "AntennaMlfb".
        /// </summary>
        private Tuple<string, bool> GetOptionFromTransponderConnection(string optionName)
        {
            var userSelections = GetUserSelectionFromTarget("IdentTransponder");
            if (!userSelections.Any())
            {
                return Tuple.Create(string.Empty, false);
            }

            var antennaEntry = userSelections.FirstOrDefault(item => item.Key.EndsWith(optionName));
            // FirstOrDefault on KeyValuePair returns a default pair with a null Value, so a
            // missing key and a null value both give ("", false).
            if (antennaEntry.Value == null)
            {
                return Tuple.Create(string.Empty, false);
            }

            return Tuple.Create(antennaEntry.Value, true);
        }

        /// <summary>
        /// An option with a value returns that value and its visibility. A null option uses the
        /// connection callback. An option without a value returns ("", visibility) for plant
        /// configuration and uses the callback for any other system. For example, an empty option
        /// on an RfidSystems device takes the value from the connection.
        /// </summary>
        protected Tuple<string, bool> GetOptionValueAndVisibility(UserSelectionConfiguratorOptionalString option, Func<Tuple<string, bool>> getOptionFromConnection)
        {
            if (option != null && option.HasValue)
            {
                return Tuple.Create(option.Value, option.Visible);
            }
            else if (option == null)
            {
                return getOptionFromConnection.Invoke();
            }
            else if (IdentSystemType == IdentSystemType.IdentPlantConfiguration)
            {
                // HasValue is always false on this branch, so the value returned is the empty
                // string.
                return Tuple.Create(option.HasValue ? option.Value : string.Empty, option.Visible);
            }
            return getOptionFromConnection.Invoke();
        }

        protected Tuple<string, bool> GetReaderOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("ReaderMlfb");
        }

        protected Tuple<string, bool> GetTransponderOptionFromConnection()
        {
            return GetOptionFromTransponderConnection("TransponderMlfb");
        }

        /// <summary>
        /// Returns an empty list when no connection of the type exists or its target is not a
        /// device. The fallback passed to the persistence helper yields no entries.
        /// </summary>
        protected List<KeyValuePair<string, string>> GetUserSelectionFromTarget(string connectionType)
        {
            var communicationDevice = TryGetConnection(connectionType);
            if (null == communicationDevice)
            {
                return new List<KeyValuePair<string, string>>();
            }
            var otherDevice = SolutionGraph.GetIdentifiable<Device>(communicationDevice.Target.Id);
            if (null == otherDevice)
            {
                return new List<KeyValuePair<string, string>>();
            }
            return UserSelectionPersistenceHelper.GetUserSelections(otherDevice,
                d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList();
        }

        /// <summary>
        /// Only the first match in each direction is considered. Matches in both directions throw,
        /// and no match returns null.
        /// </summary>
        public Connection TryGetConnection(string connectionType)
        {
            Connection connection = SolutionGraph.GetDirectOutgoingConnections(CurrentDevice, conn => conn.ConnectionType == connectionType)
                .FirstOrDefault();
            Connection communicationConnection = SolutionGraph.GetDirectIncomingConnections(CurrentDevice, conn => conn.ConnectionType == connectionType)
                .FirstOrDefault();


            if (connection != null && communicationConnection != null)
            {
                throw new IdentConfiguratorException("Two same Ident-Connections. It is not allowed. Check where are: " + connectionType + " made.");
            }

            if (connection == null)
            {
                connection = communicationConnection;
            }

            return connection;
        }
    }
}
