/*
 * Holds the fixed recipient address for feedback e-mails as a constant.
 */
namespace Cyravex.SelectionTool.Program.Modules.Feedback
{
	public struct Feedback
	{
		public const string EMailReceiver = @"product.feedback@support-desk.example";
	}
}
