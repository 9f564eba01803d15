using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Keeps the outside IM list and the decentral modules outside page in step with the outside
    /// periphery choice.
    /// </summary>
    internal class DecentralModuleOutsideSelectionVisibility : TriggeredAction
    {
        #region Konstruktoren

        public DecentralModuleOutsideSelectionVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) { }

        #endregion

        #region Eigenschaften

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureHelper.PeripheryOutsideDeviceTypeId; }
        }

        #endregion

        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            bool peripheryOutsideSelected = StructureHelper.HasPeripheryOutsideDeviceType(model);
            // Only the ET 200pro stations are built with the chosen outside IMs; ET 200AL stations
            // take their interface module themselves.
            StructureHelper.GetOutsideImsList(model).Visible = StructureHelper.GetSelectedPeripheryOutsideDeviceType(model) == "ET200_PRO";
            UserSelectionConfiguratorComposition decentralModuleOutsidePage = UserSelectionStructureHelper.GetPage(model, StructureNames.DecentralModules.NameOutside);
            decentralModuleOutsidePage.Visible = peripheryOutsideSelected;
        }

        #endregion
    }
}
