using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    /// <summary>
    ///     Helper for network migration
    /// </summary>
    public static class NetworkMigrationHelper
    {
        /// <summary>
        ///     Get a map of source to target network object for each souce device
        /// </summary>
        /// <param name="solutionGraph">Graph of the source</param>
        /// <param name="migrationCandidates">List of all devices migrated</param>
        /// <returns>Map of SourceDeviceId to target network</returns>
        private static Dictionary<string, IEnumerable<LogicalConnection>> BuildDeviceToNetworkMap(ISolutionGraph solutionGraph, IEnumerable<MigrationCandidate> migrationCandidates)
        {
            var sourceToTargetNetworks = new Dictionary<string, IEnumerable<LogicalConnection>>();

            foreach (var migrationCandidate in migrationCandidates)
            {
                // Only Profinet and Profibus connections are kept. The candidates passed in were
                // already filtered for these types, so this mostly re-checks that.
                var networks = NetworkHelper.GetLogicalConnections(solutionGraph, migrationCandidate.Source as Device).Where(nw => nw.Network.NetworkType == "Profinet" || nw.Network.NetworkType == "Profibus").ToList();

                if (networks.Any())
                {
                    // Uses the first device of the candidate's own graph as the key.
                    // FirstOrDefault is assumed non-null here because the candidate filter throws
                    // earlier when it is missing.
                    var migratedDevice = migrationCandidate.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                    // Assigning by index means a later candidate with the same migrated device id
                    // overwrites the earlier one.
                    sourceToTargetNetworks[migratedDevice.Id] = networks;
                }
            }

            return sourceToTargetNetworks;
        }

        /// <summary>
        ///     Get all migration candidates of a certain network type
        /// </summary>
        /// <param name="solutionGraph">Solution graph of the source</param>
        /// <param name="migrationCandidates">All migration candidates</param>
        /// <param name="networkType">Type of network to migrate</param>
        /// <returns>Migration candidate for a certain network type</returns>
        private static IEnumerable<MigrationCandidate> GetCandidatesForMigratingProfinetNetworks(ISolutionGraph solutionGraph, IEnumerable<MigrationCandidate> migrationCandidates, string networkType)
        {
            var migratingCandidates = new List<MigrationCandidate>();

            foreach (var migrationCandidate in migrationCandidates)
            {
                var networks = NetworkHelper.GetLogicalConnections(solutionGraph, migrationCandidate.Source as Device).Where(nw => nw.Network.NetworkType == networkType).ToList();

                if (networks.Any())
                {
                    // Every candidate that has matching networks must contain a migrated device;
                    // otherwise migration stops with a MigrationException.
                    var migratedDevice = migrationCandidate.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
                    if (null == migratedDevice)
                    {
                        throw new MigrationException("No migrated device?");
                    }

                    migratingCandidates.Add(migrationCandidate);
                }
            }

            return migratingCandidates;
        }

        /// <summary>
        ///     Map a candidate with its migrated network
        /// </summary>
        /// <param name="solutionGraph">Solution graph which contains the migration candidates</param>
        /// <param name="migrationCandidates">Candidates with connected migrated networks</param>
        /// <returns>Map of the candidate to its network</returns>
        public static Dictionary<string, IEnumerable<LogicalConnection>> MigrateExistingProfinetNetworks(ISolutionGraph solutionGraph, IEnumerable<MigrationCandidate> migrationCandidates)
        {
            var profinetCandidates = GetCandidatesForMigratingProfinetNetworks(solutionGraph, migrationCandidates, "Profinet");
            // Profinet candidates come first, then Profibus. A candidate connected to both appears
            // twice, and the map then keeps one entry per migrated device id.
            profinetCandidates = profinetCandidates.Concat(GetCandidatesForMigratingProfinetNetworks(solutionGraph, migrationCandidates, "Profibus"));

            return BuildDeviceToNetworkMap(solutionGraph, profinetCandidates);
        }
    }
}
