/*
 * Supplies the configurator with its article actions, its triggered actions and the initial model
 * graph. The constructor creates one ProductDefinitionConfiguratorCore, which every triggered
 * action shares. CreateRootGraph builds a root composition and a main page holding a
 * LooseAccessories list and a Slots list. The Slots list is sized and named from the slot types
 * that the core's graph reports, in sorted order.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core.ArticleActions;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core.TriggeredActions;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    public class SiriusConfiguratorFactory : IUserSelectionConfiguratorFactory
    {
        private readonly ProductDefinitionConfiguratorCore _core;
        private readonly IModelInitializer _modelInitializer;

        public SiriusConfiguratorFactory(IConfigurationWizardService configurationWizardService, IBaseProductService productService, IModelInitializer modelInitializer, IBusinessObject device)
        {
            _modelInitializer = modelInitializer;
            var initializedValues = new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>();
            // The core starts with an empty list of initialized values. Slot naming in
            // InitializeSlots reads _core.Graph, which relies on this core existing first.
            _core = new ProductDefinitionConfiguratorCore(configurationWizardService, productService, device, initializedValues);
        }

        public IEnumerable<IArticleAction> ArticleActions
        {
            get
            {
                yield return new CreateArticles();
            }
        }

        /// <summary>
        /// An iterator, so each enumeration creates fresh action instances that share the same
        /// _core. They are yielded in this fixed order.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions
        {
            get
            {
                yield return new SetSlotPositions(_core);
                yield return new RemoveInvalidAccessories(_core);
                yield return new RemoveArticlesFromCompositeSlots(_core);
                yield return new SetSlotVisibility(_core);
            }
        }

        private void AddMainPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var mainPage = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "MainPage", root);
            // accessories which were not assigned to any slot
            UserSelectionConfiguratorCompositionHelper.AddList(model, "LooseAccessories", mainPage, _modelInitializer);
            InitializeSlots(model, mainPage);
        }

        public IGraph CreateRootGraph()
        {
            var graph = new GraphFactory().CreateGraph();
            graph.RaiseAggregatesObjectChanged = true;

            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "SiriusConfigurator");

            AddMainPage(graph, root);

            return graph;
        }

        private void InitializeSlots(IGraph model, UserSelectionConfiguratorComposition page)
        {
            var slots = UserSelectionConfiguratorCompositionHelper.AddList(model, "Slots", page, _modelInitializer);
            // Sorting fixes the order, so slot element i always gets the name of sortedSlots[i].
            // For example, three slot types resize the list to three elements, which are named in
            // sorted order.
            var sortedSlots = SlotTypeHelper.GetSortedSlots(_core.Graph).ToList();
            var slotCount = sortedSlots.Count;
            UserSelectionConfiguratorListHelper.UpdateCount(model, slots, slotCount, _modelInitializer);
            var slotElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, slots).ToList();
            // Indexing slotElements up to slotCount assumes that UpdateCount left at least that
            // many ordered children in the list.
            for (int i = 0; i < slotCount; i++)
            {
                var slotElement = slotElements[i];
                var slotType = sortedSlots[i];
                StructureHelper.GetSlotNameOption(model, slotElement).Value = slotType.Name;
            }
        }
    }
}
