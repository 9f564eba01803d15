/*
 * Shows the lights-and-filters page only while a stationary reader is selected. The check runs
 * again when the camera-and-lens page or the stationary reader order-number option changes. Unlike
 * the communication page, a selected mobile reader alone never makes this page visible.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class LightsAndFiltersPageVisibility : IdentTriggeredActionBase
    {
        public LightsAndFiltersPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CameraAndLensPage";
                yield return "CodeReaderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "LightsAndFiltersPage");
            // The selection test here is against null only.
            page.Visible = CodeReaderHelper.GetSelectedStationaryReader(model) != null;
        }
    }
}
