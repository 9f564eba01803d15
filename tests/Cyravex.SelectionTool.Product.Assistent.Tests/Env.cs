using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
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

namespace Cyravex.SelectionTool.Product.Assistent.Tests
{
    /// <summary>
    /// The program's container as 054's Bootstrapper configures it (its constructor takes WPF start
    /// arguments, so ConfigureContainer runs on an instance built without it), behind the service locator.
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();

        static Env()
        {
            AssemblyHelper.MainAssembly = AssemblyHelper.MainAssembly ?? typeof(Env).Assembly;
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
                Get<IAppSettings>(), Get<ITextProvider<string>>(), null, Get<ILogger>(), Get<ILocaleAppComponent>()));
        }

        public static T Get<T>() => Container.Resolve<T>();

        /// <summary>A new project in the solution of the program's solution graph.</summary>
        public static Project NewProject(string name)
        {
            var graph = Get<ISolutionGraph>();
            var solution = graph.GetSolution();
            if (solution == null)
            {
                graph.Add(solution = SolutionFactory.CreateSolution("Solution"));
            }
            var project = SolutionFactory.CreateProject(name);
            graph.Add(solution, project);
            return project;
        }
    }
}
