/*
 * Shows the software page when at least one of the Step 7 and WinCC software groups is visible,
 * and hides it when both are hidden.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class SoftwarePageVisibility : TriggeredAction
    {
        #region Konstruktoren

        public SoftwarePageVisibility(ServiceWrapper serviceWrapper) : base(serviceWrapper) {}

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Triggers on the two group ids whose Visible flags Execute reads; SoftwareStep7 in this
        /// document sets the Step 7 group's flag.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.Step7GroupId;
                yield return StructureHelper.WinCcGroupId;
            }
        }

        #endregion

        #region Methoden

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition step7Software = SoftwareStructureHelper.GetSoftwareOptionGroup(model, StructureHelper.Step7GroupId);
            UserSelectionConfiguratorComposition winCcSoftware = SoftwareStructureHelper.GetSoftwareOptionGroup(model, StructureHelper.WinCcGroupId);
            UserSelectionConfiguratorComposition softwarePage = (UserSelectionConfiguratorComposition)UserSelectionStructureHelper.GetPage(model, StructureNames.Software.Name);
            // Reads the flags as they stand in the model, so the result follows whatever
            // group-level actions last set. Example: Step 7 group hidden and WinCC group visible
            // give false || true, so the page is shown.
            softwarePage.Visible = step7Software.Visible || winCcSoftware.Visible;
        }

        #endregion
    }
}
