/*
 * Automatically removes surplus software connections. When reads the current transaction's
 * recorded objects and keeps the software connections among them as the changed set; it must run
 * before Then, which depends on that set. Then checks every connection in the graph. For each
 * software connection it looks at both endpoints, and where a device's connection mode limits its
 * connections, it queues that device's same-type connections that were not changed in this
 * transaction. The queued connections are removed only after all checks finish, and then the rule
 * is marked done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.SoftwareConnections;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// Checks that the count of software connections does not exceed the allowed count for the concerned devices
    /// </summary>
    public class SoftwareConnectionsAutoRule : BaseRule
    {
        /// <summary>
        /// Filled in by When and read by DeleteOldConnection. It decides which connections survive
        /// a conflict.
        /// </summary>
        private List<Connection> _changedConnections;

        /// <summary>
        /// Reset at the start of each Then. It collects removals so the graph is not changed while
        /// connections are still being checked.
        /// </summary>
        private List<Connection> _connectionsToRemove;

        /// <summary>
        /// Throws if a software connection has an endpoint that is not a Device.
        /// </summary>
        private void CheckConnection(Connection connection)
        {
            // Only for software connections
            if (!SoftwareConnectionsHelper.SoftwareConnectionTypes.Contains(connection.ConnectionType))
                return;

            var source = connection.Source as Device;
            var target = connection.Target as Device;
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var softwareDevice = SoftwareConnectionsHelper.GetSoftwareDevice(ProductService, source, target);
            // The endpoint that is not the software device.
            var thisDevice = softwareDevice == source ? target : source;

            // Both lists leave out the connection under check, so "Any" below means there is at
            // least one other connection of the same type.
            var softwareConnections = SolutionGraph.GetAllConnections(softwareDevice, connection.ConnectionType).Where(conn => conn != connection).ToList();
            var thisConnections = SolutionGraph.GetAllConnections(thisDevice, connection.ConnectionType).Where(conn => conn != connection).ToList();

            var softwareConnectionMode = SoftwareConnectionsHelper.GetConnectionMode(ProductService, softwareDevice, connection.ConnectionType);
            var thisConnectionMode = SoftwareConnectionsHelper.GetConnectionMode(ProductService, thisDevice, connection.ConnectionType);

            // Allowed and Multiple modes permit any number of connections, so only the other modes
            // lead to repair.
            if (softwareConnectionMode != SoftwareConnectionMode.Allowed && softwareConnectionMode != SoftwareConnectionMode.Multiple && softwareConnections.Any())
                RepairConnections(connection, softwareDevice, softwareConnectionMode, softwareConnections);
            if (thisConnectionMode != SoftwareConnectionMode.Allowed && thisConnectionMode != SoftwareConnectionMode.Multiple && thisConnections.Any())
                RepairConnections(connection, thisDevice, thisConnectionMode, thisConnections);
        }

        /// <summary>
        /// Pairs a connection with the device type at its far end as seen from thisDevice. The
        /// casts throw if an endpoint is not a Device.
        /// </summary>
        private static ConnectionInfo CreateConnectionInfo(Connection connection, Device thisDevice)
        {
            return new ConnectionInfo(((Device)connection.Target == thisDevice ? (Device)connection.Source : (Device)connection.Target).DeviceTypeId, connection);
        }

        private void DeleteOldConnection(IEnumerable<Connection> allConnections)
        {
            // Connections recorded in this transaction are kept and the rest are queued. Example:
            // an old connection A and a newly added B under Single mode result in A being queued.
            // If all of them are new, nothing is removed.
            var oldConnections = allConnections.Where(conn => !_changedConnections.Contains(conn)).ToList();
            _connectionsToRemove.AddRange(oldConnections);
        }

        private static List<Connection> GetChangedConnections()
        {
            // The cast chain throws an InvalidCastException if the service's manager or recording
            // strategy is of a different type.
            var recordingStrategy = (IRecordedObjectsProvider<IEnumerable<object>>)((ChangeTrackingManager<TransactionContext, IEnumerable<object>>)ServiceLocator.Current.GetInstance<IChangeTrackingService>().Manager).Transaction.RecordingStrategy;
            // Only the first element of each recorded list is checked for being a software
            // connection.
            return recordingStrategy.RecordedObjects.Select(list => list.ToList()).Select(list => list[0]).OfType<Connection>().Where(conn => SoftwareConnectionsHelper.SoftwareConnectionTypes.Contains(conn.ConnectionType)).ToList();
        }

        private void RepairConnections(Connection connection, Device thisDevice, SoftwareConnectionMode connectionMode, IEnumerable<Connection> otherConnections)
        {
            // The connection under check is added back so it competes with the others.
            var allConnections = new List<Connection>(otherConnections) { connection };
            switch (connectionMode)
            {
                case SoftwareConnectionMode.SingleConnection:
                case SoftwareConnectionMode.Single:
                    DeleteOldConnection(allConnections);
                    break;
                case SoftwareConnectionMode.SinglePerDriveType:
                case SoftwareConnectionMode.OneForType:
                    // Example: thisDevice has two connections to devices of type X, one old and
                    // one new, and one connection to type Y. The X group has a count of 2, so the
                    // old X connection is queued and the Y connection is kept.
                    var grouped = allConnections.Select(conn => CreateConnectionInfo(conn, thisDevice)).GroupBy(connectionInfo => connectionInfo.DeviceType);
                    foreach (var group in grouped.Where(group => group.Count() > 1))
                    {
                        // if there is more than one connection with the same drive type delete the older one
                        DeleteOldConnection(group.Select(connectionInfo => connectionInfo.Connection).ToList());
                    }
                    break;
                case SoftwareConnectionMode.Allowed:
                case SoftwareConnectionMode.Multiple:
                    break;
                // Any mode not listed here throws.
                default:
                    throw new ArgumentOutOfRangeException("connectionMode");
            }
        }

        public override void Then()
        {
            _connectionsToRemove = new List<Connection>();
            // Unchanged connections are checked too, so an old connection can be queued from
            // either of its endpoints.
            foreach (var connection in SolutionGraph.GetIdentifiableAssociations<Connection>().ToList())
            {
                CheckConnection(connection);
            }

            // Distinct prevents removing the same connection twice when it was queued from both
            // endpoints or from several checks.
            foreach (var connectionToRemove in _connectionsToRemove.Distinct())
                SolutionGraph.Remove(connectionToRemove);
            MarkAsDone<SoftwareConnectionsAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            _changedConnections = GetChangedConnections();
            return _changedConnections.Any();
        }
    }

    /// <summary>
    /// Holds the far-end device type used as the grouping key, together with the connection it came
    /// from.
    /// </summary>
    struct ConnectionInfo
    {
        public ConnectionInfo(string deviceType, Connection connection)
        {
            DeviceType = deviceType;
            Connection = connection;
        }

        public Connection Connection { get; }
        public string DeviceType { get; }
    }
}
