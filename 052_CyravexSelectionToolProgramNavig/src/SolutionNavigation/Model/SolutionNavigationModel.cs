/*
 * Bundles the services that every solution navigation view model needs. They are resolved once
 * from the global service locator when the model is constructed. No property changes after
 * construction, so all view models that share one instance use the same service objects. The
 * locator must already provide every listed service when this constructor runs.
 */
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Navigation.SolutionNavigation.Model
{
    /// <summary>
    /// Holds the services the solution navigation view models share; they come from the service locator.
    /// </summary>
    public class SolutionNavigationModel
    {
        public SolutionNavigationModel()
        {
            // Read once, so all seven lookups go to the same locator.
            var locator = ServiceLocator.Current;

            ChangeTracking = locator.GetInstance<IChangeTrackingService>();
            EditionsService = locator.GetInstance<IEditionsService>();
            LocaleText = locator.GetInstance<ITextAppComponent>();
            Logger = locator.GetInstance<ILogger>();
            SolutionGraph = locator.GetInstance<ISolutionGraph>();
            StateMachineClientApplication = locator.GetInstance<IStateMachineClientApplication>();
            StateMachineClientBusiness = locator.GetInstance<IStateMachineClientBusiness>();
        }

        public IChangeTrackingService ChangeTracking { get; private set; }

        public IEditionsService EditionsService { get; private set; }

        public ITextAppComponent LocaleText { get; private set; }

        public ILogger Logger { get; private set; }

        /// <summary>
        /// Used by the project view model to find the direct child projects and devices of a node.
        /// </summary>
        public ISolutionGraph SolutionGraph { get; private set; }

        public IStateMachineClientApplication StateMachineClientApplication { get; private set; }

        public IStateMachineClientBusiness StateMachineClientBusiness { get; private set; }
    }
}
