using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform;
using Cyravex.Text;
using Cyravex.SelectionTool.MainUIModule;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// The program's container as 054's Bootstrapper configures it (its constructor takes WPF start
    /// arguments, so ConfigureContainer runs on an instance built without it), behind the locator.
    /// </summary>
    internal static class Env
    {
        public static readonly IUnityContainer Container = new UnityContainer();

        static Env()
        {
            AssemblyHelper.MainAssembly = AssemblyHelper.MainAssembly ?? typeof(AppSettings).Assembly;
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            typeof(UnityBootstrapper).GetProperty("Container", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, Container);
            typeof(UnityBootstrapper).GetField("_useDefaultConfiguration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, true);
            typeof(Bootstrapper).GetField("_startArguments", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, new string[0]);
            typeof(Bootstrapper).GetMethod("ConfigureContainer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bootstrapper, null);
            Cyravex.ServiceLocation.ServiceLocator.SetAction(() => Container.Resolve<Cyravex.ServiceLocation.IServiceLocator>());
            // 007's DialogService (WPF windows) can't load: the editions service shows no message box here.
            Container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                Container.Resolve<IAppSettings>(), Container.Resolve<ITextProvider<string>>(), null, Container.Resolve<ILogger>(), Container.Resolve<ILocaleAppComponent>()));
        }
    }
}
