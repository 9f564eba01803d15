using System;
using System.Net.Mail;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.MailInfo;
using Cyravex.Messaging;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.SendMailViewer.ViewModels
{
    /// <summary>
    /// Shows the mail the "SendMailViewer" dialog is opened for. Its arguments come by position, as
    /// the application component's OnShowSendMailViewerExecute lists them: the mail context, whether
    /// the mail goes to the mail client, the SendMailInfo (text ids of subject and body) and the
    /// path of the file to attach. Accept hands the mail to the sender (SendMailTechMessage).
    /// </summary>
    public class SendMailViewerViewModel : BasePopupViewModel
    {
        public const string ApplicationModuleName = "SendMailViewer";

        private readonly IMessenger _messenger;
        private string _to;
        private string _subject;
        private string _body;

        public SendMailViewerViewModel(object[] arguments, ITextProvider<string> textProvider, IMessenger messenger)
        {
            _messenger = messenger;
            MailContext = arguments[0] as MailContexts?;
            ViaMailClient = (bool)arguments[1];
            SendMailInfo sendMailInfo = (SendMailInfo)arguments[2];
            AttachmentPath = arguments.Length > 3 ? arguments[3] as string : null;
            _subject = textProvider.GetText(sendMailInfo.SubjectTextId);
            _body = textProvider.GetText(sendMailInfo.BodyTextId);
        }

        public MailContexts? MailContext { get; private set; }

        public bool ViaMailClient { get; private set; }

        public string AttachmentPath { get; private set; }

        /// <summary>
        /// The receivers, separated by commas.
        /// </summary>
        public string To
        {
            get { return _to; }
            set
            {
                _to = value;
                RaisePropertyChanged(() => To);
                RefreshCommands();
            }
        }

        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged(() => Subject);
            }
        }

        public string Body
        {
            get { return _body; }
            set
            {
                _body = value;
                RaisePropertyChanged(() => Body);
            }
        }

        public MailMessage CreateMail()
        {
            MailMessage mail = new MailMessage { Subject = Subject, Body = Body };
            mail.To.Add(To);
            if (!string.IsNullOrEmpty(AttachmentPath))
                mail.Attachments.Add(new Attachment(AttachmentPath));
            return mail;
        }

        /// <summary>
        /// Refused while To is empty or holds an address the mail can't take.
        /// </summary>
        protected override bool OnAcceptCommandCanExecute()
        {
            if (string.IsNullOrEmpty(To))
            {
                return false;
            }

            try
            {
                new MailMessage().To.Add(To);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        protected override void OnAcceptCommandExecute()
        {
            _messenger.Publish(new SendMailTechMessage(this, CreateMail()) { ViaMailClient = ViaMailClient });
            ClosePopup(PopupCloseStates.Accept);
        }
    }
}
