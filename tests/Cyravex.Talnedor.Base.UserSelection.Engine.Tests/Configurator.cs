using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// Root "Root" with page "Main": string option "Size", bool "Extra" and list "Items" whose
    /// elements hold an int "Count". "Extra" and "Items" decide the sizes offered; the articles are
    /// the size with one piece per item. Only the processor tests run it (see EngineTests).
    /// </summary>
    internal class Configurator : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        public IEnumerable<IArticleAction> ArticleActions => new IArticleAction[] { new SizeArticles() };

        public IEnumerable<ITriggeredAction> TriggeredActions => new ITriggeredAction[] { new OfferSizes() };

        public static UserSelectionConfiguratorOptionalString Size(IGraph model) => UserSelectionStructureHelper.GetStringOnPage(model, "Main", "Size");

        public static UserSelectionConfiguratorOptionalBool Extra(IGraph model) => UserSelectionStructureHelper.GetBoolOnPage(model, "Main", "Extra");

        public static UserSelectionConfiguratorList Items(IGraph model) => UserSelectionStructureHelper.GetListOnPage(model, "Main", "Items");

        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorList)
                UserSelectionConfiguratorListHelper.UpdateCount(model, (UserSelectionConfiguratorList)element, GetDefaultElementCount(), this);
            else
                (element as UserSelectionConfiguratorOptionalValueBase)?.ClearValue();
        }

        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable) => Enumerable.Empty<KeyValuePair<string, string>>();

        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
        {
            throw new NotSupportedException();
        }

        public IGraph CreateRootGraph()
        {
            var graph = new GraphFactory().CreateGraph();
            graph.RaiseAggregatesObjectChanged = true;
            var page = UserSelectionConfiguratorCompositionHelper.AddComposition(graph, "Main", UserSelectionConfiguratorCompositionHelper.AddRoot(graph, "Root"));
            UserSelectionConfiguratorCompositionHelper.AddOptionString(graph, "Size", page, this, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(graph, "Extra", page, this);
            UserSelectionConfiguratorCompositionHelper.AddList(graph, "Items", page, this);
            return graph;
        }

        public int GetDefaultElementCount() => 1;

        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count", element, this, 0, 10);
        }

        private class OfferSizes : TriggeredActionBase
        {
            public override IEnumerable<string> Triggers => new[] { "Extra", "Items" };

            public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
            {
                var sizes = Extra(model).ValueIsEqualTo(true) ? new[] { "L", "XL" } : new[] { "S", "M" };
                SetAvailableValuesAndSelectValue(Size(model), sizes.Take(Items(model).Count + 1));
            }

            protected override bool IsPrefered(string id) => id == "M";
        }

        internal class ClearingArticles : IArticleAction
        {
            public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
            {
                Size(model).ClearValue();
                yield break;
            }
        }

        private class SizeArticles : IArticleAction
        {
            public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
            {
                if (Size(model).HasValue)
                    yield return Tuple.Create(Size(model).Value, Items(model).Count);
            }
        }
    }
}
