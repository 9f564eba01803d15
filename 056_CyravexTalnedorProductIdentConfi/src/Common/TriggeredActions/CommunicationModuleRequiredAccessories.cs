/*
 * Keeps the front connector and connection block choices in step with the selected communication
 * module. Execute asks the article service which front connectors and connection blocks fit the
 * module. It then passes each candidate list to AdjustOption, which shows the option and sets its
 * values only when candidates exist. A hidden or unset module produces empty lists, so both
 * options are hidden.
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
    internal class CommunicationModuleRequiredAccessories : IdentTriggeredActionBase
    {
        public CommunicationModuleRequiredAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return CommonConstants.PropertyName.CommunicationModuleMlfb;
            }
        }

        /// <summary>
        /// The candidates are materialized once, so the service-backed sequence is not enumerated
        /// again by Any and by the value assignment. When the list is empty, only Visible is
        /// cleared; the option's earlier available values and value are left in place.
        /// </summary>
        private void AdjustOption(UserSelectionConfiguratorOptionalString option, IEnumerable<string> availableMlfbs)
        {
            IList<string> mlfbs = availableMlfbs as IList<string> ?? availableMlfbs.ToList();
            bool any = mlfbs.Any();
            option.Visible = any;
            if (any)
            {
                SetAvailableValuesAndSelectValue(option, mlfbs);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The two options are adjusted independently, each from its own lookup against the
            // same module value.
            AdjustOption(CommonStructureHelper.GetFrontConnectorMlfbOption(model), GetFrontConnectorMlfbs(model));
            AdjustOption(CommonStructureHelper.GetConnectionBlockMlfbOption(model), GetConnectionBlockMlfbs(model));
        }

        private IEnumerable<string> GetConnectionBlockMlfbs(IGraph model)
        {
            UserSelectionConfiguratorOptionalString communicationModuleMlfb =
                CommonStructureHelper.GetCommunicationModuleMlfbOption(model);

            // Without a visible, set module there is nothing to look up, and the empty result
            // hides the connection block option.
            if (!communicationModuleMlfb.Visible || !communicationModuleMlfb.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            return ServiceWrapper.GetConnectionBlocks(communicationModuleMlfb.Value);
        }

        private IEnumerable<string> GetFrontConnectorMlfbs(IGraph model)
        {
            UserSelectionConfiguratorOptionalString communicationModuleMlfb =
                CommonStructureHelper.GetCommunicationModuleMlfbOption(model);

            // The same guard as for connection blocks: the empty result hides the front connector
            // option.
            if (!communicationModuleMlfb.Visible || !communicationModuleMlfb.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            // Front connectors are found as the members of the FrontConnector article group that
            // belong to this single module article.
            return ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(communicationModuleMlfb.Value,
                CommonConstants.ArticleGroup.FrontConnector);
        }
    }
}
