/*
 * Runs the order number converter view model against a product service built over the XML
 * catalogue, and captures the result message it publishes on the messenger. The constructor
 * registers the logger, event aggregator, messenger, resource and locale services as singletons in
 * a Unity container and points the global service locator at it. It then builds the database and
 * product services by hand and subscribes to results before it creates the converter. The test
 * feeds product states and the full order number list into Refresh, accepts, and reads what was
 * published.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.Modules.MlfbConverter.ViewModels;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The order number converter over 035's catalogue (App.config: DataFolderPath) and the
    /// program's messenger: its answer is what the file open and the HW config import wait for.
    /// The catalogue has no editions service (its settings show a message box when no edition is
    /// found, which cannot load under Mono), so its order numbers are read unfiltered.
    /// </summary>
    public class MlfbConverterTests
    {
        /// <summary>
        /// Every result message in arrival order; the test uses Single() to require that exactly
        /// one was published.
        /// </summary>
        private readonly List<ConvertMlfbsResultTechMessage> _results = new List<ConvertMlfbsResultTechMessage>();
        private readonly MlfbConverterViewModel _converter;
        private readonly XmlProductService _products;

        public MlfbConverterTests()
        {
            // MainAssembly is process-wide, so it is set only when unset, and a value set earlier
            // by another test class stands.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(MlfbConverterTests).Assembly;
            var container = new UnityContainer();
            // The logger's constructor arguments are given explicitly, and it writes into a "log"
            // folder under the base directory.
            container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), "1"));
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            // SetAction replaces a static locator, so code that resolves services through
            // ServiceLocator reaches the container of the most recently constructed test class.
            var locator = new ServiceLocatorService(container);
            ServiceLocator.SetAction(() => locator);
            var logger = container.Resolve<ILogger>();
            var locale = container.Resolve<ILocaleAppComponent>();
            var database = new XmlDatabaseService(locale, container.Resolve<IXmlResourceService>(), logger, null);
            var nonPersistent = new NonPersistentProductService();
            _products = new XmlProductService(database, new XmlGroupService(database, nonPersistent, logger), new XmlService(), null, nonPersistent,
                new CsvResourceService(), new MigrationXmlService(), new StandardTo25MmMigrationXmlService(), logger);
            var messenger = container.Resolve<IMessenger>();
            // The subscription is made before the converter exists, so any result it publishes,
            // even during Refresh, lands in _results.
            messenger.Subscribe<ConvertMlfbsResultTechMessage>(_results.Add);
            _converter = new MlfbConverterViewModel(messenger);
        }

        [Fact]
        public void EachInvalidNumberIsAnsweredWithItsReplacement_NoneInvalidAtOnceWithNoRelation()
        {
            // The states MlfbHelper.GetInvalidMlfbs reads from the catalogue for the invalid
            // numbers of a graph: one without a substitute entry, one with.
            Assert.True(_converter.Refresh(_products.GetProductStatus(new[] { "6ES7521-1BH99-0AB0", "6ES7511-1AK01-0AB0" }), _products.GetAllMlfb(EditionsFilterMode.None)));
            Assert.Empty(_results);
            Assert.Equal(new[] { "6ES7521-1BH00-0AB0" }, _converter.InvalidMlfbs[0].PossibleMlfbs);
            // Accepting publishes a single message whose relations map each invalid number to its
            // replacement, including the second number, whose offered replacements are not checked
            // here.
            _converter.AcceptCommand.Execute();
            Assert.Equal(new Dictionary<string, object> { { "6ES7521-1BH99-0AB0", "6ES7521-1BH00-0AB0" }, { "6ES7511-1AK01-0AB0", "6ES7511-1AK02-0AB0" } },
                _results.Single().InvalidMlfbsRelations);

            _results.Clear();
            // With no states at all, Refresh returns false and publishes at once a result that is
            // no abort and has an empty relation map, so whoever waits for it can continue.
            Assert.False(_converter.Refresh(Enumerable.Empty<ProductStatus>(), _products.GetAllMlfb(EditionsFilterMode.None)));
            Assert.False(_results.Single().IsConverterAbort);
            Assert.Empty(_results.Single().InvalidMlfbsRelations);
        }
    }
}
