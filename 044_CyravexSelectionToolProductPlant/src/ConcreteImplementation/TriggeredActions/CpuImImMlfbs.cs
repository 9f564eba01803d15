/*
 * Recomputes the offered interface module article numbers whenever one of many structure nodes
 * changes. Execute either fills the options of all inside unit and interface module pairs or
 * empties them, depending on whether an inside device type is selected. GetAvailableValues chains
 * lazy LINQ filters over the device type's candidates and materialises them once at the end; each
 * filled option also records the device type its list was computed for.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Offers interface module article numbers for each unit inside the cabinet, filtered by
    /// connection, failsafe, interface and address space rules, or empties them when no inside
    /// device type is chosen.
    /// </summary>
    internal class CpuImImMlfbs : TriggeredAction
    {
        public CpuImImMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Any change to periphery, communication, failsafe, unit contents, signal counts, module
        /// articles, the equal flag, the interface modules or outside connections reruns the whole
        /// computation.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Periphery;
                yield return StructureHelper.NodeNames.Communication;
                yield return StructureNames.System.Failsafe;
                yield return StructureHelper.NodeNames.UnitReserve;
                yield return StructureHelper.NodeNames.UnitModules;
                yield return StructureHelper.NodeNames.SignalCount;
                yield return StructureHelper.NodeNames.ModuleMlfb;
                yield return StructureHelper.NodeNames.EqualIms;
                yield return StructureNames.CpuIm.Ims;
                yield return StructureHelper.NodeNames.PeripheryOutside;
                yield return StructureHelper.NodeNames.UnitToConnectTo;
            }
        }

        /// <summary>
        /// Clearing also drops the stored device type.
        /// </summary>
        private void ClearAvailableValues(IGraph model, IEnumerable<UnitImPair> unitImPairs)
        {
            foreach (var option in unitImPairs.Select(unitImPair => StructureHelper.GetImMlfbOption(model, unitImPair.Im)))
            {
                SetAvailableValuesAndSelectValue(option, ConstantLists.Empty);
                option.Properties.TryRemove(StructureHelper.NodeNames.DeviceType);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var unitImPairs = StructureHelper.GetUnitImPairsInside(model);
            // Without an inside device type there is nothing to pick from, so every option is
            // emptied instead.
            if (StructureHelper.HasPeripheryInsideDeviceType(model))
            {
                SetAvailableValues(model, unitImPairs);
            }
            else
            {
                ClearAvailableValues(model, unitImPairs);
            }
        }

        /// <summary>
        /// With AS-i modules among the unit's other modules, CPUs are not offered as interface
        /// module.
        /// </summary>
        private IEnumerable<string> FilterByAsInterface(IGraph model, UnitImPair unitImPair, IEnumerable<string> mlfbs)
        {
            var otherModules = ModuleRowDataHelper.GetUnitOtherModuleRowData(ServiceWrapper, model, unitImPair.Unit);
            // Only rows with a count above zero count as AsInterface modules, per IsAsInterface.
            return otherModules.Any(IsAsInterface)
                ? mlfbs.Where(mlfb => !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU))
                : mlfbs;
        }

        /// <summary>
        /// A unit that outside units connect to needs an interface module that can carry BA-Send.
        /// </summary>
        private IEnumerable<string> FilterByConnectionToEt200Al(IGraph model, UnitImPair unitImPair, IEnumerable<string> mlfbs)
        {
            return UnitConnectionHelper.IsConnectedToEt200Al(model, unitImPair.Unit)
                ? mlfbs.Where(SupportsBaSend)
                : mlfbs;
        }

        /// <summary>
        /// When failsafe is selected, CPU and basic interface entries are restricted to failsafe
        /// ones; every other article passes unchanged.
        /// </summary>
        private IEnumerable<string> FilterByFailsafe(IGraph model, IEnumerable<string> mlfbs)
        {
            // Example: a non-failsafe CPU is dropped, a failsafe CPU stays, and an interface
            // module outside the basic group passes whatever its failsafe flag.
            return StructureHelper.IsFailsafeSelected(model)
                ? mlfbs.Where(mlfb =>
                    (!ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU) &&
                     !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.ImBasic)) ||
                    ServiceWrapper.IsFailsafe(mlfb))
                : mlfbs;
        }

        /// <summary>
        /// Filter order is connection, failsafe, interface module, then the address space the
        /// unit's modules need.
        /// </summary>
        private IEnumerable<string> GetAvailableValues(IGraph model, UnitImPair unitImPair)
        {
            var deviceType = StructureHelper.GetSelectedPeripheryInsideDeviceType(model);
            var networkType = StructureHelper.GetSelectedNetworkType(model);
            // Candidates depend only on the selected inside device type and network type; the
            // unit-specific filters follow.
            var availableIms = MlfbHelper.GetAvailableIms(model, ServiceWrapper, deviceType, networkType);
            var filteredByConnectionToEt200Al = FilterByConnectionToEt200Al(model, unitImPair, availableIms);
            var filteredByFailsafe = FilterByFailsafe(model, filteredByConnectionToEt200Al);
            var filteredByAsInterface = FilterByAsInterface(model, unitImPair, filteredByFailsafe);
            var moduleRows = ModuleRowDataHelper.GetModuleRowDataForUnit(ServiceWrapper, model, unitImPair.Unit);
            // Address space needed by the unit's module rows for this device type;
            // FilterByAddressSpace then narrows the candidates by it.
            var requiredAddressSpace = ModuleRowDataHelper.GetAddressSpace(ServiceWrapper, moduleRows, deviceType);
            // ToList runs the whole lazy filter chain once, so the result no longer depends on
            // later model changes.
            return MlfbHelper.FilterByAddressSpace(ServiceWrapper, filteredByAsInterface, deviceType, requiredAddressSpace).ToList();
        }

        private bool IsAsInterface(ModuleRowData moduleRowData)
        {
            return moduleRowData.ModuleCount > 0 &&
                   ServiceWrapper.IsMemberOfArticleGroup(moduleRowData.Mlfb, ArticleProperties.Values.ArticleGroup.AsInterface);
        }

        /// <summary>
        /// With equal interface modules the first unit's option stands for all units and offers
        /// only the articles valid for every unit.
        /// </summary>
        private void SetAvailableValues(IGraph model, IEnumerable<UnitImPair> unitImPairs)
        {
            var unitImPairsList = unitImPairs.ToList();
            // The Any check keeps First from throwing when there are no inside units.
            if (StructureHelper.AreAllImsEqual(model) && unitImPairsList.Any())
            {
                var imMlfbsList = unitImPairsList.Select(unitImPair => GetAvailableValues(model, unitImPair)).ToList();
                // Intersect keeps the first list's order. Example: {A, B, C}, {B, C} and {C, D}
                // aggregate to {C}; a single unit keeps its own list.
                var intersectedMlfbs =
                    imMlfbsList.Skip(1).Aggregate(imMlfbsList.First(), (aggregator, next) => aggregator.Intersect(next));
                // Only the first unit's option is updated; the other units' options are not
                // touched in this branch.
                SetAvailableValues(model, unitImPairsList.First(), intersectedMlfbs);
            }
            else
            {
                // Each unit gets its own filtered list.
                foreach (var unitImPair in unitImPairsList)
                {
                    SetAvailableValues(model, unitImPair, GetAvailableValues(model, unitImPair));
                }
            }
        }

        private void SetAvailableValues(IGraph model, UnitImPair unitImPair, IEnumerable<string> availableValues)
        {
            var imMlfbOption = StructureHelper.GetImMlfbOption(model, unitImPair.Im);
            SetAvailableValuesAndSelectValue(imMlfbOption, availableValues);
            // Records the inside device type the list was computed for; ClearAvailableValues
            // removes it again.
            imMlfbOption.Properties[StructureHelper.NodeNames.DeviceType] = StructureHelper.GetSelectedPeripheryInsideDeviceType(model);
        }

        private bool SupportsBaSend(string mlfb)
        {
            // True for anything outside the basic interface module and CPU groups.
            return !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.ImBasic) &&
                   !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU);
        }
    }
}
