/*
 * Scans every Device in a solution graph for persisted user selections with IWLAN keys and queues
 * actions that strip obsolete keys and write the selections back. Repair returns one action
 * running them all, or null when nothing needs changing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    public static class IwlanRepairer
    {
        /// <summary>
        /// Key suffixes that RemoveUserSelections deletes from stored selections.
        /// </summary>
        private static IEnumerable<string> OldKeys
        {
            get
            {
                yield return "StandaloneAPsAllowed";
            }
        }

        private static void RemoveOldKeys(IEnumerable<Device> devices, ICollection<Action> repairActions)
        {
            foreach (Device device in devices)
            {
                if (device.GetProperty("UserSelections") != null)
                {
                    List<KeyValuePair<string, string>> userSelectionsPairs = UserSelectionPersistenceHelper.GetUserSelections(device, null).ToList();

                    // Only devices whose stored selections include a key containing "Iwlan" get an
                    // action; the pairs are read now but written only when the action runs.
                    if (userSelectionsPairs.Any(pair => pair.Key.Contains("Iwlan")))
                    {
                        repairActions.Add(() => RemoveUserSelections(device, userSelectionsPairs));
                    }
                }
            }
        }

        private static void RemoveUserSelections(IGraphElement device, IEnumerable<KeyValuePair<string, string>> userSelectionsPairs)
        {
            IList<KeyValuePair<string, string>> pairsList = userSelectionsPairs as IList<KeyValuePair<string, string>> ?? new List<KeyValuePair<string, string>>();
            if (!pairsList.Any())
            {
                return;
            }

            foreach (string key in OldKeys)
            {
                // For each old key, the first pair whose key ends with it is removed.
                KeyValuePair<string, string> item = pairsList.FirstOrDefault(pair => pair.Key.EndsWith(key));
                pairsList.Remove(item);
            }

            string updatedUserSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(pairsList);
            // The remaining pairs are re-serialized and written back to the device's
            // UserSelections property.
            device.SetProperty("UserSelections", updatedUserSelections, true);
        }

        /// <summary>
        /// The graph stays untouched until the caller invokes the returned action, which applies
        /// the collected changes in collection order.
        /// </summary>
        public static Action Repair(ISolutionGraph graph, string fileVersion)
        {
            var repairActions = new List<Action>();
            RemoveOldKeys(graph.GetIdentifiables<Device>(), repairActions);

            if (!repairActions.Any())
            {
                return null;
            }

            return () =>
            {
                repairActions.ForEach(action => action());
            };
        }
    }
}
