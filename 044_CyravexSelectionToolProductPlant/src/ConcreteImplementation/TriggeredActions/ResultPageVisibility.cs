/*
 * Decides whether the result page is shown, re-evaluating when the outside periphery type, the CPU
 * MLFB or an IM MLFB changes. IsVisible holds the rule, and Execute writes its answer to the
 * page's Visible flag.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class ResultPageVisibility : TriggeredAction
    {
        #region Konstruktoren

        public ResultPageVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) {}

        #endregion

        #region Eigenschaften

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.PeripheryOutsideDeviceTypeId;
                yield return StructureHelper.CpuMlfbId;
                yield return StructureHelper.ImMlfbId;
            }
        }

        #endregion


        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition page = (UserSelectionConfiguratorComposition) UserSelectionStructureHelper.GetPage(model, StructureNames.Result.Name);
            page.Visible = IsVisible(model);
        }

        private static bool IsVisible(IGraph model)
        {
            // Any outside periphery type is enough on its own; the remaining checks matter only
            // when there is none.
            if (StructureHelper.HasPeripheryOutsideDeviceType(model))
            {
                return true;
            }
            bool hasControl = StructureHelper.HasControlDeviceType(model);
            bool cpuSelected = StructureHelper.GetCpuMlfbOption(model).HasValue;
            bool softwareControllerSelected = StructureHelper.GetSoftwareControllerMlfbOption(model).HasValue;
            bool hasPeripheryInside = StructureHelper.HasPeripheryInsideDeviceType(model);
            // All over an empty pair list is true, so when there are no inside unit/IM pairs this
            // condition does not hide the page.
            bool allImsSelected = StructureHelper.GetUnitImPairsInside(model).All(pair => StructureHelper.GetImMlfbOption(model, pair.Im).HasValue);
            // With neither control nor inside periphery chosen, the page is hidden.
            if (!hasControl && !hasPeripheryInside)
            {
                return false;
            }
            // Each chosen part needs its order selection: control needs a CPU or software
            // controller MLFB, and inside periphery needs an IM MLFB for every pair. Example:
            // control chosen with CPU set, plus inside periphery with one IM unset, gives true &&
            // false, so the page stays hidden.
            return (cpuSelected || softwareControllerSelected || !hasControl) && (allImsSelected || !hasPeripheryInside);
        }

        #endregion
    }
}
