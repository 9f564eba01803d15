using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.MainUIModule;
using Microsoft.Practices.Unity;
using Cyravex.Tests.Shared;
using Xunit;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// The product catalogue as the program reads it: the container as 054's Bootstrapper configures
    /// it (tests/Shared/ProgramContainer.cs), with 035's product service over its data folder
    /// (App.config: DataFolderPath) and the editions service reading 054's AppSettings; no edition
    /// is active. The device factory plugins get no WPF services (tests/Shared/FactoryPlugins.cs).
    /// </summary>
    internal static class Catalogue
    {
        public static readonly UnityContainer Container = CreateContainer();

        public static readonly IProductService Products = Container.Resolve<IProductService>();

        private static UnityContainer CreateContainer()
        {
            var container = ProgramContainer.Create(typeof(Catalogue).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            return container;
        }
    }
}
