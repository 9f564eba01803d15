using Cyravex.SelectionTool.MainUIModule;
using Microsoft.Practices.Unity;
using Cyravex.Tests.Shared;
using Xunit;

namespace Cyravex.SelectionTool.Product.Modules.Tests
{
    /// <summary>
    /// The program's container as 054's Bootstrapper configures it (tests/Shared/ProgramContainer.cs).
    /// </summary>
    internal static class Env
    {
        public static readonly IUnityContainer Container = ProgramContainer.Create(typeof(AppSettings).Assembly);
    }
}
