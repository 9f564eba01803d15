/*
 * Helpers for rules that restore user selections. They add typed connections to the global
 * solution graph, read device connections by type, and read user selections stored on a device.
 * They also read objects recorded by the change-tracking transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.ComponentModel;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.GeneralFinal;
using Cyravex.Transaction;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public class BaseSetUserSelectionsRule : PureBaseDeviceRule
    {
        protected void AddConnection(Identifiable source, Identifiable target, string connectionType)
        {
            // A missing endpoint is ignored, so callers can pass lookup results without checking
            // them.
            if (null == source || null == target)
            {
                return;
            }

            var connection = CreateConnection(connectionType);
            if (null == connection)
            {
                return;
            }

            ConnectionHelper.Add(SolutionGraph, connection, source, target);
        }

        protected void CheckSolutionLoading(Device source, Identifiable target, string connectionType)
        {
            // Only runs while a SolutionLoadingFact exists, that is, during solution loading.
            if (!FactLocator.Resolve<SolutionLoadingFact>(this).Any())
            {
                return;
            }

            if (null == source || null == target)
            {
                return;
            }

            // Adds a connection only when the device has none of connectionType yet. The added
            // connection uses the SoftwareControllerIpc type, not connectionType.
            if (!GetDeviceConnections(source, connectionType).Any())
            {
                AddConnection(source, target, ConnectionTypes.SoftwareControllerIpc);
            }
        }

        private static Connection CreateConnection(string connectionType)
        {
            var connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = connectionType;

            return connection;
        }

        protected IEnumerable<Connection> GetDeviceConnections(Device device, string connectionType)
        {
            // Filters all connections of the device in the global graph by exact type string.
            return ConnectionHelper.GetConnections(SolutionGraph, device).Where(conn => conn.ConnectionType == connectionType);
        }

        protected IEnumerable<object> GetRecordedObjects()
        {
            // Takes the first object of each recorded entry from the current change-tracking
            // transaction and materialises the result as a list.
            return FactLocator.ResolveGlobal<IChangeTrackingService>().Manager.Transaction.RecordingStrategy.RecordedObjects.Select(list => list.ToList()[0]).ToList();
        }

        protected static List<KeyValuePair<string, string>> GetUserSelections(Device device)
        {
            // Reads the "UserSelections" entries of the device. An empty default is used when
            // nothing is stored.
            return UserSelectionPersistenceHelper.GetUserSelections(device, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections").ToList();
        }
    }
}
