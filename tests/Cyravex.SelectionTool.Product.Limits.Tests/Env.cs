using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Microsoft.Practices.Unity;
using Cyravex.Tests.Shared;
using Xunit;

namespace Cyravex.SelectionTool.Product.Limits.Tests
{
    /// <summary>
    /// The program's container as 054's Bootstrapper configures it (tests/Shared/ProgramContainer.cs).
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = ProgramContainer.Create(typeof(Env).Assembly);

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
