/*
 * Hides the reader and handheld reader options, both article and count, when the system type is
 * IdentTransponder. Only transponder choices then stay visible on the page. The action never sets
 * Visible back to true, so it does not undo its own hiding when the system type later changes.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class ShowOnlyTransponders : CommonSystemTriggeredAction
    {
        public ShowOnlyTransponders(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, Business.SelectionTool.Model.ISolutionGraph solutionGraph, Business.SelectionTool.Model.Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "TransponderAndReaderPage"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // For every other system type it returns without touching the model, leaving
            // visibility as it was.
            if (IdentSystemType != IdentSystemType.IdentTransponder)
            {
                return;
            }

            // Only visibility changes; any values already selected in these options stay in the
            // model.
            RfidStructureHelper.GetReaderMlfbOption(model).Visible = false;
            RfidStructureHelper.GetReaderCountOption(model).Visible = false;
            RfidStructureHelper.GetHandheldReaderMlfbOption(model).Visible = false;

            // The handheld reader count is hidden as well, so no count field is left without its
            // article option.
            RfidStructureHelper.GetHandheldReaderCountOption(model).Visible = false;
        }
    }
}
