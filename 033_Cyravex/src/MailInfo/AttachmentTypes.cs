namespace Cyravex.MailInfo
{
	public enum AttachmentTypes
	{
		/// <summary>
		/// Tia is 0 and Csv is 1, by declaration order.
		/// </summary>
		Tia,
		Csv,

		/// <summary>
		/// Every attachment type at once.
		/// </summary>
		All,

		/// <summary>
		/// The name the mail viewer reads for the Tia project file.
		/// </summary>
		SimaticSelectionToolFile = Tia
	}
}
