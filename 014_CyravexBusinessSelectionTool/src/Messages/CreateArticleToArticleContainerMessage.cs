using System.Diagnostics;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Carries exactly one article, so the debugger view shows the whole identifiable list, which
	/// holds only that article.
	/// </summary>
	[DebuggerDisplay("Article={Identifiables}")]
	public class CreateArticleToArticleContainerMessage : IdentifiableCreatedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CreateArticleToArticleContainerMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The new article.</param>
		public CreateArticleToArticleContainerMessage(object sender, Article article)
			: base(sender, article)
		{
		}

		#endregion
	}
}
