using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.MailInfo;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Modules.SendMailViewer.ViewModels;
using Cyravex.Tests.Shared;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The mail viewer as its module opens it for the order list's CSV mail: the arguments of the
    /// application component (mail context, via the mail client, the SendMailInfo, the attachment), the
    /// text provider and the messenger of the program's container (tests/Shared/ProgramContainer.cs). The
    /// view asks its accept button's command, as a binding does.
    /// </summary>
    public class SendMailViewerTests
    {
        [Fact]
        public void AnAddressTheMailCantTake_IsRefused_AndAnAddressItCan_IsSent()
        {
            var container = ProgramContainer.Create(typeof(SendMailViewerTests).Assembly);
            var messenger = container.Resolve<IMessenger>();
            var sent = new List<SendMailTechMessage>();
            messenger.Subscribe<SendMailTechMessage>(sent.Add);
            var attachment = Path.GetTempFileName();
            var info = new SendMailInfo("OrderList.SendOrderMailCommand.Csv", AttachmentTypes.Csv, "SendMailViewer.OrderList.Message.Subject", "SendMailViewer.OrderList.Message.Body");
            var viewer = new SendMailViewerViewModel(new object[] { MailContexts.OrderList, true, info, attachment }, container.Resolve<ITextProvider<string>>(), messenger);

            viewer.To = "not an address";
            Assert.False(((ICommand)viewer.AcceptCommand).CanExecute(null));

            viewer.To = "someone@example.com";
            Assert.True(((ICommand)viewer.AcceptCommand).CanExecute(null));
            viewer.AcceptCommand.Execute();
            Assert.Equal("someone@example.com", sent.Single().Mails.Single().To.Single().Address);
            File.Delete(attachment);
        }
    }
}
