using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Announces one or more removed articles; Article returns only the first of them.
	/// </summary>
	[DebuggerDisplay("Article={Article}")]
	public class ArticleRemovedMessage : IdentifiableRemovedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleRemovedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The article.</param>
		public ArticleRemovedMessage(object sender, Article article)
			: base(sender, article)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleRemovedMessage"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="articles">The articles.</param>
		public ArticleRemovedMessage(object sender, IEnumerable<Article> articles)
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
