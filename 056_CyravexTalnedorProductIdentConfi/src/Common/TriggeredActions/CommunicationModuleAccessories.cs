/*
 * Rebuilds the communication module's accessory list from the article service. Execute collects
 * accessory article numbers for the selected communication module and, when one is set, for the
 * selected connection block. It then writes them into the ordered accessory list through the
 * inherited UpdateOrderedArticleList. Every run recomputes from the model, so the list always
 * follows the two current selections.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal class CommunicationModuleAccessories : IdentTriggeredActionBase
    {
        public CommunicationModuleAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) :
            base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// Lists both properties that GetMlfbs reads, so a change to either one rebuilds the
        /// accessory list.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return CommonConstants.PropertyName.CommunicationModuleMlfb;
                yield return CommonConstants.PropertyName.ConnectionBlockMlfb;
            }
        }

        /// <summary>
        /// changedOptions is not consulted; the result depends only on the current model state.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            IEnumerable<string> mlfbs = GetMlfbs(model);
            UserSelectionConfiguratorList list = GetArticleList(model);

            UpdateOrderedArticleList(model, list, mlfbs);
        }

        private static UserSelectionConfiguratorList GetArticleList(IGraph model)
        {
            return CommonStructureHelper.GetCommunicationModuleAccessoryList(model);
        }

        private IEnumerable<string> GetMlfbs(IGraph model)
        {
            UserSelectionConfiguratorOptionalString communicationModuleMlfb =
                CommonStructureHelper.GetCommunicationModuleMlfbOption(model);

            // A hidden or unset communication module yields an empty sequence. In that case a set
            // connection block is ignored as well, because its accessories are only added on top
            // of the module's.
            if (!communicationModuleMlfb.Visible || !communicationModuleMlfb.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            IEnumerable<string> communicationModuleAccessories =
                ServiceWrapper.GetAccessories(communicationModuleMlfb.Value);

            UserSelectionConfiguratorOptionalString connectionBlockMlfb =
                CommonStructureHelper.GetConnectionBlockMlfbOption(model);

            // The connection block is optional: without it only the module's accessories are
            // returned.
            if (!connectionBlockMlfb.Visible || !connectionBlockMlfb.HasValue)
            {
                return communicationModuleAccessories;
            }

            IEnumerable<string> connectionBlockAccessories = ServiceWrapper.GetAccessories(connectionBlockMlfb.Value);
            // Concat keeps duplicates and order, so module accessories A, B plus block accessories
            // B, C give A, B, B, C.
            return communicationModuleAccessories.Concat(connectionBlockAccessories);
        }
    }
}
