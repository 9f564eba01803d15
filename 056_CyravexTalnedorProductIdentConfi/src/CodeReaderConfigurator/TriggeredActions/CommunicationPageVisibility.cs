/*
 * Decides whether the communication page is visible after the camera-and-lens page, the stationary
 * reader order number or the mobile reader order number changes. For the IdentCommunication system
 * type the page is always shown. Otherwise it is shown only when a mobile or stationary reader is
 * selected. IdentSystemType is not declared here, so it comes from CommonSystemTriggeredAction,
 * which is given the solution graph and current device through the constructor.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CommunicationPageVisibility : CommonSystemTriggeredAction
    {
        public CommunicationPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CameraAndLensPage";
                yield return "CodeReaderMlfb";
                yield return "MobileCodeReaderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            if (IdentSystemType == IdentSystemType.IdentCommunication)
            {
                page.Visible = true;
            }
            else
            {
                // A null or empty reader string counts as no selection and hides the page.
                page.Visible = !string.IsNullOrEmpty(CodeReaderHelper.GetSelectedMobileOrStationaryReader(model));
            }
        }
    }
}
