/*
 * Builds a Unity container of singleton services once per AppDomain, publishes it through
 * ServiceLocator and gives the wizard tests a configuration wizard service wired from it. The
 * static constructor fills the container in a fixed order, because the editions service's
 * constructor arguments are resolved the moment it is registered. Wizard() creates a new service
 * on each call, but every dependency it resolves is the same container-held instance, so all tests
 * share one logger, text service, graph and messenger.
 */
using System.IO;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Product.ConfigurationWizard.Tests
{
    /// <summary>
    /// The services behind the service locator as 054's Bootstrapper registers them, over 035's data
    /// folder (App.config: DataFolderPath): the texts through LocaleTextService and the editions
    /// service reading 054's AppSettings, the state machine clients the wizard service asks for, and
    /// 003's ConfigurationWizardService (no change tracking, product, navigation, popup or dialog service: the wizard
    /// of a product family reads none).
    /// </summary>
    internal static class Env
    {
        private static readonly UnityContainer Container = new UnityContainer();

        static Env()
        {
            // The main assembly is set only when nothing has set it yet, so a value set earlier in
            // the same process is kept.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            // Gives the thread that first touches Env a plain synchronization context; the
            // services resolved further down, AppSettings among them, are built after it is in
            // place.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var locator = new ServiceLocatorService(Container);
            // The delegate returns the same locator over Container on every call.
            ServiceLocator.SetAction(() => locator);
            Register<ILogger, Logger>(new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t037log"), "1"));
            Register<IXmlResourceService, XmlResourceService>();
            Register<ILocaleAppComponent, LocaleAppComponent>();
            Register<IAppSettings, AppSettings>();
            Register<ILocaleTextService, LocaleTextService>();
            Register<ITextProvider<string>, TextAppComponent>();
            // The Get calls run now, so the settings, the text provider, the logger and the locale
            // component must already be registered above, and their singletons are created here
            // rather than on first use.
            Register<IEditionsService, EditionsService>(new InjectionConstructor(Get<IAppSettings>(), Get<ITextProvider<string>>(), null, Get<ILogger>(), Get<ILocaleAppComponent>()));
            Register<IApplicationDatabaseService, XmlDatabaseService>();
            Register<ISolutionGraph, SolutionGraph>();
            Register<IEventAggregator, EventAggregator>();
            Register<IMessenger, MessengerService>();
            Register<IStateMachineClientBusiness, StateMachineClientBusiness>();
            Register<IStateMachineClientApplication, StateMachineClientApplication>();
        }

        public static IConfigurationWizardService Wizard() => new ConfigurationWizardService(null, null, Get<ILocaleTextService>(), Get<ILocaleAppComponent>(),
            Get<ILogger>(), Get<ISolutionGraph>(), Get<IMessenger>(), Get<IXmlResourceService>(), null, null, null);

        private static T Get<T>() => Container.Resolve<T>();

        /// <summary>
        /// Every registration is container-controlled: the first Resolve builds the object and
        /// later ones return it; members, when given, fix the constructor and its arguments.
        /// </summary>
        private static void Register<TFrom, TTo>(params InjectionMember[] members) where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager(), members);
        }
    }
}
