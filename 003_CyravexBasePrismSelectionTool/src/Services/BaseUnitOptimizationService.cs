/*
 * Assigns a base unit accessory to each module of an ET200_SP device in one pass. It then pads the
 * device with cover modules until the requested number of load groups is reached.
 * AddBaseUnitBySelectionStructure walks the modules in order and asks BuCalculator for a base unit
 * MLFB for each one. It counts the selection's LoadGroupsCount down whenever the chosen unit's
 * Einspeisung property is Mit. Whatever count remains after the last module goes to
 * FillMissingLoadGroupsBySelection, which appends cover modules with infeed base units after the
 * last module's slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.ValueObjects;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Class used to optimize base units of a et200sp device.
    /// </summary>
    public class BaseUnitOptimizationService : IBaseUnitOptimizationService
    {
        private readonly IProductService _productService;
        private readonly BuCalculator _buCalculator;

        /// <summary>
        /// Constructor of the <see cref="BaseUnitOptimizationService" /> class.
        /// </summary>
        /// <param name="accessoryTypeService">The accessory type service.</param>
        /// <param name="productService">The product service.</param>
        public BaseUnitOptimizationService(IAccessoryTypeService accessoryTypeService, IProductService productService)
        {
            // The calculator receives the same product service, so article group and property
            // lookups here and inside it use one source.
            _buCalculator = new BuCalculator(accessoryTypeService, productService);
            _productService = productService;
        }

        /// <summary>
        /// Wraps the MLFB in a new accessory article and attaches it to the module inside the
        /// solution graph.
        /// </summary>
        private static void AddAccessory(Module module, string resultBuMlfb, ISolutionGraph solutionGraph)
        {
            ArticleHelper.AddAccessory(solutionGraph, module, SolutionFactory.CreateAccessory(resultBuMlfb));
        }

        /// <summary>
        /// Throws for a null selection or device, and for a device whose DeviceTypeId is not
        /// ET200_SP; returns without changes when the device has no modules.
        /// </summary>
        public void AddBaseUnitBySelectionStructure(BaseUnitSelection selection, Device device,
            ISolutionGraph solutionGraph)
        {
            CheckArgumentsForNull(selection, device);
            CheckDeviceForEt200Sp(device);

            var modules = DeviceHelper.GetModules(solutionGraph, device, false).ToList();
            if (!modules.Any())
            {
                return;
            }

            // Copied into a local counter so the selection itself is not modified; each infeed
            // base unit uses up one load group. Example: LoadGroupsCount 3 with one infeed unit
            // assigned leaves 2 for the filling step.
            var loadGroupsCount = selection.LoadGroupsCount;
            // Tracks the last module that actually received a base unit; modules skipped below do
            // not become the predecessor.
            Module preceedingModule = null;
            foreach (var module in modules)
            {
                var modulePrefersInfeed = ModulePrefersInfeed(loadGroupsCount, preceedingModule, module);
                var resultBuMlfb = _buCalculator.GetBuMlfb(solutionGraph, device, module, selection, modulePrefersInfeed);
                // Modules that need no base unit, or for which no candidate was found, get nothing
                // and leave the counter unchanged.
                if (string.IsNullOrEmpty(resultBuMlfb))
                {
                    continue;
                }

                if (HasInfeed(resultBuMlfb))
                {
                    loadGroupsCount--;
                }

                AddAccessory(module, resultBuMlfb, solutionGraph);
                preceedingModule = module;
            }

            // The last module in device order is used even when it received no base unit, because
            // filling starts after its slot.
            var lastModule = modules.Last();

            FillMissingLoadGroupsBySelection(lastModule, solutionGraph, loadGroupsCount);
        }

        /// <summary>
        /// True while load groups are still owed, or when this module and the preceding module with
        /// a base unit differ in AsInterface membership; since &amp;&amp; binds tighter than ||, a
        /// null predecessor only matters once the count is zero. Example: count 0, predecessor in
        /// AsInterface, current module not, gives true.
        /// </summary>
        private bool ModulePrefersInfeed(int minLoadGroupsCount, Module preceedingModule, Module module)
        {
            return minLoadGroupsCount > 0 || preceedingModule != null &&
                   (IsAsiModule(preceedingModule) && !IsAsiModule(module) ||
                    !IsAsiModule(preceedingModule) && IsAsiModule(module));
        }

        /// <summary>
        /// Checks the passed module's MLFB against the AsInterface article group; it is called for
        /// both the current and the preceding module.
        /// </summary>
        private bool IsAsiModule(Module preceedingModule)
        {
            return _productService.IsMemberOfArticleGroup(preceedingModule.Mlfb, "AsInterface");
        }

        /// <summary>
        /// Reads the Einspeisung property of a base unit; a missing property counts as no infeed,
        /// and only the exact value Mit counts as infeed.
        /// </summary>
        private bool HasInfeed(string mlfb)
        {
            var articleProperty = _productService.GetArticlePropertyValue(mlfb, "Einspeisung");
            if (articleProperty.IsNull)
            {
                return false;
            }

            var value = articleProperty.AsString(null, false);
            return value == "Mit";
        }

        private static void CheckArgumentsForNull(BaseUnitSelection selection, Device device)
        {
            if (null == selection)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            if (null == device)
            {
                throw new ArgumentNullException(nameof(device));
            }
        }

        private static void CheckDeviceForEt200Sp(Device device)
        {
            // Any other device type id aborts before the solution graph is touched.
            if (device.DeviceTypeId != "ET200_SP")
            {
                throw new InvalidOperationException(
                    $"Device {device.Name} is not a ET200SP device.");
            }
        }

        /// <summary>
        /// Creates a module article for the fixed cover MLFB, places it in the given slot and
        /// returns it so a base unit can be attached to it.
        /// </summary>
        private Module CreateBuCoverModule(Slot slot, ISolutionGraph solutionGraph)
        {
            const string buCoverMlfb = "6ES7133-6CV15-1AM0";
            var mlfb = SolutionFactory.CreateModule(buCoverMlfb);
            SlotHelper.AddArticle(solutionGraph, slot, mlfb);

            return mlfb;
        }

        private void DistributeRemainingInfeedBus(Slot lastSlotWithModule, ISolutionGraph solutionGraph,
            int minLoadGroupsCount)
        {
            // Filling starts at the slot after the last module; each pass places one cover module
            // and tries to give it an infeed base unit.
            var slot = solutionGraph.GetSuccessorSlot(lastSlotWithModule);
            for (var i = 0; i < minLoadGroupsCount; i++)
            {
                // The cover module is placed before its base unit is looked up, so it stays in the
                // graph even when no candidate is found.
                var mlfb = CreateBuCoverModule(slot, solutionGraph);

                var buProperties = GetBaseUnitDefaultPropertiesWithInfeed();
                var possibleBus = _buCalculator.GetPossibleBaseUnitsByProperties(buProperties);

                // Candidates are filtered with MlfbFilterHelper.ExceptSiplus and the first
                // remaining one is used; the slot advances only when a base unit was attached.
                var resultBuMlfb = MlfbFilterHelper.ExceptSiplus(_productService, possibleBus).FirstOrDefault();
                if (!string.IsNullOrEmpty(resultBuMlfb))
                {
                    AddAccessory(mlfb, resultBuMlfb, solutionGraph);
                    slot = solutionGraph.GetSuccessorSlot(slot);
                }
            }
        }

        private void FillMissingLoadGroupsBySelection(Module lastModule, ISolutionGraph solutionGraph,
            int minLoadGroupsCount)
        {
            // Nothing to fill when the modules already used up the requested load groups; the
            // counter is negative when more infeed units were chosen than requested.
            if (minLoadGroupsCount <= 0)
            {
                return;
            }

            // If the last module has no slot in the graph, the remaining load groups stay
            // unfilled.
            var slot = solutionGraph.GetSlot(lastModule);
            if (null == slot)
            {
                return;
            }

            DistributeRemainingInfeedBus(slot, solutionGraph, minLoadGroupsCount);
        }

        /// <summary>
        /// Uses the same keys as the calculator's defaults but with Einspeisung Mit, so the
        /// property query asks for infeed base units without aux terminal or temperature capture.
        /// </summary>
        private static Dictionary<string, string> GetBaseUnitDefaultPropertiesWithInfeed()
        {
            var buProperties = new Dictionary<string, string>();
            buProperties.SetKeyValue("AuxTerminal", bool.FalseString);
            buProperties.SetKeyValue("TemperatureCapture", bool.FalseString);
            buProperties.SetKeyValue("Einspeisung", "Mit");
            return buProperties;
        }
    }
}
