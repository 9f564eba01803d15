/*
 * Closes the application: it first notifies the shared command context, then passes
 * CloseParameters to the termination service. The termination service is fetched from the service
 * locator on first use and cached in a field.
 */
using Cyravex.Windows.ApplicationTermination;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class AppCloseCommand : ApplicationCommand
    {
        private IApplicationTerminationService _terminationService;

        #region methods
        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            // The context is notified before Close is called.
            CommandContext.OnApplicationCloseExecute();
            TerminationService.Close(CloseParameters);
        }
        #endregion

        #region properties
        public CloseParameters CloseParameters { get; set; }

        private IApplicationTerminationService TerminationService
        {
            get { return _terminationService ?? (_terminationService = ServiceLocator.GetInstance<IApplicationTerminationService>()); }
        }

        #endregion
    }
}
