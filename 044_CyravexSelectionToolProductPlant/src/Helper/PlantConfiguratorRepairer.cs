/*
 * Migrates saved plant configurations from separate module lists per type to one combined module
 * list each. MustRepairSolutionGraph scans the graph's PlantConfiguration devices. For each device
 * whose stored UserSelections still hold old list keys, CheckNewModuleLists queues a deferred
 * repair, and nothing changes until the returned action runs. Each repair rewrites the selection
 * pairs in place: RestructuringModules moves the io, failsafe and other modules of one scope into
 * a "Modules" or "UnitModules" list with consecutive indices and a ModuleScope entry.
 * RestructuringUnitsModules repeats this for each decentral unit, and the result is written back
 * as the UserSelections property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    public static class PlantConfiguratorRepairer
    {
        #region CONSTANTS
        /// <summary>
        /// Joins the segments of the count keys built below; the other key builders use a literal
        /// "." that must match it, because keys are split and grouped on that separator.
        /// </summary>
        private const string PropertyKeySeperator = ".";
        #endregion

        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Queues at most one repair action per device; a device with no UserSelections property is
        /// skipped.
        /// </summary>
        private static void CheckNewModuleLists(IEnumerable<Device> plantConfigurations, ICollection<Action> repairActions)
        {
            foreach (var plantConfiguration in plantConfigurations)
            {
                object graphElementUserSelections = plantConfiguration.GetProperty("UserSelections");

               
                    // Die Liste der Selections anpassen
                    List<KeyValuePair<string, string>> userSelectionsPairs;
                    

                  
                        if (graphElementUserSelections != null)
                        {
                            // The list is declared inside the loop, so each queued lambda captures
                            // its own device's list, and the repair later edits that same instance
                            // rather than a fresh read of the property.
                            userSelectionsPairs = UserSelectionPersistenceHelper
                                .GetUserSelections(plantConfiguration, null, "UserSelections").ToList();

                            // Matching is by substring anywhere in the key, so "IoModules" also
                            // matches "UnitIoModules" keys; one old key of any kind is enough to
                            // queue the device.
                            if (userSelectionsPairs.Any(pair => pair.Key.Contains("IoModules") ||  // check for old lists and repair
                                                                pair.Key.Contains("FailsafeModules") ||
                                                                pair.Key.Contains("OtherModules") ||
                                                                pair.Key.Contains("UnitIoModules") ||
                                                                pair.Key.Contains("UnitFailsafeModules") ||
                                                                pair.Key.Contains("UnitOtherModules")))
                            {
                                repairActions.Add(() => RestructuringModuleList(plantConfiguration, userSelectionsPairs)); 
                            }
                          
                        }
                    
               }
        }

        #endregion

        #region PUBLIC FUNCTIONS
        /// <summary>
        /// Throws ArgumentNullException for a null graph or a null or empty fileVersion. Returns
        /// null when no device needs repair, otherwise one action that runs every queued repair.
        /// </summary>
        public static Action MustRepairSolutionGraph(ISolutionGraph graph, string fileVersion)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            
            if (string.IsNullOrEmpty(fileVersion))
                throw new ArgumentNullException("fileVersion");

            var devices = graph.GetIdentifiables<Device>().Where(device => device.ProductType == "PlantConfiguration").ToList();

            var repairActions = new List<Action>();

            CheckNewModuleLists(devices, repairActions);

            if(!repairActions.Any())
            return null;

            // List.ForEach runs the repairs in queue order, so an exception in one repair stops
            // the ones after it.
            return () => repairActions.ForEach(action => action());
        }

        private static void RestructuringModuleList(Device plantConfiguration, IEnumerable<KeyValuePair<string, string>> userSelectionsPairs)
        {
            if (null == plantConfiguration)
                throw new ArgumentNullException("plantConfiguration");

            // The caller passes a List, so the cast succeeds and the method edits that list in
            // place; any other sequence becomes an empty list, and the method returns without
            // touching the device.
            var sourceUserSelection = userSelectionsPairs as IList<KeyValuePair<string, string>> ??
                                        new List<KeyValuePair<string, string>>();

            // Menge 0 -> nix zu tun gehe zurück
            if (!sourceUserSelection.Any())
                return;

            // One counter runs across the three central scopes, so io modules get the lowest
            // indices and failsafe and then other modules follow. For example, 2 io, 1 failsafe
            // and 3 other modules with MLFBs become Modules.0–1, Modules.2 and Modules.3–5.
            var newModuleIndex = 0;
            // Central keys are grouped on their first four segments and keep their first two
            // before the new list name. For example, "A.B.IoModules.3.ModuleMlfb" is grouped as
            // "A.B.IoModules.3" and rewritten to "A.B.Modules.<index>.ModuleMlfb".
            var infos = new RepairScopeTypeInfos
            {
                SourceUserSelection = sourceUserSelection,
                TargetScopeType = "PlantConfigurator.TableNames.IoModules",
                PropertyKeySplitLenght = 4,
                BasePropertyKeyLenght = 2,
                TargetModuleListName = "Modules"
            };

            // IoModulen
            var moduleList = sourceUserSelection
                .Where(selection => selection.Key.Contains(string.Format(".{0}", "IoModules")))
                .ToList();

            newModuleIndex = RestructuringModules(infos, moduleList, newModuleIndex);

            // FailSafeModulen
            infos.TargetScopeType = "PlantConfigurator.TableNames.FailsafeModules";
            moduleList = sourceUserSelection
                .Where(selection => selection.Key.Contains(string.Format(".{0}", "FailsafeModules")))
                .ToList();

            newModuleIndex = RestructuringModules(infos, moduleList, newModuleIndex);

            // OtherModulen
            infos.TargetScopeType = "PlantConfigurator.TableNames.OtherModules";
            moduleList = sourceUserSelection
                .Where(selection => selection.Key.Contains(string.Format(".{0}", "OtherModules")))
                .ToList();

            // After this call newModuleIndex is the number of central modules kept, and it is
            // stored next as the count under PlantConfiguration.CentralModules.Modules.
            newModuleIndex = RestructuringModules(infos, moduleList, newModuleIndex);

            // Zentrale Module

            infos.SourceUserSelection.Add(
                new KeyValuePair<string, string>(
                                                string.Join(PlantConfiguratorRepairer.PropertyKeySeperator,
                                                           "PlantConfiguration",
                                                           "CentralModules",
                                                           "Modules"),
                                                newModuleIndex.ToString()));

            // Dezentrale Module

            var decentralModulesSelections = sourceUserSelection
                .Where(selection => selection.Key.Contains(string.Format("{0}{1}", "DecentralModules", PropertyKeySeperator)))
                .ToList();
            // The "DecentralModules." filter does not match "DecentralModulesOutside." keys,
            // because the separator must follow the name directly, so the two unit sets are
            // processed separately.
            RestructuringUnitsModules(sourceUserSelection, decentralModulesSelections);

            var decentralModulesOutsideSelections = sourceUserSelection
                .Where(selection => selection.Key.Contains(string.Format("{0}{1}", "DecentralModulesOutside", PropertyKeySeperator)))
                .ToList();

            RestructuringUnitsModules(sourceUserSelection, decentralModulesOutsideSelections);

            //persist
            string userSelections = UserSelectionPersistenceHelper.GetFormattedUserSelections(sourceUserSelection);
            // Serializes the edited list back into the UserSelections property; until this call
            // the device itself is unchanged.
            plantConfiguration.SetProperty("UserSelections", userSelections, true);
        }

        /// <summary>
        /// Moves one scope's pairs into the target list starting at newModuleIndex and returns the
        /// next free index. Pairs are grouped into modules by their first PropertyKeySplitLenght
        /// segments. A group that is too short, or whose first ModuleMlfb entry is missing or
        /// empty, gets no new entries, yet its old pairs are still removed at the end, so that
        /// module is dropped.
        /// </summary>
        private static int RestructuringModules(RepairScopeTypeInfos infos, List<KeyValuePair<string, string>> moduleList, int newModuleIndex)
        {
            // fasse die Module-Selections zu Modulen zusammen
            var moduleGroups = moduleList
                .Select(module => new
                {
                    Id = string.Join(".", module.Key.SplitOnSeperator(".").Take(infos.PropertyKeySplitLenght).ToArray()),
                    module.Key,
                    module.Value,
                }).GroupBy(module => module.Id);

            foreach (var moduleGroup in moduleGroups)
            {
                string[] propertyKeys = moduleGroup.Key.SplitOnSeperator(".");

                if (propertyKeys.Length < infos.PropertyKeySplitLenght)
                    continue;

                // Keeps the first BasePropertyKeyLenght segments and appends TargetModuleListName,
                // e.g. "A.B" plus "Modules" gives "A.B.Modules".
                var newModulePropertyKeySubPart = string.Join(".", new List<string>(propertyKeys.Take(infos.BasePropertyKeyLenght)) { infos.TargetModuleListName });

                // teste ob das MLFB vom Modul nicht Leer ist, ansonsten müssen wir das Modul nicht übernehmen.
                if (string.IsNullOrEmpty(moduleGroup.FirstOrDefault(item => item.Key.EndsWith("ModuleMlfb"))?.Value))
                    continue;

                foreach (var module in moduleGroup)
                {
                    var moduleProperties = module.Key.SplitOnSeperator(".");
                    // Only the last segment of the old key survives, so
                    // "A.B.IoModules.3.ModuleMlfb" at index 5 becomes "A.B.Modules.5.ModuleMlfb".
                    var newSubPropertyKey = string.Join(".", newModulePropertyKeySubPart, newModuleIndex, moduleProperties.Last());

                    // überschreibe den Index-Wert der Properties
                    infos.SourceUserSelection.Add(new KeyValuePair<string, string>(newSubPropertyKey, module.Value));
                }

                // füge die Module-Herkunft (ScopeType) hinzu
                var typeSubPropertyKey = string.Join(".", newModulePropertyKeySubPart, newModuleIndex, "ModuleScope");
                // The ModuleScope pair records which old list the module came from, since the
                // merged key no longer shows it.
                infos.SourceUserSelection.Add(new KeyValuePair<string, string>(typeSubPropertyKey, infos.TargetScopeType));
                newModuleIndex++;
            }

            // entferne die alten Module aus den Userselections
            moduleList.ForEach(module => infos.SourceUserSelection.Remove(module));
            return newModuleIndex;
        }

        /// <summary>
        /// Applies the same merge to each unit: keys containing "Units" are grouped by their first
        /// four segments, one group per unit. The unit's UnitIoModules, UnitFailsafeModules and
        /// UnitOtherModules are merged into its UnitModules list, with indices restarting at 0 for
        /// every unit.
        /// </summary>
        private static void RestructuringUnitsModules(IList<KeyValuePair<string, string>> userSelections, List<KeyValuePair<string, string>> decentralModulesSelections)
        {
            var units = decentralModulesSelections.Where(selection => selection.Key.Contains(string.Format("{0}", "Units")))
                                                  .Select(module => new
                                                  {
                                                      Id = string.Join(".", module.Key.SplitOnSeperator(".").Take(4).ToArray()),
                                                      Selection = module
                                                  })
                                                  .GroupBy(module => module.Id);

            foreach (var unit in units)
            {
                string[] propertyKeys = unit.Key.SplitOnSeperator(".");

                // Groups shorter than four segments are skipped, and their pairs stay in the
                // selections unchanged.
                if (propertyKeys.Length < 4)
                    continue;

                // For example, "A.B.Units.2.UnitIoModules.0.ModuleMlfb" is grouped as the
                // six-segment module "A.B.Units.2.UnitIoModules.0" and becomes
                // "A.B.Units.2.UnitModules.<index>.ModuleMlfb".
                var infos = new RepairScopeTypeInfos
                {
                    SourceUserSelection = userSelections,
                    TargetScopeType = "PlantConfigurator.TableNames.IoModules",
                    PropertyKeySplitLenght = 6,
                    BasePropertyKeyLenght = 4,               
                    TargetModuleListName = "UnitModules"
                };

                var newModuleIndex = 0;

                var moduleList = unit.Select(item => item.Selection).ToList();

                // IoModulen
                var iomodules = moduleList
                    .Where(selection => selection.Key.Contains(string.Format(".{0}", "UnitIoModules")))
                    .ToList();

                 newModuleIndex = RestructuringModules(infos, iomodules, newModuleIndex);

                // FailSafeModulen
                infos.TargetScopeType = "PlantConfigurator.TableNames.FailsafeModules";
                var failsaveModules = moduleList
                    .Where(selection => selection.Key.Contains(string.Format(".{0}", "UnitFailsafeModules")))
                    .ToList();

                newModuleIndex = RestructuringModules(infos, failsaveModules, newModuleIndex);

                // OtherModulen
                infos.TargetScopeType = "PlantConfigurator.TableNames.OtherModules";
                var otherModules = moduleList
                    .Where(selection => selection.Key.Contains(string.Format(".{0}", "UnitOtherModules")))
                    .ToList();

                 // Afterwards newModuleIndex is the unit's kept module count, which is stored
                 // under the unit key plus ".UnitModules", e.g. "A.B.Units.2.UnitModules".
                 newModuleIndex = RestructuringModules(infos, otherModules, newModuleIndex);

                 // add module selection cnt
                 infos.SourceUserSelection.Add(new KeyValuePair<string, string>(string.Join(PlantConfiguratorRepairer.PropertyKeySeperator, new List<string>(propertyKeys) { "UnitModules" }), newModuleIndex.ToString()));
                }
        }

        #endregion
    }
}
