using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Product.ConfigurationWizard.Core;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Product.ConfigurationWizard.Tests
{
    /// <summary>
    /// The container behind the service locator with the locale component and the text provider,
    /// over a stand-in for the text database whose implementation lives in a higher part.
    /// </summary>
    internal static class Env
    {
        static Env()
        {
            var container = new UnityContainer();
            container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleTextService, Texts>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(container);
            ServiceLocator.SetAction(() => locator);
        }

        public static void Init()
        {
        }
    }

    internal sealed class Texts : ILocaleTextService
    {
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use) => textId;
    }
    /// <summary>
    /// Stand-in for the wizard service (implemented in a higher part) over a small product
    /// definition: group "Root" with "Colour" (list option "Colour": red, blue; single) and "Extras"
    /// (article option "Cable": 6ES7-1, 6ES7-2; single count). A group is complete once its
    /// option has a value; every selected value gives its article, as often as its count.
    /// </summary>
    internal sealed class Wizard : RealProxy
    {
        public readonly Identifiable Product = Node("Product"), Root = Node("Root"), Colour = Node("Colour"), Extras = Node("Extras");
        public readonly Identifiable ColourOption = Node("Colour", "List", "Single"), CableOption = Node("Cable", "Article", "SingleCount");
        public readonly List<string> Calls = new List<string>();
        public List<IArticle> Created;
        private readonly XGraph _graph = new XGraph();
        private readonly Dictionary<IBusinessObject, IBusinessObject[]> _children = new Dictionary<IBusinessObject, IBusinessObject[]>();

        public Wizard() : base(typeof(IConfigurationWizardService))
        {
            _graph.AddRootNode(new XNode());
            Colour.SetProperty("Status", "incomplete");
            _children[Root] = new IBusinessObject[] { Colour, Extras };
            _children[ColourOption] = new IBusinessObject[] { Node("red"), Node("blue") };
            _children[CableOption] = new IBusinessObject[] { Node("6ES7-1"), Node("6ES7-2") };
            _children[Colour] = new IBusinessObject[] { ColourOption };
            _children[Extras] = new IBusinessObject[] { CableOption };
        }

        public IConfigurationWizardService Service => (IConfigurationWizardService)GetTransparentProxy();

        public ConfigurationWizardModel Model(bool isAssistent = false) => new ConfigurationWizardModel(Service, _graph, Product, "Free", isAssistent);

        public IBusinessObject Value(IBusinessObject option, string name) => _children[option].Single(v => v.Name == name);

        private static Identifiable Node(string name, string type = null, string selectionMode = null)
        {
            var node = new Identifiable { Name = name, Type = type };
            foreach (var key in new[] { "Active", "Visible" }) node.SetProperty(key, true);
            node.SetProperty("Status", "complete");
            node.SetProperty("SelectionMode", selectionMode);
            return node;
        }

        private IEnumerable<IArticle> Articles() =>
            _children[ColourOption].Concat(_children[CableOption]).Where(v => (bool?)v.GetProperty("Selected") == true)
                .SelectMany(v => Enumerable.Repeat<IArticle>(new Article(v.Name), Math.Max(1, (int?)v.GetProperty("Count") ?? 0))).ToList();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args;
            Calls.Add(call.MethodName);
            object result = null;
            switch (call.MethodName)
            {
                case "GetGroups": result = args[1] == Root ? _children[Root] : new IBusinessObject[0]; break;
                case "GetOptions": result = args[1] == Root ? new IBusinessObject[0] : _children[(IBusinessObject)args[1]]; break;
                case "GetListValues": result = _children[(IBusinessObject)args[1]]; break;
                case "GetArticleCount": result = 0; break;
                case "IsOptionType": result = ((IBusinessObject)args[0]).Type == ((OptionTypes)args[1] == OptionTypes.List ? "List" : (OptionTypes)args[1] == OptionTypes.Article ? "Article" : "-"); break;
                case "GetOptionType": result = ((IBusinessObject)args[0]).Type; break;
                case "GetApplicationViewState": result = ApplicationViewStates.Project; break;
                case "GetLocaleText": result = args[0] is IGraphElement element ? element.Name : args[0]; break;
                case "EditOption": result = Edit((IBusinessObject)args[1], (IBusinessObject)args[2], (bool)args[3], (int)args[4]); break;
                case "CreateArticle": Created = ((IEnumerable<IArticle>)args[1]).ToList(); break;
                case "GetDefaultValue": case "GetGraphic": case "get_ApplicationName": break;
                default: throw new NotSupportedException(call.MethodName);
            }

            if (result == null && ((System.Reflection.MethodInfo)call.MethodBase).ReturnType == typeof(bool)) result = false;
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        private IEnumerable<IArticle> Edit(IBusinessObject option, IBusinessObject value, bool selected, int count)
        {
            foreach (var other in _children[option].Where(v => selected && v != value)) other.SetProperty("Selected", false);
            value.SetProperty("Selected", selected);
            value.SetProperty("Count", count);
            option.SetProperty("Value", value.Name);
            (option == ColourOption ? Colour : Extras).SetProperty("Status", "complete");
            return Articles();
        }
    }
}
