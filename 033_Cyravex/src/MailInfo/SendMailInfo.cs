namespace Cyravex.MailInfo
{
	/// <summary>
	/// Describes one way of sending a mail: the text id of its button, the kind of attachment and
	/// the text ids of the subject and body of the message.
	/// </summary>
	public class SendMailInfo
	{
		public SendMailInfo(string buttonTextId, AttachmentTypes attachmentType, string subjectTextId, string bodyTextId)
		{
			ButtonTextId = buttonTextId;
			AttachmentType = attachmentType;
			SubjectTextId = subjectTextId;
			BodyTextId = bodyTextId;
		}

		public AttachmentTypes AttachmentType { get; private set; }

		public string BodyTextId { get; private set; }

		public string ButtonTextId { get; private set; }

		public string SubjectTextId { get; private set; }
	}
}
