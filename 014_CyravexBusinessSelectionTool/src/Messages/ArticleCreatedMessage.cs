using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Announces one or more created articles; when several are passed in, Article returns only the
	/// first.
	/// </summary>
	[DebuggerDisplay("Article={Article}")]
	public class ArticleCreatedMessage : IdentifiableCreatedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleCreatedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The article.</param>
		public ArticleCreatedMessage(object sender, Article article)
			: base(sender, article)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleCreatedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="articles">The articles.</param>
		public ArticleCreatedMessage(object sender, IEnumerable<Article> articles)
			: base(sender, articles)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the article.
		/// </summary>
		/// <value>
		/// The article.
		/// </value>
		public Article Article => Identifiables.First() as Article;

		#endregion
	}
}
