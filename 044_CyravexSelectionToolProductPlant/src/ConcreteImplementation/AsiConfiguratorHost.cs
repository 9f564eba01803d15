/*
 * Gives the AS-i system configurator plant-specific answers: the trigger names and root name it
 * reacts to, the AS-i unit compositions in a model, and, for each composition, the device type its
 * AS-i master needs and the project it goes into. Both per-composition lookups start the same way.
 * They read the composition's connect-to option and resolve it to the selected composition through
 * UnitConnectionHelper. GetExistingAsiMaster searches a target project for a module with the
 * wanted mlfb that still has an unattached AS-Interface port, so that module can be reused. The
 * only state is the composition-to-project mapping given at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    public class AsiConfiguratorHost : IAsiConfiguratorHost
    {
        public AsiConfiguratorHost(CompositionToProjectMapping compositionToProjectMapping)
        {
            // Kept for GetTargetProject, which asks it for the project of the selected connect-to
            // composition.
            CompositionToProjectMapping = compositionToProjectMapping;
        }

        #region Properties

        /// <summary>
        /// Each access produces a fresh iterator, so the two names come back in this fixed order
        /// every time.
        /// </summary>
        public IEnumerable<string> AsiMasterTriggers
        {
            get
            {
                yield return "AsiUnitToConnectTo";
                yield return "Communication";
            }
        }

        public CompositionToProjectMapping CompositionToProjectMapping { get; private set; }

        public IEnumerable<string> GetAsiSystemCompositionListTriggers
        {
            get
            {
                yield return "AsiUnits";
            }
        }

        /// <summary>
        /// A null or empty device type counts as integrated. Of non-empty values only
        /// "NetworkTransitions" gives false; for example, "S7_1500" gives true.
        /// </summary>
        public bool IsAsiMasterIntegrated(string deviceType)
        {
            if (string.IsNullOrEmpty(deviceType))
            {
                return true;
            }

            return deviceType != "NetworkTransitions";
        }

        public string RootName
        {
            get
            {
                return "PlantConfiguration";
            }
        }
        #endregion

        public IEnumerable<UserSelectionConfiguratorComposition> GetAsiSystemCompositions(IGraph model)
        {
            return StructureHelper.GetAllAsiUnits(model);
        }

        /// <summary>
        /// Fallback target: the first project of the graph's solution. First throws
        /// InvalidOperationException if the solution has no projects.
        /// </summary>
        private static Project GetDefaultProject(ISolutionGraph targetGraph)
        {
            Solution solution = targetGraph.GetSolution();
            return targetGraph.GetProjects(solution).First();
        }

        public string GetDeviceTypeForAsiMaster(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            UserSelectionConfiguratorOptionalString selectedOption = StructureHelper.GetAsiCompositionToConnectToOption(model, composition);
            var connectedToComposition = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, selectedOption);

            // There is no master type when the option is hidden, has no value, or matches no
            // composition's tree id.
            if (null == connectedToComposition)
            {
                return null;
            }

            // Connecting to the central composition itself takes the master type chosen for the
            // control device. Any other target must be a list element and is resolved by the page
            // it sits on.
            if (connectedToComposition.Name == "CentralModules")
            {
                return StructureHelper.GetSelectedAsiMasterTypeForControlDeviceType(model);
            }

            var connectedToUnit = connectedToComposition as UserSelectionConfiguratorListElement;

            if (null == connectedToUnit)
            {
                return null;
            }

            // The inside and outside periphery pages each have their own selected AS-i device
            // type; a unit on any other page gives null.
            var page = StructureHelper.GetPageOfUnit(model, connectedToUnit);

            if (page.Name == "DecentralModules")
            {
                return StructureHelper.GetSelectedPeripheryInsideAsiDeviceType(model);
            }

            if (page.Name == "DecentralModulesOutside")
            {
                return StructureHelper.GetSelectedPeripheryOutsideAsiDeviceType(model);
            }

            return null;
        }

        public Module GetExistingAsiMaster(ISolutionGraph targetGraph, Project target, string deviceType, string masterMlfb)
        {
            // Walks the devices of the requested type, their racks and the modules plugged into
            // them, and stops at the first module whose Mlfb equals masterMlfb and that still has
            // an AS-Interface port free. It returns null when no module qualifies.
            var existingControl = ProjectHelper.GetDevices(targetGraph, target, false)
                    .Where(d => d.DeviceTypeId == deviceType)
                    .SelectMany(device => DeviceHelper.GetRacks(targetGraph, device, false))
                    .SelectMany(rack => RackHelper.GetPluggedModules(targetGraph, rack))
                    .FirstOrDefault(module => module.Mlfb == masterMlfb && HasFreeAsiNetworkInterface(targetGraph, module));

            return existingControl;
        }

        public string GetNetworkType(IGraph model)
        {
            return StructureHelper.GetSelectedNetworkType(model);
        }

        public Project GetTargetProject(IGraph model, UserSelectionConfiguratorComposition composition, ISolutionGraph targetGraph)
        {
            UserSelectionConfiguratorOptionalString selectedOption = StructureHelper.GetAsiCompositionToConnectToOption(model, composition);
            var connectedToComposition = UnitConnectionHelper.GetSelectedCompositionToConnectTo(model, selectedOption);

            if (null == connectedToComposition)
            {
                return GetDefaultProject(targetGraph);
            }

            // A null mapping result falls back to the default project, just as a missing selection
            // does.
            var project = CompositionToProjectMapping.GetProject(connectedToComposition, 0);

            return null != project ? project : GetDefaultProject(targetGraph);
        } 

        private static bool HasFreeAsiNetworkInterface(ISolutionGraph targetGraph, Module module)
        {
            // True when at least one AS-Interface interface of the module has no network attached;
            // a module without such interfaces gives false.
            return NetworkHelper.GetNetworkInterfaces(targetGraph, module).Where(ni => ni.NetworkType == "AsInterface")
                .Any(ni => NetworkHelper.GetNetwork(targetGraph, ni) == null);
        }

        public bool IsFailsafeMasterAllowed(IGraph model)
        {
            return StructureHelper.IsFailsafeSelected(model);
        }
    }
}
