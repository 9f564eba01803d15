using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cyravex.Messaging;
using System.Net.Mail;

namespace Cyravex.Base.Prism.SelectionTool.Messages
{
    /// <summary>
    /// Loest das e-Mailsenden in MailPackager/-Sender aus.
    /// </summary>
    public class SendMailTechMessage : Message
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendMailTechMessage" /> class.
        /// </summary>
        /// <param name="sender">Message-Sender</param>
        /// <param name="mail">Mail-Inhalt</param>
        public SendMailTechMessage(object sender, MailMessage mail) : base(sender)
        {
            // A null single mail is rejected, so this overload always yields a one-element list.
            if (mail == null) throw new ArgumentNullException(nameof(mail));
            Mails = new List<MailMessage> { mail };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendMailTechMessage" /> class.
        /// </summary>
        /// <param name="sender">Message-Sender</param>
        /// <param name="mails">Mail-Inhalte</param>
        public SendMailTechMessage(object sender, IEnumerable<MailMessage> mails) : base(sender)
        {
            // The sequence is stored as passed, without a null check or copy, so later changes to
            // it are visible to receivers.
            Mails = mails;
        }

        /// <summary>
        /// Gets/sets eine Liste aller zu versendenden Mails.
        /// </summary>
        public IEnumerable<MailMessage> Mails { get; private set; }

        /// <summary>
        /// Gets/sets whether the mail shall be transfered to a mailvclient or be directly send.
        /// True => MailClient
        /// False => direkt versenden
        /// </summary>
        [DefaultValue(true)]
        public bool ViaMailClient { get; set; } = true;
    }
}
