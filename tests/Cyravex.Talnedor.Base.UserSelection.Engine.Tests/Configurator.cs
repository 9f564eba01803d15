using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Business.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// Stand-in for the product service, which no part implements yet: events are accepted, sequences
    /// are empty, strings come from the given table, everything else is its default.
    /// </summary>
    internal class ServiceStandIn<T> : RealProxy
    {
        private readonly IDictionary<string, object> _answers;

        private ServiceStandIn(IDictionary<string, object> answers) : base(typeof(T))
        {
            _answers = answers;
        }

        public static T Create(IDictionary<string, object> answers = null)
        {
            return (T)new ServiceStandIn<T>(answers ?? new Dictionary<string, object>()).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result;
            if (!_answers.TryGetValue(call.MethodName, out result))
                result = type == typeof(void) || type == typeof(string) ? null
                    : type.IsInterface ? Array.CreateInstance(type.GetGenericArguments()[0], 0)
                    : Activator.CreateInstance(type);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// Root "Root" with page "Main": string option "Size", bool "Extra" and list "Items" whose
    /// elements hold an int "Count". "Extra" and "Items" decide the sizes offered; the articles are
    /// the size with one piece per item.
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
