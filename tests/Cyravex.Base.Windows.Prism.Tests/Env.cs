using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Windows.Prism.Tests
{
    /// <summary>
    /// The container behind the service locator, as the program sets it up, with the locale component
    /// and a stand-in for the text database whose implementation lives in a higher part.
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();
        public static readonly ServiceLocatorService Locator = new ServiceLocatorService(Container);

        static Env()
        {
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleTextService, Texts>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            ServiceLocator.SetAction(() => Locator);
        }

        /// <summary>Runs the static set-up before a test needs it.</summary>
        public static void Init()
        {
        }

        public static Texts Texts => (Texts)Locator.GetInstance<ILocaleTextService>();

        public static ILocaleAppComponent Locale => Locator.GetInstance<ILocaleAppComponent>();
    }

    internal sealed class Texts : Dictionary<string, string>, ILocaleTextService
    {
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use)
        {
            string text;
            return TryGetValue(cultureInfo.Name + "|" + textId, out text) ? text : textId;
        }
    }
}
