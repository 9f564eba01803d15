/*
 * Fills the communication info texts option from one of two service lookups, or hides it. A reader
 * article comes from the subclass. If a visible, set communication module exists, texts are
 * fetched for reader plus module. Otherwise texts are fetched for reader plus the selected
 * non-module connection type, when one is selected. In every other case the option is hidden.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal abstract class CommunicationPageInfoTextsBase : IdentTriggeredActionBase
    {
        protected CommunicationPageInfoTextsBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString infoTextsOption =
                CommonStructureHelper.GetCommunicationInfoTextsOption(model);
            string readerMlfb = GetReaderMlfb(model);
            UserSelectionConfiguratorOptionalString communicationModuleMlfb =
                CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            // This is read up front even though only the second branch uses it.
            string connectionTypeMlfb = CommonStructureHelper.GetSelectedNonModuleConnectionType(model);

            // The module branch takes precedence. For example, with reader R, a visible module M
            // and a connection type also selected, the texts come from R and M.
            if (readerMlfb != null && communicationModuleMlfb.Visible && communicationModuleMlfb.HasValue)
            {
                infoTextsOption.Visible = true;
                IEnumerable<string> availableInfoTexts =
                    ServiceWrapper.GetInfoTextsWithCommunicationModule(readerMlfb, communicationModuleMlfb.Value);
                // Unlike the accessory actions, this uses the "Try" variant to set the values and
                // select one.
                SetAvailableValuesAndTrySelectValue(infoTextsOption, availableInfoTexts);
            }
            else if (readerMlfb != null && connectionTypeMlfb != null)
            {
                infoTextsOption.Visible = true;
                IEnumerable<string> availableInfoTexts =
                    ServiceWrapper.GetInfoTextsWithoutCommunicationModule(readerMlfb, connectionTypeMlfb);
                SetAvailableValuesAndTrySelectValue(infoTextsOption, availableInfoTexts);
            }
            else
            {
                // Hiding does not clear the option's previous available values.
                infoTextsOption.Visible = false;
            }
        }

        /// <summary>
        /// Returning null means there is no reader, which hides the info texts whatever else is
        /// selected.
        /// </summary>
        protected abstract string GetReaderMlfb(IGraph model);
    }
}
