/*
 * Hands hardware configuration export for one Identifiable to an IBusinessCommandContext resolved
 * lazily from the service locator. Both the enablement check and execution use the Identifiable
 * property, which is filled from the parameter if still unset.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class HwConfigExportCommand : BaseCommand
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

        public Identifiable Identifiable { get; set; }

        /// <summary>
        /// The parameter is used only when the property is null and the parameter is an
        /// Identifiable; once set, later parameters are ignored.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (null == Identifiable && parameter is Identifiable)
            {
                Identifiable = parameter as Identifiable;
            }

            return BusinessCommandContext.OnHwConfigExportCanExecute(Identifiable);
        }

        public override void Execute(object parameter)
        {
            if (null == Identifiable && parameter is Identifiable)
            {
                Identifiable = parameter as Identifiable;
            }

            BusinessCommandContext.OnHwConfigExportExecute(Identifiable);
        }
    }
}
