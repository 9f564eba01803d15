/*
 * Template for a triggered action that fills the connection type option from the selected reader
 * Mlfb. Subclasses supply the reader lookup and three capability checks. Execute hides the option
 * when there is no reader; otherwise it shows the option and offers the types produced by
 * GetConnectionTypes.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Graph;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal abstract class ConnectionTypesBase : IdentTriggeredActionBase
    {
        /// <summary>
        /// A null result means no reader is chosen, which hides the connection type option.
        /// </summary>
        protected abstract string GetReaderMlfb(IGraph model);

        protected abstract bool HasCommunicationModules(IGraph model, string readerMlfb);

        protected abstract bool HasIoLink(IGraph model, string readerMlfb);

        protected abstract bool HasNonModuleConnections(IGraph model, string readerMlfb);

        protected ConnectionTypesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var readerMlfb = GetReaderMlfb(model);
            var feedbackConnectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            if (readerMlfb != null)
            {
                feedbackConnectionTypeOption.Visible = true;
                var connectionTypes = GetConnectionTypes(model, readerMlfb);
                // GetConnectionTypes is an iterator, so the capability checks run only when the
                // setter enumerates the sequence.
                SetAvailableValuesAndTrySelectValue(feedbackConnectionTypeOption, connectionTypes);
            }
            else
            {
                feedbackConnectionTypeOption.Visible = false;
            }
        }

        /// <summary>
        /// When the reader has IO-Link, the foreign master is offered, plus the Siemens master
        /// unless the hook suppresses it; the module and non-module checks are skipped. Otherwise
        /// up to two types are offered, possibly none. For example, with no IO-Link, modules
        /// present and no non-module connections, only NonIoLinkModule is offered.
        /// </summary>
        protected IEnumerable<string> GetConnectionTypes(IGraph model, string readerMlfb)
        {
            if (HasIoLink(model, readerMlfb))
            {
                yield return "RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster";
                if(ShowSiemensIoLinkMaster())
                {
                    yield return "RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster";
                }
            }
            else
            {
                if (HasCommunicationModules(model, readerMlfb))
                {
                    yield return "RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule";
                }
                if (HasNonModuleConnections(model, readerMlfb))
                {
                    yield return "RfidConfigurator.CommunicationPage.ConnectionType.Other";
                }
            }
        }

        /// <summary>
        /// Overridable hook for dropping the Siemens IO-Link master entry; by default it is kept.
        /// </summary>
        protected virtual bool ShowSiemensIoLinkMaster()
        {
            return true;
        }
    }
}
