/*
 * Shows StatusText through the status service resolved from the service locator, outside any
 * transaction.
 */
using Cyravex.ServiceLocation;
using IpcPromotionTool.Base.IpcPromotionTool.Services;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class StatusTextChangeCommand : BaseCommand
    {
        public string StatusText { get; set; }

        public override void Execute(object parameter)
        {
            var statusUpdater = ServiceLocator.Current.GetInstance<IStatusService>();
            // A null text is sent as an empty string.
            statusUpdater.SetStatusText(StatusText ?? "");
        }
    }
}
