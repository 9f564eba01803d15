/*
 * Supplies a shared base action with two things: the ReaderMlfb value taken from the model, and
 * the non-module connection types that ServiceWrapper offers for that value.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class NonModuleConnections : NonModuleConnectionsBase
    {
        public NonModuleConnections(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// The option names listed here are the ones this action is triggered by.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReaderMlfb";
                yield return "ConnectionType";
                yield return "ReaderCommunicationType";
            }
        }

        protected override IEnumerable<string> GetAvailableValues(Graph.IGraph model, string readerMlfb)
        {
            // When no reader value is available, an empty list is returned and the service is not
            // called.
            if (readerMlfb == null)
                return Enumerable.Empty<string>();
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb);
        }

        protected override string GetReaderMlfb(Graph.IGraph model)
        {
            var nonModuleConnectionsOption = RfidStructureHelper.GetReaderMlfbOption(model);
            // A hidden option, or one without a value, counts as no reader, so GetAvailableValues
            // then yields nothing.
            return !nonModuleConnectionsOption.Visible || !nonModuleConnectionsOption.HasValue
                       ? null
                       : nonModuleConnectionsOption.Value;
        }
    }
}
