using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.Text;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// The product catalogue as the program reads it: the container as 054's Bootstrapper configures
    /// it (its constructor takes WPF start arguments, so ConfigureContainer runs on an instance built
    /// without it), behind the service locator, with 035's product service over its data folder
    /// (App.config: DataFolderPath) and the editions service reading 054's AppSettings; no edition
    /// is active.
    /// </summary>
    internal static class Catalogue
    {
        public static readonly UnityContainer Container = new UnityContainer();

        public static readonly IProductService Products = Create();

        private static IProductService Create()
        {
            AssemblyHelper.MainAssembly = AssemblyHelper.MainAssembly ?? typeof(Catalogue).Assembly;
            // The settings schedule their saving on the UI thread's context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            const BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(UnityBootstrapper).GetProperty("Container", hidden).SetValue(bootstrapper, Container);
            typeof(UnityBootstrapper).GetField("_useDefaultConfiguration", hidden).SetValue(bootstrapper, true);
            typeof(Bootstrapper).GetField("_startArguments", hidden).SetValue(bootstrapper, new string[0]);
            typeof(Bootstrapper).GetMethod("ConfigureContainer", hidden).Invoke(bootstrapper, null);
            Cyravex.ServiceLocation.ServiceLocator.SetAction(() => Container.Resolve<Cyravex.ServiceLocation.IServiceLocator>());
            // 007's DialogService holds WPF types: the editions service gets none (it shows only its load errors).
            Container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                Container.Resolve<IAppSettings>(), Container.Resolve<ITextProvider<string>>(), null, Container.Resolve<ILogger>(), Container.Resolve<ILocaleAppComponent>()));
            return Container.Resolve<IProductService>();
        }
    }
}
