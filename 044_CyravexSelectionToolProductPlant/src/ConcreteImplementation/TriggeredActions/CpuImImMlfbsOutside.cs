/*
 * Fills the article-number option of each outside IM with the articles that pass a chain of
 * filters, or empties the option when no outside periphery device type is selected.
 * GetAvailableValues starts from the IMs that match the selected device and network type. It then
 * narrows them by the Et200Al connection or by Profisafe, then by the failsafe selection, then by
 * AS-interface modules. When all outside IMs are equal, only the first pair's option gets the
 * intersection of all results. Otherwise each option gets its own list.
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
    internal class CpuImImMlfbsOutside : TriggeredAction
    {
        public CpuImImMlfbsOutside(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Periphery;
                yield return StructureHelper.NodeNames.Communication;
                yield return StructureHelper.NodeNames.UnitReserve;
                yield return StructureHelper.NodeNames.UnitModules;
                yield return StructureHelper.NodeNames.SignalCount;
                yield return StructureHelper.NodeNames.ModuleMlfb;
                yield return StructureHelper.NodeNames.EqualOutsideIms;
                yield return StructureHelper.NodeNames.OutsideIms;
                yield return StructureHelper.NodeNames.PeripheryOutside;
                yield return StructureHelper.NodeNames.UnitToConnectTo;
            }
        }

        /// <summary>
        /// Empties each outside IM option and drops the DeviceType property that SetAvailableValues
        /// writes, so an option does not keep the device type from an earlier selection.
        /// </summary>
        private void ClearAvailableValues(IGraph model, IEnumerable<UnitImPair> unitImPairs)
        {
            var imMlfbOptions = unitImPairs.Select(unitImPair => StructureHelper.GetImMlfbOption(model, unitImPair.Im));
            foreach (var option in imMlfbOptions)
            {
                SetAvailableValuesAndSelectValue(option, ConstantLists.Empty);
                option.Properties.TryRemove(StructureHelper.NodeNames.DeviceType);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var unitImPairs = StructureHelper.GetUnitImPairsOutside(model);
            if (StructureHelper.HasPeripheryOutsideDeviceType(model))
            {
                SetAvailableValues(model, unitImPairs);
            }
            else
            {
                ClearAvailableValues(model, unitImPairs);
            }
        }

        /// <summary>
        /// Drops CPU articles when any other module row of the unit is an AS-interface module with
        /// a nonzero count; otherwise the list passes through unchanged.
        /// </summary>
        private IEnumerable<string> FilterByAsInterface(IGraph model, UnitImPair unitImPair,
            IEnumerable<string> mlfbs)
        {
            var otherModules = ModuleRowDataHelper.GetUnitOtherModuleRowData(ServiceWrapper, model, unitImPair.Unit);
            return otherModules.Any(IsAsInterface)
                ? mlfbs.Where(mlfb => !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU))
                : mlfbs;
        }

        /// <summary>
        /// Connected units keep only the articles that SupportsBaSend accepts. Unconnected units go
        /// through the per-article Profisafe check instead, so each unit gets exactly one of the
        /// two rules.
        /// </summary>
        private IEnumerable<string> FilterByConnectionToEt200Al(IGraph model, UnitImPair unitImPair,
            IEnumerable<string> mlfbs)
        {
            return UnitConnectionHelper.IsConnectedToEt200Al(model, unitImPair.Unit)
                ? mlfbs.Where(SupportsBaSend)
                : mlfbs.Where(mlfb => FilterByEt200ProProfisafe(model, mlfb));
        }

        /// <summary>
        /// With failsafe selected, an article passes only if its Profisafe property reads true,
        /// with false passed to the lookup as its third argument. Without failsafe, every failsafe
        /// article is excluded.
        /// </summary>
        private bool FilterByEt200ProProfisafe(IGraph model, string mlfb)
        {
            return StructureHelper.IsFailsafeSelected(model)
                ? ServiceWrapper.ProductService.GetPropertyValueById(mlfb, ArticleProperties.Keys.Profisafe, false)
                    .AsBool()
                : !ServiceWrapper.IsFailsafe(mlfb);
        }

        /// <summary>
        /// Acts only while failsafe is selected: CPU and ImBasic articles then survive only if they
        /// are failsafe. For example, a standard CPU is dropped, a failsafe CPU is kept, and an
        /// article in neither group is always kept.
        /// </summary>
        private IEnumerable<string> FilterByFailsafe(IGraph model, IEnumerable<string> mlfbs)
        {
            return StructureHelper.IsFailsafeSelected(model)
                ? mlfbs.Where(mlfb =>
                    (!ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU) &&
                     !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.ImBasic)) ||
                    ServiceWrapper.IsFailsafe(mlfb))
                : mlfbs;
        }

        /// <summary>
        /// Each filter wraps the previous result in a lazy Where, so no product-service call runs
        /// until the list is enumerated; device and network type are re-read for every pair.
        /// </summary>
        private IEnumerable<string> GetAvailableValues(IGraph model, UnitImPair unitImPair)
        {
            var deviceType = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
            var networkType = StructureHelper.GetSelectedNetworkType(model);
            var availableIms = MlfbHelper.GetAvailableIms(model, ServiceWrapper, deviceType, networkType);
            var filteredByConnectionToEt200Al = FilterByConnectionToEt200Al(model, unitImPair, availableIms);
            var filteredByFailsafe = FilterByFailsafe(model, filteredByConnectionToEt200Al);
            return FilterByAsInterface(model, unitImPair, filteredByFailsafe);
        }

        private bool IsAsInterface(ModuleRowData moduleRowData)
        {
            return moduleRowData.ModuleCount > 0 && ServiceWrapper.IsMemberOfArticleGroup(moduleRowData.Mlfb,
                       ArticleProperties.Values.ArticleGroup.AsInterface);
        }

        private void SetAvailableValues(IGraph model, IEnumerable<UnitImPair> unitImPairs)
        {
            if (StructureHelper.AreAllOutsideImsEqual(model))
            {
                var unitImPairsList = unitImPairs.ToList();
                if (unitImPairsList.Count == 0)
                {
                    return;
                }
                // Materialised so that First and Skip below do not re-run the filters; with no
                // pairs, nothing is written.
                var imMlfbsList = unitImPairsList.Select(unitImPair => GetAvailableValues(model, unitImPair))
                    .ToList();
                // Seeds with the first list and intersects the rest into it. For example, {A,B,C},
                // {B,C,D} and {C,B} give B then C, in the first list's order. With one pair,
                // Skip(1) is empty and the first list is used unchanged.
                var intersectedMlfbs =
                    imMlfbsList.Skip(1).Aggregate(imMlfbsList.First(), (aggregator, next) => aggregator.Intersect(next));
                // Only the first pair's option is written; the options of the other pairs keep
                // their earlier values.
                SetAvailableValues(model, unitImPairsList.First(), intersectedMlfbs);
            }
            else
            {
                foreach (var unitImPair in unitImPairs)
                {
                    var imMlfbs = GetAvailableValues(model, unitImPair);
                    SetAvailableValues(model, unitImPair, imMlfbs);
                }
            }
        }

        private void SetAvailableValues(IGraph model, UnitImPair unitImPair, IEnumerable<string> availableValues)
        {
            var deviceType = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model);
            var imMlfbOption = StructureHelper.GetImMlfbOption(model, unitImPair.Im);
            SetAvailableValuesAndSelectValue(imMlfbOption, availableValues);
            imMlfbOption.Properties[StructureHelper.NodeNames.DeviceType] = deviceType;
        }

        private bool SupportsBaSend(string mlfb)
        {
            return !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.ImBasic) &&
                   !ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.CPU);
        }
    }
}
