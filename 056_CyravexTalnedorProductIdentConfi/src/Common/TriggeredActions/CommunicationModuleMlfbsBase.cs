/*
 * Decides whether the communication module article number option is shown and, when it is, fills
 * it with candidate values. Execute reads the connection type and the reader article number from
 * the model and asks the subclass for candidates. It combines the three through the overridable
 * Show. The option's visibility is written before any early return, so a hidden option never keeps
 * a stale Visible flag. GetSortedCommunicationMlfbs is a helper subclasses can use to list Siplus
 * articles last.
 */
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;

    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

    internal abstract class CommunicationModuleMlfbsBase : IdentTriggeredActionBase
    {
        /// <summary>
        /// Subclasses return the candidate article numbers for the given reader. readerMlfb can be
        /// null here, and Execute copies the result to a list, so a lazy sequence is enumerated
        /// only once.
        /// </summary>
        protected abstract IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb);

        protected CommunicationModuleMlfbsBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            var readerMlfb = GetReaderMlfb(model);

            var availableValues = GetAvailableValues(model, readerMlfb).ToList();
            // Only these two connection types count as needing a module; any other value makes
            // Show return false.
            bool connectionBlockSelected =
                connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule") ||
                connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster");

            bool show = Show(connectionBlockSelected, readerMlfb, availableValues);

            var communicationModuleMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            communicationModuleMlfbOption.Visible = show;

            // When hidden, only the visibility changes and the option's existing values are left
            // as they were.
            if (!show)
            {
                return;
            }

            SetAvailableValuesAndTrySelectValue(communicationModuleMlfbOption, availableValues);
        }

        protected abstract string GetReaderMlfb(IGraph model);

        protected IEnumerable<string> GetSortedCommunicationMlfbs(List<string> communicationModuleMlfbs)
        {
            // Example: for [A, S1, B] with S1 in the Siplus group, others is [A, B] and the result
            // is A, B, S1. Except and Union also drop duplicates, so a repeated A appears once.
            var siplusMlfbs = communicationModuleMlfbs.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "Siplus")).ToList();
            var otherMlfbs = communicationModuleMlfbs.Except(siplusMlfbs).ToList();
            return otherMlfbs.Union(siplusMlfbs);
        }

        protected virtual bool Show(bool communicationModuleSelected, string readerMlfb, IEnumerable<string> availableValues)
        {
            return communicationModuleSelected && readerMlfb != null && availableValues.Any();
        }
    }
}
