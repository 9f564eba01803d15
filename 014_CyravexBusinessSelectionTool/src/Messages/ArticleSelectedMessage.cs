using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Base for selection messages such as accessory selection; it takes one article or many.
	/// </summary>
	[DebuggerDisplay("Article={Article}")]
	public class ArticleSelectedMessage : IdentifiableSelectedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleSelectedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The article.</param>
		public ArticleSelectedMessage(object sender, Article article) : base(sender, article)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticleSelectedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="articles">The articles.</param>
		public ArticleSelectedMessage(object sender, IEnumerable<Article> articles) : base(sender, articles)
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

		/// <summary>
		/// Skips items that are not articles instead of throwing.
		/// </summary>
		public IEnumerable<Article> Articles => Identifiables.OfType<Article>();

		#endregion
	}
}
