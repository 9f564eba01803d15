/*
 * Delegates hardware configuration import, both the enablement check and execution, to a lazily
 * resolved IBusinessCommandContext, ignoring the command parameter.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class HwConfigImportCommand : BaseCommand
    {
        private IBusinessCommandContext _businessCommandContext;

        /// <summary>
        /// Resolved on first use and cached in the field afterwards.
        /// </summary>
        private IBusinessCommandContext BusinessCommandContext
        {
            get
            {
                return _businessCommandContext ??
                       (_businessCommandContext = ServiceLocator.GetInstance<IBusinessCommandContext>());
            }
        }

        public override bool CanExecute(object parameter)
        {
            return BusinessCommandContext.OnHwConfigImportCanExecute();
        }

        public override void Execute(object parameter)
        {
            BusinessCommandContext.OnHwConfigImportExecute();
        }
    }
}
