using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Siemens.Statistics;
using Cyravex.Text;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;

namespace Cyravex.Tests.Shared
{
    /// <summary>
    /// The program's container as 054's Bootstrapper configures it (its constructor takes WPF start
    /// arguments, so ConfigureContainer runs on an instance built without it), behind the service locator.
    /// </summary>
    internal static class ProgramContainer
    {
        public static UnityContainer Create(Assembly mainAssembly)
        {
            var container = new UnityContainer();
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = mainAssembly;
            }
            // The settings schedule their saving on the UI thread's context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            const BindingFlags hidden = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(UnityBootstrapper).GetProperty("Container", hidden).SetValue(bootstrapper, container);
            typeof(UnityBootstrapper).GetField("_useDefaultConfiguration", hidden).SetValue(bootstrapper, true);
            typeof(Bootstrapper).GetField("_startArguments", hidden).SetValue(bootstrapper, new string[0]);
            typeof(Bootstrapper).GetMethod("ConfigureContainer", hidden).Invoke(bootstrapper, null);
            Cyravex.ServiceLocation.ServiceLocator.SetAction(() => container.Resolve<Cyravex.ServiceLocation.IServiceLocator>());
            // 007's DialogService holds WPF types: the editions service gets none (it shows only its load errors).
            container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                container.Resolve<IAppSettings>(), container.Resolve<ITextProvider<string>>(), null, container.Resolve<ILogger>(), container.Resolve<ILocaleAppComponent>()));
            return container;
        }

        /// <summary>
        /// 035's StatisticsService reads WPF's screen size at the end of its constructor, which Mono can't load:
        /// the container holds it as its constructor leaves it there (it records its events, with no environment).
        /// </summary>
        public static void RegisterStatisticsBeforeWpf(UnityContainer container)
        {
            var statistics = FormatterServices.GetUninitializedObject(typeof(StatisticsService));
            var constructor = typeof(StatisticsService).GetConstructors().Single();
            try
            {
                constructor.Invoke(statistics, constructor.GetParameters().Select(p => container.Resolve(p.ParameterType, null)).ToArray());
            }
            catch (TargetInvocationException e) when (e.InnerException is FileNotFoundException)
            {
            }
            var lifetime = new ContainerControlledLifetimeManager();
            lifetime.SetValue(statistics);
            container.RegisterType<IStatisticsService, StatisticsService>(lifetime);
        }
    }
}
