using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Facts;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.Base.Text;
using Cyravex.Text;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    /// <summary>
    ///     Helper class for migration
    /// </summary>
    public static class MigrationHelper
    {
        #region Fields

        private const string DefaultNewProjectNameId = "Migration.DefaultNewProjectPrefix";

        #endregion

        #region Methods

        /// <summary>
        ///     Recursively create a tree of the node and its first children
        /// </summary>
        /// <typeparam name="T">Type of the Tree view item</typeparam>
        /// <param name="parent">Parent to generate a tree for</param>
        /// <param name="solutionGraph">Solution graph of the parent</param>
        /// <param name="relevantNodeIds">List of the nodes under relevant sub nodes</param>
        /// <returns>Migration tree item</returns>
        public static T CreateTree<T>(Identifiable parent, ISolutionGraph solutionGraph, List<string> relevantNodeIds = null)
            where T : IMigrationTreeViewItem, new()
        {
            // Computed once at the top call and passed down, so the recursion does not rebuild the
            // relevant id list for every node.
            relevantNodeIds = relevantNodeIds ?? GetRelevantNodeIdsForMigration(solutionGraph);
            var parentNode = CreateTreeViewItem<T>(parent);

            // Only children whose id is in the relevant list are followed, so branches without a
            // migratable device are pruned. ToList snapshots the children before recursing.
            foreach (var child in solutionGraph.GetDirectChildren<Identifiable>(parent, false).Where(child => relevantNodeIds.Contains(child.Id)).ToList())
            {
                var childNode = CreateTree<T>(child, solutionGraph, relevantNodeIds);
                // Parent is set before the child is added, so every node in the returned tree
                // links back to its parent; the root keeps its default Parent.
                childNode.Parent = parentNode;
                parentNode.Children.Add(childNode);
            }

            return parentNode;
        }

        /// <summary>
        ///     Wrap an Identifiable in a tree view item
        /// </summary>
        /// <typeparam name="T">Tree view item type</typeparam>
        /// <param name="identifiable">Identifiable to wrap</param>
        /// <returns>Tree view item</returns>
        private static T CreateTreeViewItem<T>(Identifiable identifiable) where T : IMigrationTreeViewItem, new()
        {
            var treeViewItem = new T
            {
                Name = identifiable.Name,
                Id = identifiable.Id
            };

            // Only devices get IsDevice and a device type name; other nodes keep the defaults from
            // new T.
            var device = identifiable as Device;
            if (device != null)
            {
                treeViewItem.IsDevice = true;
                treeViewItem.DeviceTypeName = device.DeviceTypeId;
            }

            return treeViewItem;
        }

        /// <summary>
        ///     Get a default project name to generate a new solution
        /// </summary>
        /// <param name="solutionGraph">Graph to check for a unused name</param>
        /// <param name="textAppComponent">Text component</param>
        /// <param name="devices">Devices of the new solution</param>
        /// <returns>Name of the new project</returns>
        public static string GetDefaultMigratedProjectName(ISolutionGraph solutionGraph, ITextAppComponent textAppComponent, IEnumerable<Device> devices)
        {
            string defaultMigratedProjectName = textAppComponent.GetText(DefaultNewProjectNameId);

            // Avoids enumerating the devices twice when the caller already passes a list.
            var deviceList = devices as IList<Device> ?? devices.ToList();
            // The name of the project holding the first device becomes the suffix; with no devices
            // the suffix is "1". Example: prefix "Migrated_" and project "Line1" give
            // "Migrated_Line1".
            string suffix = deviceList.Any() ? solutionGraph.GetProject(deviceList.First()).Name : "1";
            var defaultName = defaultMigratedProjectName + suffix;

            // Counts projects whose name contains the default name anywhere, so "Migrated_Line1"
            // and "Migrated_Line1_1" both count. With those two present the result is
            // "Migrated_Line1_2".
            int searchPostfix = solutionGraph.GetIdentifiables<Project>().Count(project => project.Name.Contains(defaultName));

            // The first use has no postfix; later ones get "_" plus the count of matching
            // projects.
            return defaultName + ((searchPostfix > 0) ? $"_{searchPostfix}" : string.Empty);
        }

        /// <summary>
        ///     All devices that are migratable
        /// </summary>
        /// <param name="solutionGraph">Solution graph to search for devices</param>
        /// <returns>All migratable devices</returns>
        public static IEnumerable<Device> GetMigratableDevices(this ISolutionGraph solutionGraph)
        {
            return GetMigratableDevices(solutionGraph.GetDevices());
        }

        /// <summary>
        ///     Filters all devices that are migratable
        /// </summary>
        /// <param name="devices">Devices to check</param>
        /// <returns>All migratable devices</returns>
        public static IEnumerable<Device> GetMigratableDevices(this IEnumerable<Device> devices)
        {
            // A device qualifies only when its DeviceTypeId exactly matches one of the possible
            // source device types.
            return devices.Where(device => MigrationRuleHelper.PossibleSourceDeviceTypes.Any(migratableDeviceTypeId => migratableDeviceTypeId == device.DeviceTypeId));
        }

        /// <summary>
        ///     Get a list of relevant nodes to display in the migration tree
        ///     (Only device relevant for migration. All devices not usable for migration are removed)
        /// </summary>
        /// <param name="solutionGraph">Migration solution</param>
        /// <returns>List of relevant ids</returns>
        public static List<string> GetRelevantNodeIdsForMigration(ISolutionGraph solutionGraph)
        {
            var relevantIds = new List<string>();
            var devices = GetMigratableDevices(solutionGraph).ToList();

            foreach (var device in devices)
            {
                relevantIds.Add(device.Id);
                // For every device this adds the parent ids of all migratable devices, so the list
                // holds duplicates. Callers only test membership with Contains.
                relevantIds.AddRange(devices.SelectMany(migratableDevice => solutionGraph.GetParents<Identifiable>(migratableDevice).Select(parent => parent.Id).Distinct().ToList()));
            }

            return relevantIds;
        }

        /// <summary>
        ///     Remove devices from the migration (They are not touched by the migration)
        /// </summary>
        /// <param name="migrationEngine">Migration engine of the share tool</param>
        /// <param name="migrationSourceFact">Migration source fact to remove</param>
        /// <param name="optionGroupsFact">Option group helper fact to remove (Added to avoid reload of rules)</param>
        public static void RemoveDevicesFromMigration(RulesEngine migrationEngine, MigrationSourceFact migrationSourceFact, OptionGroupsFact optionGroupsFact)
        {
            // Only the engine is checked; the two facts are passed to Retract unchanged.
            if (migrationEngine == null)
            {
                throw new ArgumentNullException(nameof(migrationEngine));
            }

            // Both facts are retracted together, so the engine drops the source and its option
            // groups in one step.
            migrationEngine.Retract(migrationSourceFact);
            migrationEngine.Retract(optionGroupsFact);
        }
        #endregion
    }
}
