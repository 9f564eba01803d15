using System;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Messages
{
	/// <summary>
	/// Base for article-into-slot plug messages; the constructor checks that both article and slot
	/// are present.
	/// </summary>
	public abstract class ArticlePluggedMessage : IdentifiablePluggedMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ArticlePluggedMessage" /> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="article">The article.</param>
		/// <param name="slot">The slot.</param>
		protected ArticlePluggedMessage(object sender, Article article, Slot slot)
			: base(sender, article, slot)
		{
			// The base constructor runs before these checks, so it receives the null values before
			// this exception is thrown.
			if (null == slot)
				throw new ArgumentNullException(nameof(slot));

			// The slot is checked first, so when both are null the exception names the slot.
			if (null == article)
				throw new ArgumentNullException(nameof(article));
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the article on which the instantiated action has taken place.
		/// </summary>
		/// <value>
		/// The article.
		/// </value>
		public Article Article => PlugObject as Article;

		/// <summary>
		/// Gets the slot into which the article was plugged.
		/// </summary>
		/// <value>
		/// The slot.
		/// </value>
		public Slot Slot => Target as Slot;

		#endregion
	}
}
