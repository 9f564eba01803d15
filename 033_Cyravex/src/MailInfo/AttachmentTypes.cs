namespace Cyravex.MailInfo
{
	public enum AttachmentTypes
	{
		/// <summary>
		/// Tia is 0 and Csv is 1, by declaration order.
		/// </summary>
		Tia,
		Csv
	}
}
