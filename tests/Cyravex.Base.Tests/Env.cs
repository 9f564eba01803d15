using System.Globalization;
using System.IO;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Tests
{
    /// <summary>
    /// The container behind the service locator, as the program sets it up, with the xml resources
    /// of the data folder, the locale component and the program texts: 035's LocaleTextService over
    /// the data folder, the editions service reading 054's AppSettings as the Bootstrapper registers
    /// them (Mono can't build the dialog service, which only shows an edition's load error).
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();
        public static readonly ServiceLocatorService Locator = new ServiceLocatorService(Container);

        static Env()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            // The settings look at the recent files on the synchronization context the program's window gives.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ServiceLocator.SetAction(() => Locator);
            Container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t001log"), "1"));
            Container.RegisterType<ILocaleTextService, LocaleTextService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(Container.Resolve<IAppSettings>(),
                Container.Resolve<ITextProvider<string>>(), null, Container.Resolve<ILogger>(), Container.Resolve<ILocaleAppComponent>()));
            Container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());
        }

        public static ILocaleAppComponent Locale => Locator.GetInstance<ILocaleAppComponent>();

        /// <summary>Runs the static set-up before a test needs it.</summary>
        public static void Init()
        {
        }

        public static TextAppComponent TextComponent()
        {
            Locale.CurrentCulture = Locale.CurrentCulturePreview = new CultureInfo("en");
            return Container.Resolve<TextAppComponent>();
        }
    }
}
