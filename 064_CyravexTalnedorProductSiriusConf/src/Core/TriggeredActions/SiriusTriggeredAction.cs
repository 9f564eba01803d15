/*
 * Base class for the configurator's triggered actions. It keeps the product definition core and
 * gives subclasses the slot type names offered by the currently chosen main module, which
 * SetSlotVisibility uses.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions
{
    abstract class SiriusTriggeredAction : TriggeredActionBase
    {
        protected SiriusTriggeredAction(ProductDefinitionConfiguratorCore core)
        {
            Core = core;
        }

        protected ProductDefinitionConfiguratorCore Core { get; private set; }

        protected IEnumerable<string> GetMainModuleSlots(IGraph model)
        {
            UserSelectionConfiguratorOptionalString mainModel = StructureHelper.GetMainModuleMlfbOption(model);
            // With no main module chosen, no slots are offered, so callers simply see an empty
            // sequence.
            if (!mainModel.HasValue)
            {
                return Enumerable.Empty<string>();
            }
            Cyravex.Business.ProductDefinition.Model.Article.Article mainModelArticle =
                Core.Graph.GetArticles().First(a => a.Mlfb == mainModel.Value);
            // The result is a deferred query, so callers that search it repeatedly materialize it
            // first, as SetSlotVisibility does with ToList.
            return SlotTypeHelper.GetSlotTypes(Core.Graph, mainModelArticle).Select(s => s.Name);
        }

        /// <summary>
        /// Always returns false, whatever the id.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}
