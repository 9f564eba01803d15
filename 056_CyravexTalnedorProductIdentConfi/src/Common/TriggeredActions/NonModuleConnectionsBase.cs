/*
 * Controls the non-module connection option. It is shown only when the connection type is Other,
 * the derived class accepts the reader article number, and at least one value other than the
 * foreign IO-Link master remains. When shown, the remaining values go to
 * SetAvailableValuesAndSelectValue. When hidden, the option's values and selection are left as
 * they were.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

    internal abstract class NonModuleConnectionsBase : IdentTriggeredActionBase
    {
        protected NonModuleConnectionsBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            var readerMlfb = this.GetReaderMlfb(model);
            // The foreign IO-Link master entry is always removed. ToList fixes the result, so
            // GetAvailableValues is enumerated only once for both Any and the later call. Example:
            // if that entry is the only value returned, the list is empty and the option is
            // hidden.
            var availableOptions = this.GetAvailableValues(model, readerMlfb).Except(EnumerableExtensions.Yield("RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster")).ToList();
            var showOption = connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.Other") && this.ShowReader(readerMlfb) && availableOptions.Any();
            var nonModuleConnection = CommonStructureHelper.GetNonModuleConnectionOption(model);
            nonModuleConnection.Visible = showOption;

            if (!showOption)
            {
                return;
            }

            this.SetAvailableValuesAndSelectValue(nonModuleConnection, availableOptions);
        }

        protected abstract IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb);

        protected abstract string GetReaderMlfb(IGraph model);

        /// <summary>
        /// By default any non-null reader article number counts as showable; derived classes can
        /// override this with a stricter rule.
        /// </summary>
        protected virtual bool ShowReader(string readerMlfb)
        {
            return readerMlfb != null;
        }
    }
}
