/*
 * Shows or hides the communication page whenever the reader or handheld reader selection changes.
 * For the IdentCommunication system type the page is shown without any condition. For every other
 * type it is shown only while the reader option is both visible and holding a value.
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

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class CommunicationPageVisibility
        : CommonSystemTriggeredAction
    {
        #region Constructors

        public CommunicationPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) 
            : base (serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        #endregion Constructors

        #region Methods

        public override IEnumerable<string> Triggers 
        {
            get
            {
                yield return "ReaderMlfb";
                yield return "HandheldReaderMlfb";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);

            // In the IdentCommunication case the reader option is not consulted at all, so the
            // page stays visible even when no reader is chosen.
            if (IdentSystemType == IdentSystemType.IdentCommunication)
            {
                page.Visible = true;
            }
            else
            {
                // HandheldReaderMlfb is a trigger, but only the fixed reader option is read here.
                // A handheld change therefore re-evaluates the page from the reader option's
                // current state. Example: reader option hidden and a handheld reader chosen gives
                // a hidden page.
                page.Visible = readerMlfbOption.Visible && readerMlfbOption.HasValue;
            }
        }

        #endregion Methods
    }
}
