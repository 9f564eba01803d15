/*
 * Keeps the inside IM list and the inside decentral-modules page in step with the inside-periphery
 * choice. Each time that choice changes, both get the same visibility flag.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class DecentralModuleInsideSelectionVisibility : TriggeredAction
    {
        #region Konstruktoren

        public DecentralModuleInsideSelectionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        #endregion

        #region Eigenschaften

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureHelper.PeripheryInsideDeviceTypeId; }
        }

        #endregion

        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // One flag drives both elements, so they never disagree. With no inside periphery type
            // both are hidden; with one, both are shown.
            bool peripheryInsideSelected = StructureHelper.HasPeripheryInsideDeviceType(model);
            StructureHelper.GetImsList(model).Visible = peripheryInsideSelected;
            // The cast throws if the page named by StructureNames.DecentralModules.NameInside is
            // not a composition.
            UserSelectionConfiguratorComposition decentralModulePage = (UserSelectionConfiguratorComposition)UserSelectionStructureHelper.GetPage(model, StructureNames.DecentralModules.NameInside);
            decentralModulePage.Visible = peripheryInsideSelected;
        }

        #endregion
    }
}
