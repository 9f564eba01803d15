/*
 * Opens the mail viewer through the command context for the context, extra data and mail info set
 * on the command. Execution is refused, with a logged warning, while no MailContext is set.
 */
using System.ComponentModel;
using Cyravex.MailInfo;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class SendMailViewerCommand : ApplicationCommand
    {
        public object AdditionalInformations { get; set; }
        public MailContexts? MailContext { get; set; }
        /// <summary>
        /// DefaultValueAttribute is only metadata and does not assign the property, so
        /// ViaMailClient stays false unless it is set.
        /// </summary>
        [DefaultValue(true)]
        public bool ViaMailClient { get; set; }
        public SendMailInfo SendMailInfo { get; set; }

        public override bool CanExecute(object parameter)
        {
            // CanExecute logs a warning each time it is queried without a context.
            if (!MailContext.HasValue)
            {
                Logger.Warning("Could not send an e-mail, because no context given.", this);
                return false;
            }

            return CommandContext.OnShowSendMailViewerCanExecute();
        }

        public override void Dispose()
        {
            // Clearing the context makes a disposed command report that it cannot execute.
            MailContext = null;

            base.Dispose();
        }

        public override void Execute(object parameter)
        {
            CommandContext.OnShowSendMailViewerExecute(MailContext, ViaMailClient, AdditionalInformations, SendMailInfo);
        }
    }
}
