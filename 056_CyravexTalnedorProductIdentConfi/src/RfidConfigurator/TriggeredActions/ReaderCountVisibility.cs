/*
 * Shows the reader count option only when the system type is IdentPlantConfiguration and hides it
 * for every other type. Its single trigger is the page name "TransponderAndReaderPage".
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using System.Collections.Generic;
    using Common.TriggeredActions;
    using Core;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Helper;
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class ReaderCountVisibility : CommonSystemTriggeredAction
    {
        public ReaderCountVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, Business.SelectionTool.Model.ISolutionGraph solutionGraph, Business.SelectionTool.Model.Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "TransponderAndReaderPage"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Visibility is assigned on every run, so a later change away from plant configuration
            // hides the option again. The option's value is left as it is.
            RfidStructureHelper.GetReaderCountOption(model).Visible = IdentSystemType == IdentSystemType.IdentPlantConfiguration;
        }
    }
}
