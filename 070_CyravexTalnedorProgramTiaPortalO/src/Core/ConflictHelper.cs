/*
 * Extension methods that compare two solution graphs by device name. They detect import conflicts
 * and find device types whose name clashes cover all of the argument graph's devices of that type.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    public static class ConflictHelper
    {
        #region Public Methods

        /// <summary>
        /// True when at least one device name occurs in both graphs; if either graph has no devices
        /// the result is false.
        /// </summary>
        public static bool HasConflictingNamesWith(this ISolutionGraph solutionGraph, ISolutionGraph importedGraph)
        {
            HashSet<string> names = GetDeviceNameHashSet(solutionGraph);
            HashSet<string> importedGraphNames = GetDeviceNameHashSet(importedGraph);
            return names.Any(graphName => importedGraphNames.Any(importedGraphName => graphName == importedGraphName));
        }

        /// <summary>
        /// Pairs each receiver device with every argument device of the same name and groups the
        /// matching receiver devices by type id. A type is yielded when its group size equals the
        /// number of argument devices with that type id. Example: argument devices x and y of type
        /// A give A for receiver devices x and y (2 == 2), but not for x alone (1 != 2). Nothing is
        /// computed until the result is enumerated.
        /// </summary>
        public static IEnumerable<string> GetConflictingDeviceTypes(this ISolutionGraph solutionGraph, ISolutionGraph importedGraph)
        {
            IEnumerable<Device> localDevices = solutionGraph.GetDevices();
            List<Device> importedDevices = importedGraph.GetDevices().ToList();

            IEnumerable<IGrouping<string, Device>> groupedConflicts = localDevices.SelectMany(device => importedDevices, (device, importedDevice) => new {device, importedDevice})
                                                                                  .Where(d => d.device.Name == d.importedDevice.Name)
                                                                                  .Select(d => d.device).ToList()
                                                                                  .GroupBy(p => p.DeviceTypeId);

            foreach (IGrouping<string, Device> groupedConflict in groupedConflicts)
            {
                if (importedDevices.Count(p => p.DeviceTypeId == groupedConflict.Key) == groupedConflict.Count())
                    yield return groupedConflict.Key;
            }
        }

        private static HashSet<string> GetDeviceNameHashSet(this ISolutionGraph solutionGraph)
        {
            List<Device> devices = solutionGraph.GetDevices().ToList();
            if (devices.Any())
                return devices.Select(p => p.Name).ToHashSet();

            return new HashSet<string>();
        }

        /// <summary>
        /// True when the graph already holds a device with the same name as the given device.
        /// </summary>
        public static bool HasConflicts(Device device, ISolutionGraph solutionGraph)
        {
            return solutionGraph.GetDevices().Any(p => p.Name == device.Name);
        }

        #endregion
    }
}
