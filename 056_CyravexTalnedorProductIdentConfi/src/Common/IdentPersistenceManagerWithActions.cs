/*
 * Saves a device's user selections along with a deferred list of graph edits chosen by the device
 * type. GetActions is an iterator, so its body, including the service-locator lookups and the
 * reads of model options, runs only as the user selection service enumerates it. Each edit either
 * brings one typed outgoing connection in line with the target id picked in the model, or sets the
 * "ShowNoArticlesWarning" property on the device.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Model.Helper;
    using Business.SelectionTool.Services;
    using Graph;
    using Helper;
    using Logging;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Helper;
    using Talnedor.Base.UserSelection.Engine.Model;
    using Model = Business.SelectionTool.Model;
    using UserSelection = Talnedor.Base.UserSelection.Engine.Model;

    internal class IdentPersistenceManagerWithActions : UserSelectionPersistenceManager
    {
        public IdentPersistenceManagerWithActions(ILogger logger, Device identifiable, IUserSelectionService userSelectionService)
            : base(logger, identifiable, userSelectionService)
        {
        }

        /// <summary>
        /// Builds a new connection of the given type from this device to the identifiable found in
        /// the solution graph under targetId.
        /// </summary>
        private void AddConnection(string targetId, ISolutionGraph solutionGraph, string connectionType)
        {
            Connection connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = connectionType;

            Identifiable target = solutionGraph.GetIdentifiable<Identifiable>(targetId);

            ConnectionHelper.Add(solutionGraph, connection, (Device)this.Identifiable, target);
        }

        /// <summary>
        /// Only the first outgoing connection of this type is considered. Cases: none and null id,
        /// nothing; none and an id, add; same target, keep; another target, e.g. "A" to "B", remove
        /// then add; existing and null id, remove.
        /// </summary>
        private void ChangeConnection(string targetId, ISolutionGraph solutionGraph, string connectionType)
        {
            Connection connection = ConnectionHelper.GetDirectOutgoingConnections(solutionGraph, (Identifiable)this.Identifiable, c => c.ConnectionType == connectionType).FirstOrDefault();

            if (null == connection)
            {
                if (null == targetId)
                {
                    return;
                }

                this.AddConnection(targetId, solutionGraph, connectionType);

                return;
            }

            if (null != targetId)
            {
                if (connection.Target.Id == targetId)
                {
                    return;
                }

                // The old connection is removed before the new one is added, so the device keeps
                // at most one connection of this type from this path.
                solutionGraph.Remove(connection);
                this.AddConnection(targetId, solutionGraph, connectionType);

                return;
            }

            solutionGraph.Remove(connection);
        }

        /// <summary>
        /// The type checks are not exclusive. "RfidSystems" yields a communication action, a
        /// transponder action and the IO-Link actions, while "HandheldSystems" yields only the last
        /// two.
        /// </summary>
        private IEnumerable<Action> GetActions(IGraph model)
        {
            ISolutionGraph solutionGraph = ServiceLocation.ServiceLocator.Current.GetInstance<ISolutionGraph>();
            IProductService productService = ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>();
            var device = (Device)this.Identifiable;

            if (device.DeviceTypeId == "RfidSystems" || device.DeviceTypeId == "CodeReadingSystems")
            {
                UserSelection.UserSelectionConfiguratorOptionalString communicationTargetIdOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(model);

                // The option value is read when enumeration reaches this point and is captured by
                // the lambda. Running the action later therefore uses that value, not a fresh read
                // of the model.
                string communicationTargetId = communicationTargetIdOption.GetValueOrDefault(null);

                yield return () => this.ChangeConnection(communicationTargetId, solutionGraph, "IdentCommunication");
            }

            if (device.DeviceTypeId == "RfidSystems" || device.DeviceTypeId == "HandheldSystems")
            {
                UserSelection.UserSelectionConfiguratorOptionalString transponderTargetIdOption = RfidStructureHelper.GetIdentTransponderDeviceOption(model);

                string transponderTargetId = transponderTargetIdOption.GetValueOrDefault(null);

                yield return () => this.ChangeConnection(transponderTargetId, solutionGraph, "IdentTransponder");

                foreach (Action action in ActionsHelper.UpdateIoLinkAction(model, solutionGraph, device, productService))
                {
                    yield return action;
                }
            }

            if (device.DeviceTypeId == "IdentCommunication")
            {
                // Computed during enumeration, so the property gets the connection type that was
                // set at that moment.
                var needsArticle = IdentCommunicationNeedsArticle(model);

                // Formatting with the invariant culture stores "True" or "False", whatever the UI
                // culture.
                yield return () => device.SetProperty("ShowNoArticlesWarning", needsArticle.ToString(CultureInfo.InvariantCulture), true);
            }
        }

        /// <summary>
        /// Returns false for the "Other" and "ForeignIoLinkMaster" connection types, and true for
        /// any other value.
        /// </summary>
        private static bool IdentCommunicationNeedsArticle(IGraph model)
        {
            UserSelection.UserSelectionConfiguratorOptionalString connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);

            if (connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.Other"))
            {
                return false;
            }

            if (connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster"))
            {
                return false;
            }

            return true;
        }

        public override void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            // LastSavedSelections is set before the save call, so the service receives the same
            // formatted selections that are stored here.
            this.LastSavedSelections = UserSelectionHelper.GetFormattedUserSelections(model);

            IEnumerable<Action> actions = this.GetActions(model);

            this.UserSelectionService.Save(this.Identifiable, mlfbs, this.MlfbsToKeep, this.LastSavedSelections, this.UserSelectionsKey, actions);
        }
    }
}
